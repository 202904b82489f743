// Stand-in for Android.Views, Android.Widget and Android.Support.V4.Text (HtmlCompat).
using System.Net;
using System.Text.RegularExpressions;
using Android.Content;

namespace Android.Views
{
    /// <summary>A native view; nothing is drawn here.</summary>
    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context)
        {
        }

        public class LayoutParams
        {
            public const int MatchParent = -1, WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; }
            public int Height { get; }
        }
    }
}

namespace Android.Widget
{
    public class LinearLayout
    {
        public class LayoutParams : Android.Views.ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }
}

namespace Android.Support.V4.Text
{
    public interface ISpanned : Java.Lang.ICharSequence
    {
    }

    public static class HtmlCompat
    {
        public const int FromHtmlModeLegacy = 0, FromHtmlModeCompact = 63;

        /// <summary>Text with its HTML tags removed: line breaks and list items become new lines.</summary>
        public static ISpanned FromHtml(string source, int flags)
        {
            // Unlike Android, which keeps the styling as spans, this stub returns plain text: tags
            // are dropped, list items start with "- ", runs of blank lines shrink, and the flags
            // argument is ignored.
            string text = Regex.Replace(source ?? "", @"<br\s*/?>|</p>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<li>", "\n- ", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", "")).Replace('\u00a0', ' ');
            text = Regex.Replace(Regex.Replace(text, @"[ \t]*\n[ \t]*", "\n"), @"\n{3,}", "\n\n");
            return new Spanned(text.Trim());
        }

        class Spanned : ISpanned
        {
            readonly string text;

            public Spanned(string text)
            {
                this.text = text;
            }

            public override string ToString()
            {
                return text;
            }
        }
    }
}
