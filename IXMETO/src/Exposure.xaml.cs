/*
 * Lets the user choose which of a set of lineups to keep, by checking or unchecking the players in
 * them, and hands the choice back to the caller. The constructor builds one PlayerExposure per
 * distinct player, each recording the lineup indices it appears in. All of them share the page's
 * single list of per-lineup flags. Toggling a player writes its state into every lineup containing
 * it, and Select All writes to every flag. Save passes that shared list to the callback and leaves
 * the page, while pull-to-refresh reloads player names by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IXMETO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Exposure : ContentPage
    {
        string fantasyOperator;
        string league;
        AccountType accountType;
        Sport iSport;
        Slate slate;

        string positions;
        string playerRecordDef;
        ExposureViewModel exposureViewModel;
        /// <summary>
        /// One flag per lineup, indexed like lineupList. Every PlayerExposure holds this same list
        /// object, so a write through any of them is seen here and by the save callback.
        /// </summary>
        private List<bool> AllLineupPos;
        private Action<List<bool>> callback;
        Label SaveBtn;

        public Exposure(string fantasyOperator, string league, Slate slate, Dictionary<string, string> gameProperties, List<Lineup> lineupList, Action<List<bool>> callback)
        {
            InitializeComponent();

            this.fantasyOperator = fantasyOperator;
            this.league = league;
            this.slate = slate;
            // The view model comes from the XAML binding context, and every later method depends
            // on it.
            this.exposureViewModel = this.RootStack.BindingContext as ExposureViewModel;

            App app = Utils.GetApp();

            accountType = app.getAccountType();
            this.callback = callback;
            // The indexer throws if gameProperties lacks either key.
            this.positions = gameProperties[Settings.positions_property];
            this.playerRecordDef = gameProperties[Settings.playerRecordDef_property];
            this.iSport = app.getSport(fantasyOperator, league);
            Utils.InitAd(accountType, Ad, Settings.ExposureAd);

            SaveBtn = new TextButtonExt("SAVE", "HeaderButton", true, true, SaveBtn_Clicked).ProvideValue(null);
            ActionButtonGroup.Children.Add(SaveBtn);

            List<PlayerExposure> playerExposureList = new List<PlayerExposure>();
            AllLineupPos = new List<bool>();
            // Every lineup starts selected, which matches SelectAllChecked being set true below.
            lineupList.ForEach(lineup => AllLineupPos.Add(true));

            // The loop index i is each lineup's position in AllLineupPos, so players are tagged
            // with the lineup index they belong to.
            for (var i = 0; i < lineupList.Count; i++)
            {
                foreach (Player player in lineupList[i].players)
                {
                    AddPlayerRef(player, i, AllLineupPos, playerExposureList);
                }
            }

            this.PlayerExposureListView.model = exposureViewModel;
            this.PlayerExposureListView.CheckedChanged += OnCheckedChanged;

            exposureViewModel.Header = slate.Title;
            exposureViewModel.SelectAllChecked = true;
            exposureViewModel.ExposureList = playerExposureList.OrderBy(pe => pe.Name).ToList();

            RefreshStatusMsg();

            this.Appearing += OnAppearing;
            this.refreshView.RefreshColor = Color.Red;
            this.refreshView.Refreshing += RefreshCommand;
        }

        public void OnAppearing(object sender, EventArgs args)
        {
            BreadCrumbsExt.SetNavigator(this.Navigation);
            BreadCrumbsExt.SetFantasyOperator(this.BreadCrumbs.Children[0] as StackLayout, fantasyOperator);
            BreadCrumbsExt.SetSport(this.BreadCrumbs.Children[0] as StackLayout, league);

            // The list is redrawn only when the subscription state actually flips on return to the
            // page.
            bool oldState = exposureViewModel.HasActiveSubscription;
            exposureViewModel.HasActiveSubscription = Utils.GetApp().HasActiveSubscription(league);
            if (oldState != exposureViewModel.HasActiveSubscription)
            {
                this.PlayerExposureListView.Refresh();
            }
        }

        async void UpgradeBtn_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new FeedCentral());
        }


        void AddPlayerRef(Player player, int lineupPos, List<bool> allLineupPos, List<PlayerExposure> playerExposureList)
        {
            PlayerExposure playerExposure;
            // Players are merged by ID, so a player in several lineups gets one entry carrying all
            // of their lineup indices.
            playerExposure = playerExposureList.Find(pe => pe.ID.Equals(player.ID));
            if (playerExposure == null)
            {
                playerExposure = new PlayerExposure
                {
                    ID = player.ID,
                    Name = player.toNameString(true),
                    Position = player.Position,
                    AllLineupPos = allLineupPos
                };
                playerExposure.PlayerLineupPos = new List<int>();
                playerExposureList.Add(playerExposure);
            }

            // add ref to allLineupPos
            playerExposure.PlayerLineupPos.Add(lineupPos);
        }

        void RefreshStatusMsg()
        {
            exposureViewModel.StatusMsg = $"{exposureViewModel.SelectedCount} out of {AllLineupPos.Count} lineups selected";
        }

        void OnCheckedChanged(string playerExposureId, bool state)
        {
            // lookup PlayerExposure from viewmodel
            PlayerExposure playerExposure = exposureViewModel.ExposureList.Find(playerExp => playerExp.ID.Equals(playerExposureId));
            if (playerExposure != null)
            {
                // The select-all handler is detached while SelectAllChecked is recomputed below,
                // so that update cannot trigger a select-all pass that overwrites every lineup.
                this.SelectAll.CheckedChanged -= SelectAll_CheckedChanged;

                bool anyChanged = false;
                // For example, with three lineups where player A is in 0 and 2, unchecking A turns
                // [true, true, true] into [false, true, false] and sets anyChanged.
                playerExposure.PlayerLineupPos.ForEach(pos =>
                {
                    anyChanged |= playerExposure.AllLineupPos[pos] != state;
                    playerExposure.AllLineupPos[pos] = state;
                });

                if (anyChanged)
                {
                    // The toggled row is marked "Y" and every other row "N" before the list update
                    // event fires.
                    playerExposure.IsInitiator = "Y";
                    exposureViewModel.ExposureList.ForEach(playerExp =>
                    {
                        if (!playerExp.ID.Equals(playerExposureId))
                        {
                            playerExp.IsInitiator = "N";
                        }
                    });
                    exposureViewModel.FireLineupListUpdatedEvent();
                }


                // Select All reads as checked only when at least one lineup is selected and all of
                // them are.
                exposureViewModel.SelectAllChecked = exposureViewModel.SelectedCount > 0 && exposureViewModel.SelectedCount == AllLineupPos.Count;
                this.SelectAll.CheckedChanged += SelectAll_CheckedChanged;
                RefreshStatusMsg();
            }
        }

        async void SaveBtn_Clicked(object sender, System.EventArgs e)
        {
            // invoke save through the caller
            callback(AllLineupPos);
            await Navigation.PopAsync();
        }

        private void SelectAll_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Each player's lineup indices are set to the Select All state, so together they
            // overwrite every lineup that has at least one player.
            foreach (PlayerExposure playerExp in exposureViewModel.ExposureList)
            {
                playerExp.PlayerLineupPos.ForEach(pos =>
                {
                    playerExp.AllLineupPos[pos] = exposureViewModel.SelectAllChecked;
                });
            }

            // force an updated to listview
            exposureViewModel.FireLineupListUpdatedEvent();
            RefreshStatusMsg();
        }

        void RefreshCommand(object sender, EventArgs e)
        {
            // refresh player stats in exposure list
            Utils.RefreshPlayerList(fantasyOperator, league, slate, positions, playerRecordDef,
                OnRefreshCommand);
        }

        /// <summary>
        /// Runs as the completion callback of Utils.RefreshPlayerList.
        /// </summary>
        void OnRefreshCommand()
        {
            // create a list of Positions per key as we iterate across the exposure list
            // making raw data access calls for each ExposurePlayer is very expensive!
            Dictionary<string, List<Player>> playerLists = new Dictionary<string, List<Player>>();

            // assumes that retrievePlayers has been run already loading fresh stats to pickPlayer
            exposureViewModel.ExposureList.ForEach(playerExp =>
            {
                // populate posList once per position
                if (!playerLists.ContainsKey(playerExp.Position))
                {
                    playerLists.Add(playerExp.Position, Utils.GetApp().getSport(fantasyOperator, league).getPlayerList(playerExp.Position, false));
                }

                // find corresponding refreshed player and update refreshable properties
                Player refreshedPlayer = playerLists[playerExp.Position].Find(player => player.ID.Equals(playerExp.ID));
                // Players missing from the refreshed list keep their previous name.
                if (refreshedPlayer != null)
                {
                    playerExp.Name = refreshedPlayer.toNameString(true);
                }
            });

            exposureViewModel.FireLineupListUpdatedEvent();
            // Clearing IsRefreshing stops the pull-to-refresh indicator once names are updated.
            this.refreshView.IsRefreshing = false;
        }
    }
}
