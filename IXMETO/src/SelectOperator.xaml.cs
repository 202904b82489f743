/*
 * Lets the user pick a fantasy operator, then loads that operator's sports data and opens league
 * selection. The constructor builds one colored text button per operator in OperatorList, and each
 * button's text doubles as the operator name that OnOperatorClicked reads back from the tapped
 * label. The download completes through OnSportsDownloadCompleted, which moves to the UI thread,
 * clears the status text and pushes SelectLeague for that operator. Each time the page appears it
 * refreshes the ad view and shows the release notice once per notice number. Menu handlers push
 * the account, settings and help pages.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;

namespace IXMETO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectOperator : ContentPage
    {
        SelectOperatorViewModel selectOperatorViewModel;

        /// <summary>
        /// Matching is exact and case-sensitive, and any other name gets black; Equals is called on
        /// the argument, so a null name throws.
        /// </summary>
        public static string OperatorColor(string fantasyOperator)
        {
            if (fantasyOperator.Equals("DraftKings"))
                return "#9DC61F";
            else if (fantasyOperator.Equals("FanDuel"))
                return "#1493FF";
            else 
                return "#000000";
        }

        /// <summary>
        /// Unrecognized names yield an empty abbreviation rather than an error.
        /// </summary>
        public static string OperatorShortName(string fantasyOperator)
        {
            if (fantasyOperator.Equals("DraftKings"))
                return "DK";
            else if (fantasyOperator.Equals("FanDuel"))
                return "FD";
            else
                return "";
        }

        public SelectOperator()
        {
            InitializeComponent();

            Utils.WriteLog("SelectOperator.SelectOperator");

            // The cast uses as, so the field is null whenever the binding context is absent or of
            // another type.
            selectOperatorViewModel = BindingContext as SelectOperatorViewModel;

            Utils.InitAd(Utils.GetApp().getAccountType(), Ad, Settings.SelectOperatorAd);

            var dk = new TextButtonExt("DraftKings", "OperatorButton", true, true, OnOperatorClicked);
            var fd = new TextButtonExt("FanDuel", "OperatorButton", true, true, OnOperatorClicked);

            dk.TextColor = OperatorColor("DraftKings");
            fd.TextColor = OperatorColor("FanDuel");

            // ProvideValue builds the actual view. Adding order sets the on-screen order,
            // DraftKings first.
            OperatorList.Children.Add(dk.ProvideValue(null));
            OperatorList.Children.Add(fd.ProvideValue(null));

            // This handler runs on every appearance, not just the first, so the notice check
            // repeats whenever the page comes back into view.
            Appearing += SelectOperator_Appearing;
        }

        private void SelectOperator_Appearing(object sender, EventArgs e)
        {
            Utils.CheckPremiumView(null, Ad);

            // For example, a stored value of 3 against a current setting of 4 shows the notice
            // once and then saves 4, so later appearances skip it; a non-numeric setting makes
            // Convert.ToInt32 throw.
            if (AppSettings.BulletinBoardNotice < Convert.ToInt32(Settings.BulletinBoardNotice))
            {
                string notice =
                    "<b>Updates in this release</b>" +
                    "<br/>" +
                    "<br/>" +
                    "<ul>" +
                    "<li>&nbsp;Help menu item added.<br/><br/></li>" +
                    "<li>&nbsp;Pull to refresh enabled on lists to update latest player news.<br/><br/></li>" +
                    "<li>&nbsp;Added support for DraftKings GOLF Captain style.<br/><br/></li>" +
                    "<li>&nbsp;CFB updates for both DraftKings and FanDuel.<br/><br/></li>" +
                    "<li>&nbsp;General bug fixes.<br/><br/></li>" +
                    "</ul>";

                DependencyService.Get<INativeEnv>().ShowMessage("IXMETO", notice, null, null);

                // Persisting the shown number keeps the notice from appearing again after the app
                // restarts.
                AppSettings.BulletinBoardNotice = Convert.ToInt32(Settings.BulletinBoardNotice);
                AppSettings.Save();
            }
        }

        async void OnAccountMenuItem(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new FeedCentral());
        }

        async void OnSettingsMenuItem(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new SettingsPage());
        }

        async void OnHelpMenuItem(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new HelpPage());
        }

        void OnOperatorClicked(object sender, System.EventArgs e)
        {
            StatusMsg.Text = "Loading...";

            // The sender is cast to Label and its text is the operator name, so this handler only
            // works for views whose label raises the click.
            Utils.DownloadSportsFile(((Label) sender).Text, OnSportsDownloadCompleted);
        }

        public void OnSportsDownloadCompleted(string fantasyOperator)
        {
            // Marshalling to the main thread lets the download callback arrive on any thread while
            // the status update and navigation still run on the UI thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                StatusMsg.Text = "";

                await Navigation.PushAsync(new SelectLeague(fantasyOperator));
            });
        }
    }
}
