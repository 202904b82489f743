/*
 * Builds a page that lists the leagues the user's account holds for one fantasy operator: active
 * leagues first as enabled buttons, then inactive ones as disabled buttons, under a header that
 * counts only the active ones. The league list is static and overwritten by each constructor, so
 * the static LeagueColor and FindLeague lookups answer for whichever operator's page was built
 * most recently. Tapping a league sets the header to a loading text and starts a games-file
 * download. When the download completes, the header is restored on the main thread and the slate
 * page is pushed.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IXMETO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectLeague : ContentPage
    {
        /// <summary>
        /// Shared by all instances and empty until the first constructor runs.
        /// </summary>
        static List<League> leagues = new List<League>();

        string fantasyOperator;
        int activeSportCount;

        /// <summary>
        /// Matches by ordinal, case-sensitive name equality. When no league matches, Find returns
        /// null and reading LeagueColor throws a NullReferenceException.
        /// </summary>
        public static string LeagueColor(string leagueName)
        {
            return leagues.Find(league =>
            {
                if (league.Name.Equals(leagueName))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }).LeagueColor;
        }

        /// <summary>
        /// Returns null when no league has exactly this name.
        /// </summary>
        public static League FindLeague(string leagueName)
        {
            return leagues.Find(league =>
            {
                if (league.Name.Equals(leagueName))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            });
        }

        public SelectLeague(string fantasyOperator)
        {
            InitializeComponent();
            this.fantasyOperator = fantasyOperator;

            leagues = Utils.LoadLeagues(fantasyOperator, Settings.sports_file);

            Utils.InitAd(Utils.GetApp().getAccountType(), Ad, Settings.SelectLeagueAd);

            App app = Utils.GetApp();
            List<League> activeLeagues = new List<League>();
            List<League> inactiveLeagues = new List<League>();

            foreach (League league in leagues)
            {
                // Leagues for which the account has no sport are left out of both lists, so no
                // button is created for them.
                if (app.getSport(fantasyOperator, league.Name) != null) // User account has this sport
                {
                    // Only the exact string "Y" counts as active; any other value, including "y",
                    // lands in the inactive list.
                    if (league.IsActive.Equals("Y"))
                    {
                        activeLeagues.Add(league);
                    }
                    else
                    {
                        inactiveLeagues.Add(league);
                    }
                }
            }
            activeSportCount = activeLeagues.Count;

            foreach (League league in activeLeagues)
            {
                // Active leagues are added before inactive ones, so they appear above them in
                // SportList.
                SportList.Children.Add(InitSport(league.Name, league.LeagueColor, true).ProvideValue(null));
            }
            foreach (League league in inactiveLeagues)
            {
                SportList.Children.Add(InitSport(league.Name, league.LeagueColor, false).ProvideValue(null));
            }
            SetHeader();

            // hook for Appearing event, to set navigation context post construction
            this.Appearing += OnAppearing;
        }

        /// <summary>
        /// Runs on every appearance, including when the user returns from a pushed page, so the
        /// breadcrumbs are re-bound to this page's Navigation each time.
        /// </summary>
        public void OnAppearing(object sender, EventArgs args)
        {
            BreadCrumbsExt.SetNavigator(Navigation);
            BreadCrumbsExt.SetFantasyOperator(BreadCrumbs.Children[0] as StackLayout, fantasyOperator);
            Utils.CheckPremiumView(null, Ad);
        }

        public void SetHeader()
        {
            // For a count of 1 this gives "1 league"; for 3, "3 leagues"; for 0, "0 leagues".
            // Every "{sport_count}" in the label is replaced.
            string leagueCount = activeSportCount == 1 ? "1 league" : $"{activeSportCount} leagues";
            Header.Text = Settings.SportCountLabel.Replace("{sport_count}", leagueCount);
        }

        public void OnSportSelected(object sender, EventArgs e)
        {
            Header.Text = "Loading...";
            // The tapped Label's text is the league name that InitSport set, and it is passed on
            // as the league to download.
            Utils.DownloadGamesFile(fantasyOperator, ((Label)sender).Text, OnDownloadComplete);
        }

        private void OnDownloadComplete(string league)
        {
            // The callback may run off the UI thread, so the header update and navigation are
            // marshalled to the main thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                SetHeader();
                await Navigation.PushAsync(new SelectSlate(fantasyOperator, league));
            });
        }

        public TextButtonExt InitSport(string sport, string textColor, bool enable)
        {
            // Wires OnSportSelected as the tap handler and colours the text with the league's
            // LeagueColor string.
            return new TextButtonExt(sport, "LeagueButton", true, enable, OnSportSelected)
            {
                TextColor = textColor
            };
        }

        /// <summary>
        /// Each tap pushes a new page instance rather than reusing an earlier one.
        /// </summary>
        async void OnAccountMenuItem(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new FeedCentral());
        }

        async void OnSettingsMenuItem(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SettingsPage());
        }

        async void OnHelpMenuItem(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new HelpPage());
        }
    }
}
