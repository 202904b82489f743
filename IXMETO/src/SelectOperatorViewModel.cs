/*
 * Backs the operator page's menu with two commands that forward their string parameter to
 * Action<string> events. Only the settings command has a CanExecute check, which reads the
 * EnableSettingsMenuItem flag.
 */
using System.ComponentModel;
using Xamarin.Forms;
using System.Windows.Input;
using Xamarin.Forms.Xaml;
using System;

namespace IXMETO
{
    public class SelectOperatorViewModel : INotifyPropertyChanged
    {
        public bool _EnableSettingsMenuItem;

        public event PropertyChangedEventHandler PropertyChanged;

        public event Action<string> OnSettingsMenuItem;

        public event Action<string> OnAccountMenuItem;

        public SelectOperatorViewModel()
        {
        }

        public bool EnableSettingsMenuItem
        {
            set
            {
                if (_EnableSettingsMenuItem != value)
                {
                    _EnableSettingsMenuItem = value;
                }
            }

            get
            {
                return _EnableSettingsMenuItem;
            }
        }

        /// <summary>
        /// The argument is ignored; enablement depends only on the flag.
        /// </summary>
        public bool IsSettingsMenuItemEnabled(string item)
        {
            return EnableSettingsMenuItem;
        }

        public ICommand SettingsCommand
        {
            get
            {
                // Each read builds a new Command from the event's current delegate, so a handler
                // subscribed after a command was obtained is not called by that command.
                return new Command<string>(OnSettingsMenuItem, IsSettingsMenuItemEnabled);
            }
        }

        public ICommand AccountCommand
        {
            get
            {
                return new Command<string>(OnAccountMenuItem);
            }
        }
    }
}
