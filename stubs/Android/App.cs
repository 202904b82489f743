// Stand-in for Android.App: the application context, activities and alert dialogs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public class Application : Context
    {
        /// <summary>The app's context; the started activity serves as it here.</summary>
        public static Context Context { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Activity : Context
    {
        /// <summary>The URIs that activities were started for, in order.</summary>
        public static List<string> StartedUris { get; } = new List<string>();

        /// <summary>
        /// Starts the launcher activity of the app assembly, as the phone does when its icon is
        /// tapped, on the calling thread, which becomes the main thread.
        /// </summary>
        public static Activity Launch(Assembly app)
        {
            Type type = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Looper.Prepare();
            AlertDialog.Shown.Clear();
            StartedUris.Clear();
            Android.Gms.Ads.AdView.Requests.Clear();
            var activity = (Activity)Activator.CreateInstance(type);
            Application.Context = activity;
            activity.OnCreate(null);
            return activity;
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public void StartActivity(Intent intent)
        {
            StartedUris.Add(intent.Data?.ToString());
        }
    }

    /// <summary>A dialog on screen: its title, message and buttons, until a button is clicked.</summary>
    public class AlertDialog : IDialogInterface
    {
        public const int ButtonPositive = -1, ButtonNegative = -2, ButtonNeutral = -3;

        /// <summary>The dialogs on screen, the newest last.</summary>
        public static List<AlertDialog> Shown { get; } = new List<AlertDialog>();

        public static AlertDialog Open
        {
            get { return Shown.LastOrDefault(); }
        }

        public string Title { get; private set; }
        public string Message { get; private set; }
        public int Icon { get; private set; }

        /// <summary>The buttons as Android lays them out: neutral, negative, positive.</summary>
        public List<(int Which, string Text, Action<IDialogInterface, int> OnClick)> Buttons { get; } = new List<(int, string, Action<IDialogInterface, int>)>();

        public void Dismiss()
        {
            Shown.Remove(this);
        }

        /// <summary>Clicks the button with this text: the dialog closes and its listener runs.</summary>
        public void Click(string text)
        {
            var button = Buttons.First(b => b.Text == text);
            Dismiss();
            button.OnClick?.Invoke(this, button.Which);
        }

        public class Builder
        {
            readonly AlertDialog dialog = new AlertDialog();
            readonly SortedDictionary<int, (int, string, Action<IDialogInterface, int>)> buttons = new SortedDictionary<int, (int, string, Action<IDialogInterface, int>)>();

            public Builder(Context context)
            {
            }

            public Builder SetTitle(Java.Lang.ICharSequence title)
            {
                return SetTitle(title?.ToString());
            }

            public Builder SetTitle(string title)
            {
                dialog.Title = title;
                return this;
            }

            public Builder SetMessage(Java.Lang.ICharSequence message)
            {
                return SetMessage(message?.ToString());
            }

            public Builder SetMessage(string message)
            {
                dialog.Message = message;
                return this;
            }

            public Builder SetIcon(int iconId)
            {
                dialog.Icon = iconId;
                return this;
            }

            public Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener)
            {
                return SetButton(ButtonPositive, text, listener == null ? null : listener.OnClick);
            }

            public Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener)
            {
                return SetButton(ButtonNegative, text, listener == null ? null : listener.OnClick);
            }

            public Builder SetNeutralButton(string text, IDialogInterfaceOnClickListener listener)
            {
                return SetButton(ButtonNeutral, text, listener == null ? null : listener.OnClick);
            }

            internal Builder SetButton(int which, string text, Action<IDialogInterface, int> onClick)
            {
                buttons[which] = (which, text, onClick);
                return this;
            }

            public AlertDialog Show()
            {
                dialog.Buttons.AddRange(buttons.Values);
                Shown.Add(dialog);
                return dialog;
            }
        }
    }
}
