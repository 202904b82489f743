/*
 * A Xamarin.Forms page that lists the unexpired slates loaded for one fantasy operator and sport,
 * and downloads the chosen slate's file before opening the player selection page. A switch hides
 * or shows single-game slates, and its state is saved in AppSettings. The constructor fills the
 * games list and both property dictionaries through Utils.LoadSlates, then builds one row per
 * visible slate. Each row keeps its index into games in a hidden label, which the tap handler
 * reads back to find the slate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace IXMETO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectSlate : ContentPage
    {
        /// <summary>
        /// Holds every loaded slate, expired ones included; row labels store positions in this
        /// list, so it must keep its order while rows exist.
        /// </summary>
        private List<Slate> games = new List<Slate>();
        const string DK_SINGLE = "Single game style";
        const string FD_SINGLE = "Showdown game style";
        private string fantasyOperator;
        private string sport;

        /// <summary>
        /// Both dictionaries are filled by Utils.LoadSlates; OnSelectSlate passes one of them to
        /// SelectPlayers, chosen by the slate's game style.
        /// </summary>
        private Dictionary<string, string> regularGameProperties = new Dictionary<string, string>();
        private Dictionary<string, string> singleGameProperties = new Dictionary<string, string>();

        public SelectSlate(string fantasyOperator, string sport)
        {
            InitializeComponent();
            this.fantasyOperator = fantasyOperator;
            this.sport = sport;

            Utils.InitAd(Utils.GetApp().getAccountType(), Ad, Settings.SelectSlateAd);

            Utils.LoadSlates(fantasyOperator, sport, Settings.games_file, games, regularGameProperties, singleGameProperties);

            // The switch is set before ShowSlates because ShowSlates reads
            // SingleGameSwitch.IsToggled to decide the footer text.
            SingleGameSwitch.IsToggled = AppSettings.ShowSingleGameSlates;

            ShowSlates(SingleGameSwitch.IsToggled);
            SetHeader();

            this.Appearing += OnAppearing;
        }

        public void OnAppearing(object sender, EventArgs args)
        {
            BreadCrumbsExt.SetNavigator(this.Navigation);

            // Relies on the first child of BreadCrumbs being a StackLayout; the "as" cast yields
            // null otherwise.
            BreadCrumbsExt.SetFantasyOperator((BreadCrumbs.Children[0]) as StackLayout, fantasyOperator);
            BreadCrumbsExt.SetSport((BreadCrumbs.Children[0]) as StackLayout, sport);

            Utils.CheckPremiumView(null, Ad);
        }

        public void SetHeader()
        {
            // For example, 1 gives "1 slate", while 0 or 3 give "0 slates" or "3 slates"; the
            // count covers expired slates too.
            var gameCount = games.Count == 1 ? "1 slate" : String.Format("{0} slates", games.Count);
            Header.Text = Settings.GameCountLabel.Replace("{game_count}", gameCount);
        }

        void ShowSlates(bool showSingleGame)
        {
            bool hasSingleGameGames = false;
            SlateList.Children.Clear();
            for (var i = 0; i < games.Count; i++)
            {
                // Compared against the local clock, so a slate disappears once its ExpirationDate
                // has passed, whatever its style.
                if (games[i].ExpirationDate > DateTime.Now)
                {
                    // GameStyle "S" marks a single-game slate, which is added only when
                    // showSingleGame is true; its presence still makes the switch visible even
                    // while such slates are hidden.
                    if (games[i].GameStyle.Equals("S"))
                    {
                        hasSingleGameGames = true;
                        if (showSingleGame)
                        {
                            SlateList.Children.Add(CreateSlate(i));
                        }
                    }
                    else
                    {
                        SlateList.Children.Add(CreateSlate(i));
                    }
                }
            }

            Footer.Text = "";
            if (hasSingleGameGames)
            {
                SingleGameSwitch.IsVisible = true;
                // For an operator other than these two, the label keeps its XAML text and the
                // footer stays empty.
                if (fantasyOperator.Equals("FanDuel"))
                {
                    SingleGameLabel.Text = FD_SINGLE;
                    if (SingleGameSwitch.IsToggled)
                    {
                        Footer.Text = "*Showdown game style";
                    }
                }
                else if (fantasyOperator.Equals("DraftKings"))
                {
                    SingleGameLabel.Text = DK_SINGLE;
                    if (SingleGameSwitch.IsToggled)
                    {
                        Footer.Text = "*Single game style";
                    }
                }
            }
            else
            {
                Footer.Text = "";
                SingleGameSwitch.IsVisible = false;
            }
        }

        public StackLayout CreateSlate(int game)
        {
            // The leading asterisk on single-game titles matches the asterisk in the footer note.
            string gameString = (games[game].GameStyle.Equals("S") ? "*" : "") + games[game].Title;
            if (fantasyOperator.Equals("DraftKings"))
            {
                gameString = Utils.ConvertDKGameEstToLocalTime(gameString, false);
            }

            var button = new TextButtonExt(gameString, "GameButton", true, true, OnSelectSlate);

            StackLayout stacklayout = new StackLayout();

            stacklayout.Style = (Style)Application.Current.Resources["GameStackLayout"];
            stacklayout.Orientation = StackOrientation.Horizontal;

            stacklayout.Children.Add(button.ProvideValue(null));

            // This must stay the second child: OnSelectSlate parses its text, for example "4", as
            // the index into games.
            stacklayout.Children.Add(new Label { Text = game.ToString(), IsVisible = false });

            return stacklayout;
        }

        private void OnSelectSlate(object sender, EventArgs e)
        {
            // Assumes the tapped sender is a Label sitting directly in the row StackLayout built
            // by CreateSlate.
            var stackLayout = (((sender as Label).Parent as StackLayout));

            Slate game = games[int.Parse(((stackLayout.Children[1] as Label)).Text)];

            bool isSingleGameSlate = game.GameStyle.Equals("S");

            string remoteFilename = game.RemoteFilename;
            string localFilename = game.LocalFilename;

            // The header shows this until the download callback calls SetHeader again.
            Header.Text = "Loading...";

            string folderName = Path.Combine(fantasyOperator, sport);
            string filePath = Path.Combine(Utils.GetDataFolder(false), folderName, localFilename);

            FileDownloader.DownloadFileAsyc(remoteFilename, filePath, (data) =>
            {
                // The callback's UI work and navigation are posted to the main thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    SetHeader();
                    await Navigation.PushAsync(new SelectPlayers(fantasyOperator, sport, game,
                                                                    isSingleGameSlate ? singleGameProperties : regularGameProperties,
                                                                    SelectLeague.FindLeague(sport).IsFeedAvailable));
                });
            });
        }

        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            // Rows are rebuilt for the new value before the setting is persisted.
            ShowSlates(e.Value);
            SetHeader();

            AppSettings.ShowSingleGameSlates = e.Value;
            AppSettings.Save();
        }

        private async void OnAccountMenuItem(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new FeedCentral());
        }

        private async void OnSettingsMenuItem(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SettingsPage());
        }
    }
}
