/*
 * A Xamarin.Forms page where the user reviews the players chosen for each position of one slate,
 * then moves on to lineup generation or staged lineups. The constructor reads the slate settings
 * from the Slate and the gameProperties dictionary, adds the header buttons and hooks up the page
 * events. Each time the page appears, OnAppearing sets initView and starts the refresh view.
 * RefreshCommand then loads players and calls OnRefreshCommand, which restores saved selections
 * once and rebuilds one group per position through RefreshPlayerGroups and InitPlayers. Child
 * pages receive OnPlayerListUpdated so that they can save selection changes back to a file derived
 * from the slate's file name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IXMETO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectPlayers : ContentPage
    {
        Slate game;
        /// <summary>
        /// Positions, lineupPositions, playerRecordDef and budget are read with the indexer, so a
        /// dictionary missing any of them throws KeyNotFoundException in the constructor. Only
        /// lineupPositionsTitle is optional and falls back to an empty string.
        /// </summary>
        Dictionary<string, string> gameProperties;
        string fantasyOperator;
        string league;
        bool isFeedAvailable;

        string gameStyle;
        string title;
        string playerFile;
        /// <summary>
        /// Positions and lineupPositions are semicolon-separated lists. Every method splits them on
        /// ';' each time instead of keeping an array.
        /// </summary>
        string positions;
        string lineupPositionsTitle;
        string lineupPositions;
        string playerRecordDef;
        string budget;

        Sport iSport;
        AccountType accountType;
        bool isPremiumAccountType = false;
        bool hasActiveSubcription = false;
        /// <summary>
        /// Counts of required players, split by RequiredMode: 0 goes to requiredPlayerCount and any
        /// other mode goes to somePlayerCount. They are recomputed on every refresh and passed to
        /// GenerateLineups and StagedLineups.
        /// </summary>
        int requiredPlayerCount;
        int somePlayerCount;
        /// <summary>
        /// Set to true by InitPlayers when a group contains a required player of the matching mode,
        /// and reset by RefreshPlayerGroups before the groups are rebuilt.
        /// </summary>
        bool showAllRequiredPlayersMsg = false;
        bool showSomeRequiredPlayersMsg = false;

        Label UpgradeBtn;
        Label StagedBtn;

        /// <summary>
        /// True from OnAppearing until the first refresh completes. It decides which loader
        /// RefreshCommand uses and whether OnRefreshCommand rechecks the account and restores the
        /// saved selections.
        /// </summary>
        bool initView = false;

        public SelectPlayers(string fantasyOperator, string league, Slate game, Dictionary<string, string> gameProperties, bool isFeedAvailable)
        {
            InitializeComponent();

            var app = Utils.GetApp();

            this.fantasyOperator = fantasyOperator;
            this.league = league;
            this.game = game;
            this.gameProperties = gameProperties;
            this.isFeedAvailable = isFeedAvailable;
            iSport = Utils.GetApp().getSport(fantasyOperator, league);

            this.accountType = app.getAccountType();
            Utils.InitAd(this.accountType, this.Ad, Settings.SelectPlayersAd);

            gameStyle = game.GameStyle;
            title = game.Title;
            playerFile = game.LocalFilename;
            positions = gameProperties[Settings.positions_property];
            lineupPositionsTitle = (gameProperties.ContainsKey(Settings.lineupPositionsTitle_property)) ? gameProperties[Settings.lineupPositionsTitle_property] : "";
            lineupPositions = gameProperties[Settings.lineupPositions_property];
            playerRecordDef = gameProperties[Settings.playerRecordDef_property];
            budget = gameProperties[Settings.budget_property];

            this.isPremiumAccountType = Utils.IsPremiumAccountType(accountType);
            this.hasActiveSubcription = app.HasActiveSubscription(league);

            Header.Text = title;
            // The budget must parse as an Int32, otherwise Int32.Parse throws here and the page is
            // never built.
            this.Salary.Text = Utils.formatSalary(Int32.Parse(budget));

            UpgradeBtn = new TextButtonExt("Upgrade", "UpgradeButton", !this.isPremiumAccountType, true, UpgradeBtn_Clicked).ProvideValue(null);
            HeaderRow.Children.Add(UpgradeBtn);

            StagedBtn = new TextButtonExt("STAGED", "HeaderButton", false, true, ShowStagedLineupsBtn_Clicked).ProvideValue(null);
            ActionButtonGroup.Children.Add(StagedBtn);

            Label GenerateLineupsBtn = new TextButtonExt("GENERATE", "HeaderButton", true, true, GenerateLineupsBtn_Clicked).ProvideValue(null);
            ActionButtonGroup.Children.Add(GenerateLineupsBtn);

            this.LayoutChanged += OnLayoutChanged;
            this.Disappearing += OnDisappearing;
            this.Appearing += OnAppearing;

            refreshView.RefreshColor = Color.Red;
            // All loading is driven through this Refreshing handler. Both the initial load and a
            // user pull-to-refresh arrive at RefreshCommand.
            refreshView.Refreshing += RefreshCommand;
        }

        /// <summary>
        /// Works in two passes. The first counts required players across all positions, using names
        /// passed through StripPosition. The second clears PositionGroups and adds one group per
        /// position, using the raw names. Example: positions "QB;RB;WR" with one QB in mode 0 and
        /// two WRs in mode 1 gives requiredPlayerCount 1 and somePlayerCount 2.
        /// </summary>
        void RefreshPlayerGroups()
        {
            string[] positions = this.positions.Split(new char[] { ';' });
            List<Player>[] allPlayers = new List<Player>[positions.Length];
            requiredPlayerCount = 0;
            somePlayerCount = 0;
            for (int i = 0; i < positions.Length; i++)
            {
                allPlayers[i] = iSport.getSelectedPlayerList(Utils.StripPosition(positions[i]));
                foreach (Player p in allPlayers[i])
                {
                    if (p.Required == true)
                    {
                        if (p.RequiredMode == 0)
                        {
                            requiredPlayerCount++;
                        }
                        else
                        {
                            somePlayerCount++;
                        }
                    }
                }
            }

            string[] positionArray = this.positions.Split(new char[] { ';' });
            this.PositionGroups.Children.Clear();
            this.showAllRequiredPlayersMsg = false;
            this.showSomeRequiredPlayersMsg = false;
            for (int i = 0; i < positionArray.Length; i++)
            {
                InitPlayers(fantasyOperator, league, this.title, positionArray[i], this.lineupPositions, this.accountType);
            }

            // The flags collected by InitPlayers are applied first, but showHideRequiredPlayersMsg
            // then sets both labels again from the counts. The counts therefore decide what the
            // user finally sees.
            this.AllRequiredPlayersMsg.IsVisible = this.showAllRequiredPlayersMsg;
            this.SomeRequiredPlayersMsg.IsVisible = this.showSomeRequiredPlayersMsg;
            this.showHideRequiredPlayersMsg();
        }

        /// <summary>
        /// Copies the given values into the page fields before building the group.
        /// RefreshPlayerGroups passes the page's own values, so in practice only the position
        /// differs between calls.
        /// </summary>
        void InitPlayers(string fantasyOperator, string league, string title, string position, string LineupPositions, AccountType accountType)
        {
            this.fantasyOperator = fantasyOperator;
            this.league = league;
            this.title = title;
            this.lineupPositions = LineupPositions;
            this.accountType = accountType;
            InitPlayers(position);
        }

        /// <summary>
        /// Builds the HTML text for one position group. Each player line starts with '*' for
        /// RequiredMode 0 or '^' for other required modes and ends with "&lt;br/&gt;". When the
        /// player list is null, no group is added at all.
        /// </summary>
        public void InitPlayers(string position)
        {
            List<Player> players = ((App)Application.Current).getSport(fantasyOperator, league).getSelectedPlayerList(position);
            string itemsText = "";
            bool showFeedbackMsg = false;
            int selected = 0;

            if (players == null) return;

            if (players.Count > 0)
            {
                foreach (Player p in players)
                {
                    if (p.Required == true)
                    {
                        if (p.RequiredMode == 0)
                        {
                            itemsText += "*";
                            this.showAllRequiredPlayersMsg = true;
                        }
                        else
                        {
                            itemsText += "^";
                            this.showSomeRequiredPlayersMsg = true;
                        }
                    }

                    itemsText += p.toString(true) + "<br/>";
                    selected++;

                    // Any player with injury status or news turns on the feedback icon. For
                    // premium accounts this is then replaced by isFeedAvailable alone.
                    if (p.InjuryStatus != null && p.InjuryStatus.Length > 0) showFeedbackMsg = true;
                    if (p.News != null && p.News.Length > 0) showFeedbackMsg = true;
                }

                if(this.isPremiumAccountType) showFeedbackMsg = this.isFeedAvailable;
            }

            // The number of lineup slots for this position comes from lineupPositions. A hint is
            // appended only while fewer players are selected than that.
            int required = Utils.LineupPositionCount(position, this.lineupPositions);
            if (selected < required)
            {
                // Remaining is measured against the auto-select pool size, not the slot count. If
                // MaxAutoSelectPlayerPoolSize were 10 and 2 players were selected, the premium
                // hint would read "Auto-select 8 players".
                int remaining = AppSettings.MaxAutoSelectPlayerPoolSize - selected;
                if (this.isPremiumAccountType)
                {
                    string s = remaining == 1 ? "player" : "players";
                    itemsText += "<i>Auto-select " + remaining + " " + s + " or Click ADD to choose</i><br/>";
                }
                else
                {
                    // Non-premium users see a hint only for an empty group. A partly filled group
                    // gets no hint.
                    if(selected == 0)
                    {
                        itemsText += "<i>Click ADD to select players or Upgrade to enable Auto-select</i><br/>";
                    }
                }
            }

            PlayerGroupExt playerGroup = new PlayerGroupExt(fantasyOperator, league, position, itemsText, showFeedbackMsg, (selected > 0), OnNews, OnPlayerPriority, OnSelectPlayer);
            this.PositionGroups.Children.Add(playerGroup.ProvideValue(null));
        }

        /// <summary>
        /// The position is recovered from the tapped label. Users without an active subscription
        /// for this league are sent to FeedCentral instead of seeing the news.
        /// </summary>
        async void OnNews(object sender, EventArgs e)
        {
            if (this.hasActiveSubcription)
            {
                Label label = sender as Label;
                string position = PlayerGroupExt.GetPosition(label);
                List<Player> players = this.iSport.getSelectedPlayerList(position);
                DependencyService.Get<INativeEnv>().ShowMessage("BREAKING PLAYER NEWS", Utils.GetPlayerGroupNews(players, this.league), null, null);
            }
            else
            {
                await this.Navigation.PushAsync(new FeedCentral());
            }
        }

        async void OnPlayerPriority(object sender, EventArgs e)
        {
            // This temporary text is replaced by OnAppearing when the user returns to this page.
            this.LineupPositions.Text = "Loading...";
            Label label = sender as Label;

            // OnPlayerListUpdated is handed to the child page so that it can save selection
            // changes made there.
            await Navigation.PushAsync(new PlayerPriority(fantasyOperator, league, this.game, this.gameProperties, PlayerGroupExt.GetPosition(label), isFeedAvailable, OnPlayerListUpdated));
        }

        async void OnSelectPlayer(object sender, EventArgs e)
        {
            this.LineupPositions.Text = "Loading...";

            Label label = sender as Label;

            await Navigation.PushAsync(new PlayerList(fantasyOperator, league, this.game, this.gameProperties, PlayerGroupExt.GetPosition(label), isFeedAvailable, OnPlayerListUpdated));
        }

        /// <summary>
        /// Runs once per appearance, from OnRefreshCommand. It gathers the full and the selected
        /// player lists for each raw position name and restores the saved selections. The file name
        /// swaps "operator_" for "Selected_": with operator "op", "op_slate1.csv" becomes
        /// "Selected_slate1.csv".
        /// </summary>
        void OnPlayerListLoaded()
        {
            string[] positions = this.positions.Split(new char[] { ';' });
            List<Player>[] allPlayers = new List<Player>[positions.Length];
            List<Player>[] selected = new List<Player>[positions.Length];

            for (int i = 0; i < positions.Length; i++)
            {
                allPlayers[i] = iSport.getAllPlayerList(positions[i]);
                selected[i] = iSport.getSelectedPlayerList(positions[i]);
            }

            Utils.LoadSelectedPlayers(this.fantasyOperator, this.league, this.lineupPositions, this.playerFile.Replace(this.fantasyOperator + "_", "Selected_"), allPlayers, selected);
        }

        void OnPlayerListUpdated()
        {
            // Replace swaps every occurrence of the operator name for "Selected". For
            // "op_slate1.csv" this gives "Selected_slate1.csv", the same file that
            // OnPlayerListLoaded reads.
            Utils.SaveSelectedPlayers(this.iSport, this.fantasyOperator, this.league, this.positions, this.game.LocalFilename.Replace(this.fantasyOperator, "Selected"));
        }

        /// <summary>
        /// Each position's required count is the number of times its stripped name appears in
        /// lineupPositions. With "RB;RB;WR", RB needs 2. An empty position is reported ahead of a
        /// too-few position, and true comes back only when neither list has an entry.
        /// </summary>
        bool ValidateInput(out string msg)
        {
            msg = "";

            string[] positions = this.positions.Split(new char[] { ';' });
            string[] lineupPositions = this.lineupPositions.Split(new char[] { ';' });
            string tooFewSelectionPositions = "";
            string noSelectionPositions = "";

            for (int i = 0; i < positions.Length; i++)
            {
                int requiredCount = 0;
                string position = Utils.StripPosition(positions[i]);
                foreach (string lineupPosition in lineupPositions)
                {
                    if (position.Equals(lineupPosition)) requiredCount++;
                }

                int selectedCount = iSport.getSelectedPlayerList(position).Count;
                if (selectedCount < requiredCount)
                {
                    if (!String.IsNullOrEmpty(tooFewSelectionPositions)) tooFewSelectionPositions += ", ";
                    tooFewSelectionPositions += position;
                }

                if (selectedCount == 0)
                {
                    if (!String.IsNullOrEmpty(noSelectionPositions)) noSelectionPositions += ", ";
                    noSelectionPositions += position;
                }
            }

            if (!String.IsNullOrEmpty(noSelectionPositions))
            {
                msg = "You are missing selections for <b>" + noSelectionPositions + "</b>.<br/><br/>Select multiple players from each position for the best results.<br/><br/>Upgrade to Premium to enable Auto-select of players.";
                return false;
            }
            else if (!String.IsNullOrEmpty(tooFewSelectionPositions))
            {
                msg = "You do not have enough selections for <b>" + tooFewSelectionPositions + "</b>.<br/><br/>Select multiple players from each position for the best results.<br/><br/>Upgrade to Premium to enable Auto-select of players.";
                return false;
            }

            return true;
        }

        void showHideRequiredPlayersMsg()
        {
            if (this.requiredPlayerCount > 0) this.AllRequiredPlayersMsg.IsVisible = true;
            else this.AllRequiredPlayersMsg.IsVisible = false;

            if (this.somePlayerCount > 0) this.SomeRequiredPlayersMsg.IsVisible = true;
            else this.SomeRequiredPlayersMsg.IsVisible = false;
        }

        public void OnLayoutChanged(object sender, EventArgs args)
        {
        }
        public void OnDisappearing(object sender, EventArgs args)
        {
        }

        /// <summary>
        /// Cancels any running tasks of the sport before rebuilding the breadcrumbs and the labels.
        /// </summary>
        public void OnAppearing(object sender, EventArgs args)
        {
            this.iSport.CancelTasks();

            BreadCrumbsExt.SetNavigator(Navigation);
            StackLayout breadCrumbs = BreadCrumbs.Children[0] as StackLayout;
            BreadCrumbsExt.SetFantasyOperator(breadCrumbs, this.fantasyOperator);
            BreadCrumbsExt.SetSport(breadCrumbs, this.league);

            // The lineupPositionsTitle is preferred when it is present. Either way, the semicolons
            // are shown as ", ".
            this.LineupPositions.Text = String.IsNullOrEmpty(this.lineupPositionsTitle) ? this.lineupPositions.Replace(";", ", ") : this.lineupPositionsTitle.Replace(";", ", ");
            // The STAGED button shows only when a file named after the player file, with the
            // operator replaced by "GENERATED", exists.
            StagedBtn.IsVisible = Utils.Exists(this.fantasyOperator, this.league, this.playerFile.Replace(this.fantasyOperator, "GENERATED"));

            // initView must be set before IsRefreshing, because starting the refresh leads to
            // RefreshCommand, which reads initView.
            initView = true;
            refreshView.IsRefreshing = true;
        }

        async void GenerateLineupsBtn_Clicked(object sender, System.EventArgs e)
        {
            string msg;
            // Premium accounts skip ValidateInput because of the short-circuit. Msg is read only
            // in the else branch, where ValidateInput has assigned it.
            if (this.isPremiumAccountType || this.ValidateInput(out msg))
            {
                await Navigation.PushAsync(new GenerateLineups(this.fantasyOperator, this.league, this.game, this.gameProperties, this.requiredPlayerCount, this.somePlayerCount, this.isFeedAvailable));
            }
            else
            {
                DependencyService.Get<INativeEnv>().ShowMessage("IXMETO", msg, null, null);
            }
        }

        async void ShowStagedLineupsBtn_Clicked(object sender, System.EventArgs e)
        {
            // Passes the required counts from the most recent refresh.
            await Navigation.PushAsync(new StagedLineups(this.fantasyOperator, this.league, this.game, this.gameProperties, this.requiredPlayerCount, this.somePlayerCount, this.isFeedAvailable, null));
        }

        async void UpgradeBtn_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new FeedCentral());
        }

        async void OnAccountMenuItem(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new FeedCentral());
        }

        async void OnSettingsMenuItem(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SettingsPage());
        }

        /// <summary>
        /// On the first refresh after appearing, players are loaded from the slate's local file.
        /// Later pulls go through Utils.RefreshPlayerList. Both paths end in OnRefreshCommand.
        /// </summary>
        void RefreshCommand(object sender, EventArgs e)
        {
            if (this.initView)
            {
                iSport.LoadPlayers(this.fantasyOperator, this.playerFile, this.positions, this.playerRecordDef, OnRefreshCommand);
            }
            else
            {
                Utils.RefreshPlayerList(this.fantasyOperator, this.league, this.game, this.positions, this.playerRecordDef, OnRefreshCommand);
            }
        }

        /// <summary>
        /// Only the first call after appearing refreshes the account state and restores saved
        /// selections, then clears initView. Every call rebuilds the position groups and stops the
        /// refresh spinner.
        /// </summary>
        void OnRefreshCommand()
        {
            if (this.initView)
            {
                this.accountType = Utils.CheckPremiumView(UpgradeBtn, Ad);
                this.isPremiumAccountType = Utils.IsPremiumAccountType(this.accountType);
                this.hasActiveSubcription = Utils.GetApp().HasActiveSubscription(this.league);

                OnPlayerListLoaded();
                this.initView = false;
            }

            RefreshPlayerGroups();

            refreshView.IsRefreshing = false;
        }
    }
}
