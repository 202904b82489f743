/*
 * Runs a page for picking players for one position of a slate. The constructor builds a list with
 * the already selected players first and hands it to the view model and the list view. Check-box
 * events edit only the view model's own copy of the selection. Save copies that selection into the
 * list object returned by getSelectedPlayerList, runs the callback and pops the page. Appearing
 * sets initView and starts a refresh: the first refresh only updates the premium and subscription
 * state, while later pull-to-refreshes reload the data and rebuild both lists, matching selections
 * by ID.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static IXMETO.Settings;
using System;
using System.Collections.Generic;
using Xamarin.Forms.Internals;

namespace IXMETO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlayerList : ContentPage
    {
        private string fantasyOperator;
        private string league;
        private Slate slate;
        /// <summary>
        /// Read from gameProperties here and used, together with positions, only as a refresh
        /// argument.
        /// </summary>
        private String playerRecordDef;

        private string positions;
        private string position;

        private AccountType accountType;

        /// <summary>
        /// List object from getSelectedPlayerList; Save rewrites its contents in place, so any
        /// holder of that same object sees the saved selection.
        /// </summary>
        private List<Player> selPlayers;
        PlayerListViewModel playerListViewModel;
        private Action callback;
        Label ClearBtn;
        Label SaveBtn;
        Label UpgradeBtn;

        /// <summary>
        /// True from OnAppearing until the first OnRefreshCommand, so the refresh started on
        /// appearing takes the light path instead of reloading data.
        /// </summary>
        bool initView;
        public PlayerList(string fantasyOperator, string league, Slate game, Dictionary<string, string> gameProperties, string position, bool isFeedAvailable, Action callback)
        {
            InitializeComponent();

            playerListViewModel = RootStack.BindingContext as PlayerListViewModel;

            App app = Utils.GetApp();
            
            this.fantasyOperator = fantasyOperator;
            this.league = league;
            this.slate = game;
            // The Dictionary indexer throws if either property key is missing.
            positions = gameProperties[positions_property];
            playerRecordDef = gameProperties[playerRecordDef_property];
            
            this.callback = callback;
            accountType = app.getAccountType();

            Utils.InitAd(accountType, Ad, PlayerListAd);

            ClearBtn = new TextButtonExt("CLEAR", "HeaderButton", true, true, ClearBtn_Clicked).ProvideValue(null);
            SaveBtn = new TextButtonExt("SAVE", "HeaderButton", true, true, SaveBtn_Clicked).ProvideValue(null);
            ActionButtonGroup.Children.Add(ClearBtn);
            ActionButtonGroup.Children.Add(SaveBtn);

            UpgradeBtn = new TextButtonExt("Upgrade", "UpgradeButton", !Utils.IsPremiumAccountType(accountType), true, UpgradeBtn_Clicked).ProvideValue(null);

            HeaderRow.Children.Add(UpgradeBtn);

            Header.Text = game.Title;

            // Strips out any prefix, such as T-, which is used to associate t eam with position, as this is necessary.
            this.position = Utils.StripPosition(position);

            accountType = app.getAccountType();
            
            Sport sport = app.getSport(fantasyOperator, league);
            
            List<Player> playerList = sport.getAllPlayerList(position);

            // Order the list so that the selected players are sorted to the front of the list.
            selPlayers = sport.getSelectedPlayerList(position);
            List<Player> prioritizedPlayerList;
            // Example: selected [B] and all [A,B,C] give [B,A,C]; players already in the front
            // part are skipped, so each appears once in this branch.
            if (selPlayers.Count > 0) {
                prioritizedPlayerList = new List<Player>(selPlayers);
                foreach(Player player in playerList)
                {
                    if (!prioritizedPlayerList.Contains(player))
                    {
                        prioritizedPlayerList.Add(player);
                    }
                }
            }
            else {
                prioritizedPlayerList = new List<Player>(playerList);
            }

            PrioritizedPlayerListView.model = playerListViewModel;

            PrioritizedPlayerListView.ShowNewsEvent += OnShowNews;
            PrioritizedPlayerListView.ItemCheckedEvent += OnCheckedChanged;

            playerListViewModel.IsPremiumAccount = accountType == AccountType.Premium;
            playerListViewModel.HasActiveSubscription = app.HasActiveSubscription(league);
            playerListViewModel.IsFeedAvailable = isFeedAvailable;
            // Copies, so check-box edits leave selPlayers untouched until Save.
            playerListViewModel.SelectedPlayerList = new List<Player>(selPlayers);
            playerListViewModel.PrioritizedPlayerList = new List<Player>(prioritizedPlayerList);

            // The header receives this list object, which OnRefreshCommand therefore refills in
            // place rather than replacing.
            StatusHeader.Children.Add(new PlayerSortHeaderExt(playerListViewModel.PrioritizedPlayerList, app.HasActiveSubscription(league), SortChanged).ProvideValue(null));

            LayoutChanged += OnLayoutChanged;
            Disappearing += OnDisappearing;
            Appearing += OnAppearing;

            refreshView.RefreshColor = Color.Red;
            refreshView.Refreshing += RefreshCommand;
        }

        /// <summary>
        /// IDs not found in the prioritized list are ignored, and repeated events in the same state
        /// change nothing.
        /// </summary>
        private void OnCheckedChanged(string playerId, bool state) {

            Player player = playerListViewModel.PrioritizedPlayerList.Find((playerObj) => playerObj.ID.Equals(playerId));

            if (player != null) {
                
                if (state && !playerListViewModel.SelectedPlayerList.Contains(player)) {
                    playerListViewModel.SelectedPlayerList.Add(player);
                    setPlayerSelectionText();

                } else if(!state && playerListViewModel.SelectedPlayerList.Contains(player)) {
                    // Unchecking also resets Required and RequiredMode, the same reset
                    // ClearBtn_Clicked applies.
                    player.Required = false;
                    player.RequiredMode = 1;
                    playerListViewModel.SelectedPlayerList.Remove(player);
                    setPlayerSelectionText();
                }
            }
        }

        private async void OnShowNews(string playerId) {
            Player player = playerListViewModel.PrioritizedPlayerList.Find((playerObj) => playerObj.ID.Equals(playerId));

            if (player != null) {

                // Subscribers get the news text in a dialog, others are sent to FeedCentral only
                // when a feed exists; otherwise the tap does nothing.
                if (playerListViewModel.HasActiveSubscription)
                {
                    DependencyService.Get<INativeEnv>().ShowMessage("<b>BREAKING PLAYER NEWS</b>", Utils.GetPlayerNews(player, league), null, null);
                }
                else if(playerListViewModel.IsFeedAvailable) {
                    await Navigation.PushAsync(new FeedCentral());
                }
            }
        }

        public void SortChanged(PlayerSortKey sortKey)
        {
            // The sort key is not read here; raising the update event is the only reaction.
            playerListViewModel.FireLineupListUpdatedEvent();
        }

        public void setPlayerSelectionText()
        {
            // Example: a label "{num_selections} {position}" with 3 selections and position "QB"
            // gives "3 QB".
            playerListViewModel.StatusMsg = Settings.SelectedPlayerCountLabel.Replace("{num_selections}", playerListViewModel.SelectedPlayerList.Count.ToString()).Replace("{position}", position);
        }

        public void OnLayoutChanged(object sender, EventArgs args)
        {
        }

        public void OnDisappearing(object sender, EventArgs args) {
            
        }

        public void OnAppearing(object sender, EventArgs args) {
            BreadCrumbsExt.SetNavigator(Navigation);
            BreadCrumbsExt.SetFantasyOperator(BreadCrumbs.Children[0] as StackLayout, fantasyOperator);
            BreadCrumbsExt.SetSport(BreadCrumbs.Children[0] as StackLayout, league);

            initView = true;
            // Setting IsRefreshing starts the RefreshView's refresh, which reaches RefreshCommand
            // while initView is still true.
            refreshView.IsRefreshing = true;
        }

        async void SaveBtn_Clicked(object sender, EventArgs e)
        {
            // Refills rather than reassigns, so the list object from getSelectedPlayerList
            // receives the selection before the callback runs.
            selPlayers.Clear();
            selPlayers.AddRange(this.playerListViewModel.SelectedPlayerList);
            callback();
            await Navigation.PopAsync();
        }

        void ClearBtn_Clicked(object sender, EventArgs e)
        {
            playerListViewModel.SelectedPlayerList.ForEach(player => { 
                player.Required = false;
                player.RequiredMode = 1;
            });
            // The flags are reset before Clear, since afterwards the players are no longer
            // reachable from the selection.
            playerListViewModel.SelectedPlayerList.Clear();
            setPlayerSelectionText();
            playerListViewModel.FireLineupListUpdatedEvent();
        }

        async void UpgradeBtn_Clicked(object sender, EventArgs e)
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

        async void OnHelpMenuItem(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new HelpPage());
        }

        void RefreshCommand(object sender, EventArgs e)
        {
            if (initView)
            {
                OnRefreshCommand();
            } else {
                // User pull-to-refresh: OnRefreshCommand is passed as the continuation and, with
                // initView false, rebuilds the lists.
                Utils.RefreshPlayerList(fantasyOperator, league, slate, positions, playerRecordDef, OnRefreshCommand);
            }
        }

        private void OnRefreshCommand()
        {
            if (initView) {
                // Its return value replaces the stored account type after the premium controls are
                // updated.
                accountType = Utils.CheckPremiumView(UpgradeBtn, Ad);

                bool prevSubscription = playerListViewModel.HasActiveSubscription;
                playerListViewModel.HasActiveSubscription = Utils.GetApp().HasActiveSubscription(league);

                // The list view is redrawn only when subscription status actually changed.
                if (prevSubscription != playerListViewModel.HasActiveSubscription)
                {
                    PrioritizedPlayerListView.Refresh();
                }

                setPlayerSelectionText();
                initView = false;
            }
            else {
                // Selections are matched by ID, not by reference, so they move to the Player
                // objects in the new list; selected players missing from it are dropped. Example:
                // selected IDs [2,9] against new [1,2,3] give selected [2] and order [2,1,3].
                List<Player> playerList = Utils.GetApp().getSport(fantasyOperator, league).getPlayerList(position, false);
                List<Player> prioritizedSelectedPlayerList = new List<Player>();
                List<Player> prioritizedPlayerList = new List<Player>();
                playerListViewModel.SelectedPlayerList.ForEach(selPlayer => {
                    Player matchedPlayer = playerList.Find(player => player.ID.Equals(selPlayer.ID));
                    if (matchedPlayer != null) {
                        prioritizedSelectedPlayerList.Add(matchedPlayer);
                    }
                });

                playerList.ForEach(player =>
                {
                    if (prioritizedSelectedPlayerList.Contains(player))
                        return;
                    prioritizedPlayerList.Add(player);
                });

                playerListViewModel.SelectedPlayerList = prioritizedSelectedPlayerList;
                playerListViewModel.PrioritizedPlayerList.Clear();
                playerListViewModel.PrioritizedPlayerList.AddRange(prioritizedSelectedPlayerList);
                playerListViewModel.PrioritizedPlayerList.AddRange(prioritizedPlayerList);
                playerListViewModel.FireLineupListUpdatedEvent();
            }
            // Runs on both paths, so the spinner stops after either the first check or a reload.
            refreshView.IsRefreshing = false;
        }
    }
}
