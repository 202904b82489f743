// Stand-in for Android.Content: contexts, intents and the dialog listener interfaces.
using System.IO;

namespace Android.Content
{
    /// <summary>An app context; its files live under the phone's storage root.</summary>
    public class Context : Java.Lang.Object
    {
        /// <summary>The storage root: $ANDROID_STORAGE, by default ./storage.</summary>
        public static string StorageRoot
        {
            get
            {
                string root = System.Environment.GetEnvironmentVariable("ANDROID_STORAGE");
                return string.IsNullOrEmpty(root) ? "storage" : root;
            }
        }

        /// <summary>The app's own folder of the given type on external storage.</summary>
        public Java.IO.File GetExternalFilesDir(string type)
        {
            return new Java.IO.File(Path.Combine(StorageRoot, "Android", "data", "IXMETO", "files", type ?? ""));
        }
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        public string Action { get; private set; }
        public Android.Net.Uri Data { get; private set; }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }
    }

    public interface IDialogInterface
    {
        void Dismiss();
    }

    public interface IDialogInterfaceOnClickListener
    {
        void OnClick(IDialogInterface dialog, int which);
    }
}

namespace Android.Content.PM
{
    /// <summary>Package information; the Droid code only imports its namespace.</summary>
    public class PackageInfo : Java.Lang.Object
    {
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return text;
        }
    }
}
