/*
 * Builds Android alert dialogs from HTML-formatted title and message text. Show offers an OK
 * button plus optional buttons that open a web page or the store page for rating, and Confirm
 * offers OK and CANCEL routed to a ConfirmCallback. Each button is backed by a small listener
 * class holding what its click needs.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.Support.V4.Text;
using Java.Lang;

namespace IXMETO.Droid
{
    static class MessageBox
    {
        public static void Show(Activity activity, string title, string message,
            string fantasyOperatorUrl, Rating rating)
        {
            var alertBuilderOk = new AlertDialog.Builder(activity);

            // FromHtmlModeCompact parses the strings as HTML, so markup such as <b> is rendered
            // and a literal '<' or '&' must be escaped by callers.
            alertBuilderOk.SetTitle(HtmlCompat.FromHtml(title,
                                                        HtmlCompat.FromHtmlModeCompact));
            alertBuilderOk.SetMessage(HtmlCompat.FromHtml(message,
                                                          HtmlCompat.FromHtmlModeCompact));
            alertBuilderOk.SetPositiveButton("OK", new OkButtonClickListener());

            // Extra buttons appear only with a non-empty url, and rating is read only then. RATE
            // also requires that the rating is not yet completed, and its click runs
            // rating.UserRated.
            if (!string.IsNullOrEmpty(fantasyOperatorUrl))
            {
                alertBuilderOk.SetNegativeButton("SHOW ME",
                                                 new ShowMeButtonClickListener(activity, fantasyOperatorUrl));
                if (!rating.IsCompleted)
                {
                    alertBuilderOk.SetNeutralButton("RATE",
                                                    new RateButtonClickListener(
                                                        activity,
                                                        // Details Page on Play Store
                                                        "https://play.google.com/store/apps/details?id=com.rensalor.ixmeto",
                                                        rating.UserRated));
                }
            }

            // Both builders end with the same icon and Show, which displays the dialog without
            // blocking the caller.
            alertBuilderOk.SetIcon(Resource.Drawable.dfsblgicon);
            alertBuilderOk.Show();
        }

        public static void Confirm(Activity activity, string title, string message,
            string fantasyOperatorUrl, ConfirmCallback callback)
        {
            var alertBuilderOk = new AlertDialog.Builder(activity);

            alertBuilderOk.SetTitle(HtmlCompat.FromHtml(title,
                                                        HtmlCompat.FromHtmlModeCompact));
            alertBuilderOk.SetMessage(HtmlCompat.FromHtml(message,
                                                          HtmlCompat.FromHtmlModeCompact));
            // Both buttons report to the same callback object: OK calls OnOk and CANCEL calls
            // OnCancel.
            alertBuilderOk.SetPositiveButton("OK",
                                             new OkButtonClickListener(callback));
            alertBuilderOk.SetNegativeButton("CANCEL",
                                             new CancelButtonClickListener(callback));
            alertBuilderOk.SetIcon(Resource.Drawable.dfsblgicon);
            alertBuilderOk.Show();
        }

        /// <summary>
        /// The no-argument constructor, used by Show, leaves the callback null, so the ?. call
        /// makes OK simply close the dialog.
        /// </summary>
        class OkButtonClickListener : Object, IDialogInterfaceOnClickListener
        {
            private ConfirmCallback confirmCallback;

            public OkButtonClickListener()
            {
            }

            public OkButtonClickListener(ConfirmCallback confirmCallback)
            {
                this.confirmCallback = confirmCallback;
            }

            public void OnClick(IDialogInterface dialog, int which)
            {
                confirmCallback?.OnOk();
            }
        }

        /// <summary>
        /// Mirrors OkButtonClickListener for the negative button, calling OnCancel when a callback
        /// is set.
        /// </summary>
        class CancelButtonClickListener : Object, IDialogInterfaceOnClickListener
        {
            private ConfirmCallback confirmCallback;

            public CancelButtonClickListener()
            {
            }

            public CancelButtonClickListener(ConfirmCallback confirmCallback)
            {
                this.confirmCallback = confirmCallback;
            }

            public void OnClick(IDialogInterface dialog, int which)
            {
                confirmCallback?.OnCancel();
            }
        }

        class ShowMeButtonClickListener : Object, IDialogInterfaceOnClickListener
        {
            Activity activity;
            string url;

            public ShowMeButtonClickListener(Activity activity, string url)
            {
                this.activity = activity;
                this.url = url;
            }

            /// <summary>
            /// Opens the url with a view intent and lets the system choose the app that handles it.
            /// </summary>
            public void OnClick(IDialogInterface dialog, int which)
            {
                var intent = new Intent();
                intent.SetAction(Intent.ActionView);
                intent.SetData(Uri.Parse(url));
                activity.StartActivity(intent);
            }
        }

        class RateButtonClickListener : Object, IDialogInterfaceOnClickListener
        {
            Activity activity;
            string url;
            System.Action callback;

            public RateButtonClickListener(Activity activity, string url, System.Action callback)
            {
                this.activity = activity;
                this.url = url;
                this.callback = callback;
            }

            public void OnClick(IDialogInterface dialog, int which)
            {
                var intent = new Intent();
                intent.SetAction(Intent.ActionView);
                intent.SetData(Uri.Parse(url));
                activity.StartActivity(intent);

                // The rating callback runs after StartActivity returns, whether or not the user
                // actually rates.
                callback();
            }
        }
    }
}
