/*
 * Holds the bindable state for a status and update screen: a status message, the All, Top and
 * Random selection modes with their counts, subscription and feed flags, button visibility and
 * enabled states, and a list of Lineup objects. Every property stores its value and raises
 * PropertyChanged with its own name, so views bound to it refresh. The class runs no logic of its
 * own, so callers set each flag and must keep related ones consistent. LineupListUpdated is a
 * separate signal that is raised only on request.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using Xamarin.Forms;

using System.Runtime.CompilerServices;

namespace IXMETO
{
    public class StatusUpdateViewModel: INotifyPropertyChanged
    {
        #region Initializations
        /// <summary>
        /// Each setter raises this with nameof of its property, which ties the event name to the
        /// property name. The null-conditional call means setting a property with nothing bound
        /// raises no error.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Independent of PropertyChanged: it fires only when FireLineupListUpdatedEvent is called,
        /// so callers can signal changes made inside the list, which the LineupList setter cannot
        /// detect.
        /// </summary>
        public event Action LineupListUpdated;
        public void FireLineupListUpdatedEvent()
        {
            // Does nothing when no handler is attached.
            LineupListUpdated?.Invoke();
        }

        private string _StatusMsg;

        private bool _SelectAll;
        private bool _SelectTop;
        private string _SelectTopCount;
        private bool _SelectTopCountEnabled;
        private bool _SelectRandom;
        private string _SelectRandomCount;
        private bool _SelectRandomCountEnabled;
        private bool _HasActiveSubscription;
        private bool _IsFeedAvailable;

        private bool _StopBtnVisible;

        private bool _ExposureBtnVisible;
        private bool _ExposureBtnEnabled;
        private string _ExposureBtnTextColor;

        private bool _StageLineupsBtnVisible;
        private bool _StageLineupsBtnEnabled;

        private bool _SaveBtnEnabled;
        private bool _DeleteBtnEnabled;

        /// <summary>
        /// Starts as an empty list rather than null, so bound views and callers can enumerate it
        /// before anything is assigned.
        /// </summary>
        private List<Lineup> _LineupList = new List<Lineup>();
        private int _AppendLineup;
        #endregion Initializations

        #region Data Bindings
        public string StatusMsg
        {
            get => _StatusMsg;
            // Raises PropertyChanged even when the new message equals the old one, so assigning
            // the same text again still notifies.
            set
            {
                _StatusMsg = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(StatusMsg)));
            }
        }
        public bool SelectAll
        {
            get => _SelectAll;
            set
            {
                _SelectAll = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectAll)));
            }
        }
        public bool SelectTop
        {
            get => _SelectTop;
            set
            {
                _SelectTop = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectTop)));
            }
        }
        /// <summary>
        /// The count is kept as the raw string that was entered, and nothing here parses it, so a
        /// value like "abc" or "" is stored as it is.
        /// </summary>
        public string SelectTopCount
        {
            get => _SelectTopCount;
            set
            {
                _SelectTopCount = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectTopCount)));
            }
        }
        /// <summary>
        /// The count's enabled state is separate from SelectTop: setting SelectTop true does not
        /// enable the count, so callers must update both.
        /// </summary>
        public bool SelectTopCountEnabled
        {
            get => _SelectTopCountEnabled;
            set
            {
                _SelectTopCountEnabled = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectTopCountEnabled)));
            }
        }
        public bool SelectRandom
        {
            get => _SelectRandom;
            set
            {
                _SelectRandom = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectRandom)));
            }
        }
        /// <summary>
        /// Stored unparsed, like SelectTopCount.
        /// </summary>
        public string SelectRandomCount
        {
            get => _SelectRandomCount;
            set
            {
                _SelectRandomCount = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectRandomCount)));
            }
        }
        public bool SelectRandomCountEnabled
        {
            get => _SelectRandomCountEnabled;
            set
            {
                _SelectRandomCountEnabled = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectRandomCountEnabled)));
            }
        }
        public bool HasActiveSubscription
        {
            get => _HasActiveSubscription;
            set
            {
                _HasActiveSubscription = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HasActiveSubscription)));
            }
        }
        public bool IsFeedAvailable
        {
            get => _IsFeedAvailable;
            set
            {
                _IsFeedAvailable = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsFeedAvailable)));
            }
        }
        public bool StopBtnVisible
        {
            get => _StopBtnVisible;
            set
            {
                _StopBtnVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(StopBtnVisible)));
            }
        }
        public bool ExposureBtnEnabled
        {
            get => _ExposureBtnEnabled;
            set
            {
                _ExposureBtnEnabled = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ExposureBtnEnabled)));
            }
        }
        public bool ExposureBtnVisible
        {
            get => _ExposureBtnVisible;
            set
            {
                _ExposureBtnVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ExposureBtnVisible)));
            }
        }
        /// <summary>
        /// Stored as a plain string, and nothing here checks that it names a valid color.
        /// </summary>
        public string ExposureBtnTextColor
        {
            get => _ExposureBtnTextColor;
            set
            {
                _ExposureBtnTextColor = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ExposureBtnTextColor)));
            }
        }
        public bool StageLineupsBtnEnabled
        {
            get => _StageLineupsBtnEnabled;
            set
            {
                _StageLineupsBtnEnabled = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(StageLineupsBtnEnabled)));
            }
        }
        public bool StageLineupsBtnVisible
        {
            get => _StageLineupsBtnVisible;
            set
            {
                _StageLineupsBtnVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(StageLineupsBtnVisible)));
            }
        }
        public bool SaveBtnEnabled
        { 
            get => _SaveBtnEnabled;

            set
            {
                // Unlike most setters here, this raises only on a real change: setting true twice
                // in a row raises PropertyChanged once.
                if (_SaveBtnEnabled!=value)
                {
                    _SaveBtnEnabled = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SaveBtnEnabled)));
                }                
            }
        }
        public bool DeleteBtnEnabled
        {
            get => _DeleteBtnEnabled;

            set
            {
                // Same change guard as SaveBtnEnabled, so repeated assignments of the same state
                // raise nothing.
                if (_DeleteBtnEnabled != value)
                {
                    _DeleteBtnEnabled = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DeleteBtnEnabled)));
                }
                
            }
        }
        public List<Lineup> LineupList
        {
            get => _LineupList;
            set
            {
                // Stores the reference that is passed in, so a later Add or Remove on that list
                // raises nothing. Assigning the same instance again does raise PropertyChanged,
                // because there is no equality check.
                _LineupList = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(LineupList)));
            }
        }
        #endregion Data Bindings
    }
}
