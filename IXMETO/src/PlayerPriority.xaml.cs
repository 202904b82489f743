/*
 * Lets the user reorder the selected players for one position and choose how many players at the
 * top are locked as Required, with one shared mode, before writing that order back. The
 * constructor copies the sport's selected list into the view model, derives both picker values
 * from the players' existing flags, and wires the list and refresh events. Drag moves swap two
 * entries, picker changes re-stamp the Required flags by position, and pull-to-refresh reloads
 * players from the sport and reapplies the picker settings. Save writes the edited order into the
 * list taken in the constructor, runs the caller's callback, then leaves the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IXMETO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlayerPriority : ContentPage
    {
        private readonly string fantasyOperator;
        private readonly string league;
        private readonly Slate slate;
        private readonly string title;
        private readonly string position;
        private readonly string positions;
        private readonly string playerRecordDef;

        private readonly PlayerPriorityViewModel playerPriorityViewModel;
        private AccountType accountType;
        /// <summary>
        /// The list returned by getSelectedPlayerList. The view model edits a separate copy, so
        /// this list changes only when Save runs.
        /// </summary>
        private List<Player> selPlayers;

        private Label SaveBtn;
        private Label UpgradeBtn;

        private Action callback;

        public PlayerPriority(string fantasyOperator, string league, Slate game, Dictionary<string, string> gameProperties, string position, bool isFeedAvailable, Action callback)
        {
            InitializeComponent();

            playerPriorityViewModel = RootStack.BindingContext as PlayerPriorityViewModel;

            App app = Utils.GetApp();

            this.fantasyOperator = fantasyOperator;
            this.league = league;
            this.slate = game;
            this.callback = callback;
            this.position = position;

            // The dictionary indexer throws KeyNotFoundException if either property key is absent
            // from gameProperties.
            positions = gameProperties[Settings.positions_property];
            playerRecordDef = gameProperties[Settings.playerRecordDef_property];

            this.accountType = app.getAccountType();
            Utils.InitAd(accountType, Ad, Settings.LockPlayersAd);

            Header.Text = game.Title;

            Sport sport = app.getSport(this.fantasyOperator, this.league);
            selPlayers = sport.getSelectedPlayerList(this.position);

            UpgradeBtn = new TextButtonExt("Upgrade", "UpgradeButton", !Utils.IsPremiumAccountType(accountType), true, UpgradeBtn_Clicked).ProvideValue(null);
            HeaderRow.Children.Add(UpgradeBtn);

            SaveBtn = new TextButtonExt("SAVE", "HeaderButton", true, true, SaveBtn_Clicked).ProvideValue(null);
            ActionButtonGroup.Children.Add(SaveBtn);

            // Required
            int index = 0;
            // The count of Required players becomes the count picker's index, and the last
            // Required player's mode wins. With flags [true, false, true] and modes 1 and 2 on the
            // locked ones, index is 2 and mode is 2. With no Required player, mode falls back to
            // the saved default.
            int mode = AppSettings.RequiredMode;
            foreach (Player player in selPlayers)
            {
                if (player.Required)
                {
                    index++;
                    mode = player.RequiredMode;
                }
            }

            // Picker indexes are used directly as values, so a count index of 0 means no player is
            // locked.
            RequiredMode.SelectedIndex = mode;
            RequiredCount.SelectedIndex = index;

            PrioritizedPlayerListView.model = playerPriorityViewModel;
            PrioritizedPlayerListView.ShowNewsEvent += OnShowNews;
            PrioritizedPlayerListView.ItemMovedEvent += OnItemMoved;

            playerPriorityViewModel.IsPremiumAccount = accountType == AccountType.Premium;
            playerPriorityViewModel.HasActiveSubscription = app.HasActiveSubscription(league);
            playerPriorityViewModel.IsFeedAvailable = isFeedAvailable;
            // A copy, so reordering and flag changes do not reach selPlayers before Save.
            playerPriorityViewModel.PrioritizedPlayerList = new List<Player>(selPlayers);

            this.Appearing += this.OnAppearing;

            // Refresh stuff...
            refreshView.RefreshColor = Color.Red;
            refreshView.Refreshing += this.RefreshCommand;
        }

        public void OnAppearing(object sender, EventArgs args)
        {
            BreadCrumbsExt.SetNavigator(Navigation);
            BreadCrumbsExt.SetFantasyOperator(BreadCrumbs.Children[0] as StackLayout, fantasyOperator);
            BreadCrumbsExt.SetSport(BreadCrumbs.Children[0] as StackLayout, league);

            // Runs on every appearance, so an upgrade made on another page is picked up when the
            // user returns here.
            accountType = Utils.CheckPremiumView(UpgradeBtn, Ad);

            // The old state is kept so the list is redrawn only when the subscription status
            // actually changed.
            bool isActiveSubscription = playerPriorityViewModel.HasActiveSubscription;
            playerPriorityViewModel.HasActiveSubscription = Utils.GetApp().HasActiveSubscription(league);
            if (isActiveSubscription != playerPriorityViewModel.HasActiveSubscription)
            {
                this.PrioritizedPlayerListView.Refresh();
            }
        }

        /// <summary>
        /// Swaps the two players but leaves Required and RequiredMode with the slots rather than
        /// the players, so the locked block stays at the top. For example, with from=0 (Required,
        /// mode 1) and to=3 (not Required), the player moved to slot 0 becomes Required with mode 1
        /// and the one moved to slot 3 becomes unlocked.
        /// </summary>
        private void OnItemMoved(int from, int to)
        {
            bool requiredFrom = playerPriorityViewModel.PrioritizedPlayerList[from].Required;
            int requiredModeFrom = playerPriorityViewModel.PrioritizedPlayerList[from].RequiredMode;
            bool requiredTo = playerPriorityViewModel.PrioritizedPlayerList[to].Required;
            int requiredModeTo = playerPriorityViewModel.PrioritizedPlayerList[to].RequiredMode;

            Player player = playerPriorityViewModel.PrioritizedPlayerList[to];
            playerPriorityViewModel.PrioritizedPlayerList[to] = playerPriorityViewModel.PrioritizedPlayerList[from];
            playerPriorityViewModel.PrioritizedPlayerList[from] = player;

            // The flags were read before the swap, so writing them back restores each slot's
            // original lock state.
            playerPriorityViewModel.PrioritizedPlayerList[from].Required = requiredFrom;
            playerPriorityViewModel.PrioritizedPlayerList[from].RequiredMode = requiredModeFrom;

            playerPriorityViewModel.PrioritizedPlayerList[to].Required = requiredTo;
            playerPriorityViewModel.PrioritizedPlayerList[to].RequiredMode = requiredModeTo;

            playerPriorityViewModel.FireLineupListUpdatedEvent();
        }

        private async void OnShowNews(string playerId)
        {
            // An unknown id gives null, and the method then does nothing.
            Player player = playerPriorityViewModel.PrioritizedPlayerList.Find((playerObj) => { return playerObj.ID.Equals(playerId); });
            if (player != null)
            {
                if (playerPriorityViewModel.HasActiveSubscription)
                {
                    // Subscribers see the news directly. Otherwise the feed page opens only when a
                    // feed exists, and in any other case the tap does nothing.
                    DependencyService.Get<INativeEnv>().ShowMessage("BREAKING PLAYER NEWS", Utils.GetPlayerNews(player, this.league), null, null);
                }
                else if (playerPriorityViewModel.IsFeedAvailable)
                {
                    await Navigation.PushAsync(new FeedCentral());
                }
            }
        }

        private async void SaveBtn_Clicked(object sender, EventArgs e)
        {
            // The list is refilled in place instead of being replaced, so any holder of this list
            // object sees the new order. The callback runs before the page is popped.
            selPlayers.Clear();
            selPlayers.AddRange(playerPriorityViewModel.PrioritizedPlayerList);
            callback.Invoke();

            await Navigation.PopAsync();
        }

        private async void UpgradeBtn_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new FeedCentral());
        }

        /// <summary>
        /// Locks the first count players with the selected mode and unlocks the rest, leaving their
        /// old RequiredMode as it was. With 5 players and count 2, slots 0 and 1 are locked. The
        /// mode is also saved as the default for lists with no Required player.
        /// </summary>
        private void Required_SelectedIndexChanged(object sender, EventArgs e)
        {
            for (int index = 0; index < playerPriorityViewModel.PrioritizedPlayerList.Count; index++)
            {
                if (index < RequiredCount.SelectedIndex)
                {
                    playerPriorityViewModel.PrioritizedPlayerList[index].Required = true;
                    playerPriorityViewModel.PrioritizedPlayerList[index].RequiredMode = RequiredMode.SelectedIndex;
                }
                else
                {
                    playerPriorityViewModel.PrioritizedPlayerList[index].Required = false;
                }
            }

            AppSettings.RequiredMode = RequiredMode.SelectedIndex;
            AppSettings.Save();

            playerPriorityViewModel.FireLineupListUpdatedEvent();
        }

        private void RefreshCommand(object sender, EventArgs e)
        {
            // Reloads players for this slate and position, then calls OnRefreshCommand once the
            // reload finishes.
            Utils.RefreshPlayerList(fantasyOperator, league, slate, positions, playerRecordDef, OnRefreshCommand);
        }

        private void OnRefreshCommand()
        {
            // Reloading from the sport discards any reordering that has not been saved.
            playerPriorityViewModel.PrioritizedPlayerList.Clear();
            playerPriorityViewModel.PrioritizedPlayerList.AddRange(Utils.GetApp().getSport(fantasyOperator, league).getSelectedPlayerList(position));

            int count = RequiredCount.SelectedIndex;
            int mode = RequiredMode.SelectedIndex;
            // The top count players are locked with the picker's mode and the rest unlocked, as
            // the picker does; unlocked players keep their old RequiredMode.
            for (int i = 0; i < playerPriorityViewModel.PrioritizedPlayerList.Count; i++)
            {
                playerPriorityViewModel.PrioritizedPlayerList[i].Required = i < count;
                if (i < count)
                {
                    playerPriorityViewModel.PrioritizedPlayerList[i].RequiredMode = mode;
                }
            }

            playerPriorityViewModel.FireLineupListUpdatedEvent();

            // Clears the pull-to-refresh spinner. Without this it keeps spinning after the reload.
            refreshView.IsRefreshing = false;
        }
    }
}
