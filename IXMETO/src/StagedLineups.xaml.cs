/*
 * Shows a slate's held lineups, lets the user check a subset, and then drop, save or review
 * exposure for that subset. The constructor merges incoming lineups into the slate's
 * generated-lineups file, loads the result into a StatusUpdateViewModel and wires header buttons
 * whose enabled state is bound to model flags. checkedLineupCount tracks how many lineups have
 * isChecked set. Each selection path (single toggles, Select All, Select Top N, Select Random N,
 * the Exposure callback and Drop) updates that count and then calls UpdateStatusMsg, which
 * refreshes the status line and the buttons. Pull-to-refresh swaps each lineup's players for
 * freshly loaded records.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IXMETO
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StagedLineups : ContentPage
    {
        const int MAX_SAVED_LINEUPS = 150;

        AccountType accountType;
        Sport iSport;
        string fantasyOperator;
        String sport;
        Slate slate;
        Dictionary<string, string> gameProperties;
        string gameStyle;
        string title;
        int budget;
        string lineupFile;
        string lineupPositionsTitle;
        string lineupPositions;
        string positions;
        string playerRecordDef;
        int requiredPlayerCount;
        int somePlayerCount;

        string lineupProcessingComplete;
        /// <summary>
        /// totalLineupCount is only set to zero in the shown code. checkedLineupCount is adjusted
        /// by hand on every selection change rather than recounted, so each path that flips
        /// isChecked must also fix this count or the status line and button states drift.
        /// </summary>
        int totalLineupCount, checkedLineupCount;

        Label DeleteBtn, ExposureBtn, SaveBtn;
        StatusUpdateViewModel stagedLineupsModel = null;

        public StagedLineups(string fantasyOperator, string league, Slate slate, Dictionary<string, string> gameProperties, int requiredPlayerCount, int somePlayerCount, bool isFeedAvailable, List<Lineup> stagedLineups)
        {
            InitializeComponent();

            // The view model comes from the XAML root's binding context, and every later step
            // reads and writes it, so the cast must not yield null.
            stagedLineupsModel = RootStack.BindingContext as StatusUpdateViewModel;

            App app = Utils.GetApp();
            accountType = app.getAccountType();

            this.iSport = app.getSport(fantasyOperator, league);
            this.fantasyOperator = fantasyOperator;
            this.sport = league;
            this.slate = slate;
            this.gameProperties = gameProperties;

            this.gameStyle = slate.GameStyle;
            this.title = slate.Title;
            // The slate file name with the operator name replaced by IXMETO is the target for
            // saved lineups. Replacing IXMETO in it with GENERATED gives the held-lineups file.
            this.lineupFile = slate.LocalFilename.Replace(fantasyOperator, "IXMETO");
            this.positions = this.gameProperties[Settings.positions_property];
            this.playerRecordDef = this.gameProperties[Settings.playerRecordDef_property];
            this.lineupPositions = this.gameProperties[Settings.lineupPositions_property];
            // The title key is optional. When it is absent the empty string makes the positions
            // label fall back to the raw positions list.
            this.lineupPositionsTitle = this.gameProperties.ContainsKey(Settings.lineupPositionsTitle_property) ? this.gameProperties[Settings.lineupPositionsTitle_property] : "";
            // Convert.ToInt32 throws if the budget property is missing a numeric value, so the
            // game properties must carry one.
            this.budget = Convert.ToInt32(this.gameProperties[Settings.budget_property]);
            this.requiredPlayerCount = requiredPlayerCount;
            this.somePlayerCount = somePlayerCount;

            lineupProcessingComplete = "";
            totalLineupCount = 0;
            checkedLineupCount = 0;

            Utils.InitAd(accountType, Ad, Settings.StagedLineupsAd);
            DeleteBtn = new TextButtonExt("DROP", "HeaderButton", true, true, DeleteBtn_Clicked).ProvideValue(null);
            // Each header button's IsEnabled follows a model flag that EnableButtons sets. The
            // text colour is set separately there, because the binding does not change it.
            DeleteBtn.SetBinding(Label.IsEnabledProperty, new Binding("DeleteBtnEnabled"));
            ExposureBtn = new TextButtonExt("EXPOSURE", "HeaderButton", true, true, ExposureBtn_Clicked).ProvideValue(null);
            ExposureBtn.SetBinding(Label.IsEnabledProperty, new Binding("ExposureBtnEnabled"));
            SaveBtn = new TextButtonExt("SAVE", "HeaderButton", true, true, SaveBtn_Clicked).ProvideValue(null);
            SaveBtn.SetBinding(Label.IsEnabledProperty, new Binding("SaveBtnEnabled"));
            ActionButtonGroup.Children.Add(DeleteBtn);
            ActionButtonGroup.Children.Add(ExposureBtn);
            ActionButtonGroup.Children.Add(SaveBtn);

            if (Device.RuntimePlatform.Equals(Device.iOS))
            {
                AllLabel.Margin = new Thickness(-15, 0, 0, 0);
                TopLabel.Margin = new Thickness(-15, 0, 0, 0);
                RandomLabel.Margin = new Thickness(-15, 0, 0, 0);
            }

            Header.Text = title;
            // Positions are stored semicolon-separated and shown comma-separated, for example
            // "A;B;C" becomes "A, B, C".
            LineupPositions.Text = String.IsNullOrEmpty(lineupPositionsTitle) ? lineupPositions.Replace(";", ", ") : lineupPositionsTitle.Replace(";", ", ");
            Budget.Text = Utils.formatSalary(budget);

            // Generated lineups are kept in a file whose name swaps IXMETO for GENERATED in
            // lineupFile, which itself swaps the operator name for IXMETO in the slate file name.
            List<Lineup> generatedLineups = Utils.LoadGeneratedLineups(iSport, positions, lineupPositions, lineupFile.Replace("IXMETO", "GENERATED"));

            // Incoming staged lineups are appended only when Utils.IsDuplicateLineup finds no
            // match among those already held. The merged list is written back, so the file keeps
            // every lineup that reached this page.
            if (stagedLineups != null)
            {
                stagedLineups.ForEach(lineup =>
                {
                    if (!Utils.IsDuplicateLineup(generatedLineups, lineup))
                        generatedLineups.Add(lineup);
                });

                Utils.SaveGeneratedLineups(iSport, positions, lineupPositions, generatedLineups, lineupFile.Replace("IXMETO", "GENERATED"), true);
            }

            GenerateLineupsListView.model = stagedLineupsModel;
            GenerateLineupsListView.CheckedChanged += OnCheckedChanged;

            stagedLineupsModel.HasActiveSubscription = app.HasActiveSubscription(league);
            stagedLineupsModel.IsFeedAvailable = isFeedAvailable;
            // The model gets its own copy of the list, so later removals from the model list do
            // not touch generatedLineups.
            stagedLineupsModel.LineupList = new List<Lineup>(generatedLineups);
            stagedLineupsModel.SelectAll = true;
            stagedLineupsModel.SelectTopCount = generatedLineups.Count.ToString();
            // The random-pick count defaults to at most 10, for example 25 lineups give "10" and 7
            // lineups give "7". The top-pick count defaults to all lineups.
            stagedLineupsModel.SelectRandomCount = generatedLineups.Count > 10 ? "10" : generatedLineups.Count.ToString();
            // Select All starts on, so the count starts at the full list size to match.
            checkedLineupCount = generatedLineups.Count;
            
            UpdateStatusMsg();

            // Display Lineup Header
            SortHeader.Children.Add(new LineupSortHeaderExt(stagedLineupsModel.LineupList, stagedLineupsModel.HasActiveSubscription, SortChanged).ProvideValue(null));

            LayoutChanged += OnLayoutChanged;
            Disappearing += OnDisappearing;
            Appearing += OnAppearing;

            refreshView.RefreshColor = Color.Red;
            refreshView.Refreshing += RefreshCommand;
        }

        void OnCheckedChanged(string lineupId, bool state)
        {
            // Lineups are matched by ID, and the first with that ID is used. An unknown ID leaves
            // everything untouched.
            Lineup lineup = stagedLineupsModel.LineupList.Find(lineupObj => { return lineupObj.ID.Equals(lineupId); });

            if (lineup != null)
            {
                // Only a real change of state moves the count. A repeated event with the lineup's
                // current state returns early, so the count cannot be bumped twice for one lineup.
                if (state && !lineup.isChecked)
                {
                    lineup.isChecked = state;
                    ++checkedLineupCount;
                }
                else if (!state && lineup.isChecked)
                {
                    lineup.isChecked = state;
                    --checkedLineupCount;
                }
                else
                    return;

                // The group checkbox handlers are detached while the model flags change, so a flag
                // change reaching a checkbox does not rerun its handler. SelectTop_CheckedChanged
                // seeing a false flag would, for example, uncheck every lineup.
                SelectAll.CheckedChanged -= SelectAll_CheckedChanged;
                SelectTop.CheckedChanged -= SelectTop_CheckedChanged;
                SelectRandom.CheckedChanged -= SelectRandom_CheckedChanged;

                // Select All stays on only when every lineup is checked. Top and Random are
                // cleared, because a hand-picked set no longer matches either rule.
                stagedLineupsModel.SelectAll = checkedLineupCount == stagedLineupsModel.LineupList.Count;
                stagedLineupsModel.SelectTop = false;
                stagedLineupsModel.SelectRandom = false;

                SelectAll.CheckedChanged += SelectAll_CheckedChanged;
                SelectTop.CheckedChanged += SelectTop_CheckedChanged;
                SelectRandom.CheckedChanged += SelectRandom_CheckedChanged;

                UpdateStatusMsg();
                EnableButtons();
            }
        }

        void EnableButtons()
        {
            // All three actions need at least one checked lineup, and at zero they are disabled
            // and shown in grey.
            stagedLineupsModel.DeleteBtnEnabled = checkedLineupCount > 0;
            stagedLineupsModel.ExposureBtnEnabled = checkedLineupCount > 0;
            stagedLineupsModel.SaveBtnEnabled = checkedLineupCount > 0;

            DeleteBtn.TextColor = (checkedLineupCount > 0 ? Color.FromRgb(0, 0, 255) : Color.FromRgb(195, 195, 195));
            ExposureBtn.TextColor = (checkedLineupCount > 0 ? Color.FromRgb(0, 0, 255) : Color.FromRgb(195, 195, 195));
            SaveBtn.TextColor = (checkedLineupCount > 0 ? Color.FromRgb(0, 0, 255) : Color.FromRgb(195, 195, 195));
        }

        void UpdateStatusMsg()
        {
            EnableButtons();

            // Settings.HeldLineupHeader is formatted with the total lineup count first and the
            // checked count second.
            stagedLineupsModel.StatusMsg = String.Format(Settings.HeldLineupHeader, stagedLineupsModel.LineupList.Count, checkedLineupCount);
        }

        // User has selected a sort element.
        public void SortChanged(LineupSortKey sortKey)
        {
            // Raising the model's list-updated event makes bound views redraw the lineups.
            stagedLineupsModel.FireLineupListUpdatedEvent();
        }

        public void OnLayoutChanged(object sender, EventArgs args)
        {
        }

        public void OnDisappearing(object sender, EventArgs args)
        {
        }

        public void OnAppearing(object sender, EventArgs args)
        {
            // The breadcrumbs are reset on every appearance, so they point at this page's
            // navigation stack and context again after a pushed page is popped.
            BreadCrumbsExt.SetNavigator(this.Navigation);
            BreadCrumbsExt.SetFantasyOperator(BreadCrumbs.Children[0] as StackLayout, fantasyOperator);
            BreadCrumbsExt.SetSport(BreadCrumbs.Children[0] as StackLayout, sport);

            accountType = Utils.CheckPremiumView(null, Ad);

            // Subscription status can change while another page, such as the account page, is on
            // top. The list is redrawn only when the status differs from the last one seen here.
            bool hasActiveSubscription = stagedLineupsModel.HasActiveSubscription;
            stagedLineupsModel.HasActiveSubscription = Utils.GetApp().HasActiveSubscription(sport);
            if (hasActiveSubscription != stagedLineupsModel.HasActiveSubscription)
                GenerateLineupsListView.Refresh();
        }

        private void SaveBtn_Clicked(object sender, EventArgs e)
        {
            List<Lineup> lineupList = new List<Lineup>();
            // Only checked lineups are written. They go to the IXMETO-named file, not the
            // held-lineups file, which keeps its full set.
            stagedLineupsModel.LineupList.ForEach(lineup => { if (lineup.isChecked) lineupList.Add(lineup); });

            string savedFile = Utils.SaveLineups(iSport, lineupList, lineupFile, lineupPositionsTitle, lineupPositions);

            // The path shown to the user is built for the platform's file browser from the
            // operator, the sport and the file name that SaveLineups returned. Any platform other
            // than iOS is treated as Android.
            string explorerPath;
            if (Device.RuntimePlatform.Equals(Device.iOS))
                explorerPath = "On My Phone -> IXMETO -> " + fantasyOperator + " -> " + sport + " -> " + savedFile;
            else // Is the Android environment.
                explorerPath = "Internal Storage -> Download -> IXMETO -> " + fantasyOperator + " -> " + sport + " -> " + savedFile;

            string alertMsg = String.Format(Settings.SaveGenerationAlert, checkedLineupCount, explorerPath, fantasyOperator);
            // The guide link template's {ixmeto_url}, {ixmeto_folder} and {operator} placeholders
            // are filled in before it is shown.
            string guide = Settings.GuideURL.Replace("{ixmeto_url}", Settings.ixmetoURL).Replace("{ixmeto_folder}", Settings.ixmetoFolder).Replace("{operator}", fantasyOperator);
            // The Rating object gets the stored rated flag and UserRated as its callback, so a
            // rating given from the message is persisted.
            DependencyService.Get<INativeEnv>().ShowMessage("IXMETO", alertMsg, guide, new Rating(AppSettings.UserRated, UserRated));
        }

        void UserRated()
        {
            // The flag is saved at once, so it survives an app restart.
            AppSettings.UserRated = true;
            AppSettings.Save();
        }

        private async void DeleteBtn_Clicked(object sender, EventArgs e)
        {
            // The user must confirm first, and answering No leaves the list and the file
            // untouched.
            bool confirmed = await DisplayAlert("IXMETO", "Drop selected lineups?", "Yes", "No");

            if (confirmed)
            {
                List<Lineup> lineupList = new List<Lineup>();
                // Checked lineups are dropped and unchecked as they go. Each drop lowers the
                // count, so with a correct count it ends at zero, since only unchecked lineups
                // remain.
                stagedLineupsModel.LineupList.ForEach(lineup => 
                {
                    if (!lineup.isChecked) 
                        lineupList.Add(lineup);
                    else
                    {
                        lineup.isChecked = false;
                        --checkedLineupCount;
                    }
                });

                // When every lineup was dropped, the held-lineups file is deleted if present and
                // the page closes, because there is nothing left to show.
                if (lineupList.Count == 0)
                {
                    string saveFile = lineupFile.Replace("IXMETO", "GENERATED");
                    string filepath = Utils.BuildFilepath(fantasyOperator, sport, saveFile, false);

                    if (Utils.Exists(fantasyOperator, sport, saveFile))
                        File.Delete(filepath);

                    await this.Navigation.PopAsync();
                }
                else
                {
                    // The remaining lineups overwrite the held-lineups file, so dropped lineups
                    // are gone for good.
                    Utils.SaveGeneratedLineups(iSport, positions, lineupPositions, lineupList, lineupFile.Replace("IXMETO", "GENERATED"), false);

                    stagedLineupsModel.LineupList = new List<Lineup>(lineupList);

                    SelectAll.CheckedChanged -= SelectAll_CheckedChanged;
                    SelectTop.CheckedChanged -= SelectTop_CheckedChanged;
                    SelectRandom.CheckedChanged -= SelectRandom_CheckedChanged;

                    // Top is turned off, and the Top and Random counts are clamped to the new list
                    // size, for example a Random count of "10" with 6 lineups left becomes "6".
                    // This keeps the index-based selection loops within the list.
                    stagedLineupsModel.SelectTop = false;

                    if (Convert.ToInt32(stagedLineupsModel.SelectTopCount) > stagedLineupsModel.LineupList.Count)
                        stagedLineupsModel.SelectTopCount = stagedLineupsModel.LineupList.Count.ToString();

                    if (Convert.ToInt32(stagedLineupsModel.SelectRandomCount) > stagedLineupsModel.LineupList.Count)
                        stagedLineupsModel.SelectRandomCount = stagedLineupsModel.LineupList.Count.ToString();

                    SelectAll.CheckedChanged += SelectAll_CheckedChanged;
                    SelectTop.CheckedChanged += SelectTop_CheckedChanged;
                    SelectRandom.CheckedChanged += SelectRandom_CheckedChanged;

                    UpdateStatusMsg();
                }
            }
        }

        private async void ExposureBtn_Clicked(object sender, EventArgs e)
        {
            // The Exposure page gets the checked lineups in list order, along with a callback that
            // reports back one flag per lineup in that order.
            await this.Navigation.PushAsync(new Exposure(fantasyOperator, sport, slate, gameProperties, GetCheckedLineups(), OnExposureUpdated));
        }

        List<Lineup> GetCheckedLineups()
        {
            List<Lineup> checkedLineups = new List<Lineup>();
            // Lineups are returned in list order, which OnExposureUpdated relies on to pair them
            // with the flags from the Exposure page.
            stagedLineupsModel.LineupList.ForEach(lineup => { if (lineup.isChecked) checkedLineups.Add(lineup); });

            return checkedLineups;
        }

        /// <summary>
        /// selectedLineups must hold at least one flag per currently checked lineup. The pairing by
        /// index holds only while the checked set is the same one passed when the Exposure page
        /// opened.
        /// </summary>
        void OnExposureUpdated(List<bool> selectedLineups)
        {
            SelectAll.CheckedChanged -= SelectAll_CheckedChanged;
            SelectTop.CheckedChanged -= SelectTop_CheckedChanged;
            SelectRandom.CheckedChanged -= SelectRandom_CheckedChanged;

            // Whatever the Exposure page kept is a hand-picked set, so all three group selectors
            // are switched off, with their handlers detached for the same reason as in
            // OnCheckedChanged.
            stagedLineupsModel.SelectAll = false;
            stagedLineupsModel.SelectTop = false;
            stagedLineupsModel.SelectRandom = false;

            SelectAll.CheckedChanged += SelectAll_CheckedChanged;
            SelectTop.CheckedChanged += SelectTop_CheckedChanged;
            SelectRandom.CheckedChanged += SelectRandom_CheckedChanged;

            List<Lineup> checkedLineups = GetCheckedLineups();
            checkedLineupCount = 0;

            for (int i = 0; i < checkedLineups.Count; i++)
            {
                // The assignment sets each lineup's checked state from its flag and then tests the
                // value it set. For example, three checked lineups with flags true, false, true
                // leave the second unchecked and a count of 2.
                if (checkedLineups[i].isChecked = selectedLineups[i])
                    ++checkedLineupCount;
            }

            stagedLineupsModel.FireLineupListUpdatedEvent();
            UpdateStatusMsg();
        }

        private void SelectAll_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // The guard covers events that fire before the constructor has taken the model from
            // the binding context.
            if (stagedLineupsModel == null)
                return;

            // The handler goes by the model's SelectAll flag, not by the event arguments. Turning
            // it off unchecks every lineup rather than restoring an earlier selection.
            if (stagedLineupsModel.SelectAll == false)
            {
                // If checkbox was deselected, clear all
                stagedLineupsModel.LineupList.ForEach(lineup => { lineup.isChecked = false; });
                stagedLineupsModel.FireLineupListUpdatedEvent();

                checkedLineupCount = 0;

                UpdateStatusMsg();
                EnableButtons();
            }
            else
            {
                // If checkbox was selected, ignore SelectTop and check all.
                stagedLineupsModel.SelectTop = false;
                // Select All excludes the other two modes, so their count entries are disabled as
                // well.
                stagedLineupsModel.SelectTopCountEnabled = false;
                stagedLineupsModel.SelectRandom = false;
                stagedLineupsModel.SelectRandomCountEnabled = false;

                if (stagedLineupsModel.LineupList != null)
                {
                    stagedLineupsModel.LineupList.ForEach(lineup => { lineup.isChecked = true; });
                    stagedLineupsModel.FireLineupListUpdatedEvent();

                    checkedLineupCount = stagedLineupsModel.LineupList.Count;

                    UpdateStatusMsg();
                    EnableButtons();
                }
            }
        }

        private void SelectTop_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (stagedLineupsModel == null)
                return;

            // Turning Top off clears all checks, in the same way as Select All.
            if (stagedLineupsModel.SelectTop == false)
            {
                // If checkbox was deselected, clear all
                stagedLineupsModel.LineupList.ForEach(lineup => { lineup.isChecked = false; });
                stagedLineupsModel.FireLineupListUpdatedEvent();

                checkedLineupCount = 0;

                UpdateStatusMsg();
                EnableButtons();
            }
            else
            {
                // Else if checkbox was selected, ignore all and check SelectTopCount.
                stagedLineupsModel.SelectAll = false;
                stagedLineupsModel.SelectTopCountEnabled = true;
                stagedLineupsModel.SelectRandom = false;
                stagedLineupsModel.SelectRandomCountEnabled = false;

                if (!String.IsNullOrEmpty(stagedLineupsModel.SelectTopCount))
                {
                    int topCount = Convert.ToInt32(stagedLineupsModel.SelectTopCount);
                    if (stagedLineupsModel.LineupList == null)
                        return;

                    // The first topCount lineups in current list order are checked and the rest
                    // are unchecked, for example a count of 5 with 18 lineups checks positions 0
                    // to 4. The loop indexes directly, so it relies on the count entry handler
                    // having clamped topCount to the list size.
                    for (int i = 0; i < topCount; i++)
                    {
                        stagedLineupsModel.LineupList[i].isChecked = true;
                    }

                    int count = stagedLineupsModel.LineupList.Count;
                    for (int i = topCount; i < count; i++)
                        stagedLineupsModel.LineupList[i].isChecked = false;

                    stagedLineupsModel.FireLineupListUpdatedEvent();

                    // With the count clamped to the list size, exactly topCount lineups are now
                    // checked.
                    checkedLineupCount = topCount;

                    UpdateStatusMsg();
                    EnableButtons();
                }
            }
        }

        private void SelectTopCount_PropertyChanged(object sender, EventArgs e)
        {
            if (stagedLineupsModel == null)
                return;

            // Clamps the typed count to the number of lineups before reselecting, e.g. 25 typed
            // with 18 lineups becomes 18. A cleared entry is left empty; Convert.ToInt32 throws
            // on text that is not a number.
            if (!String.IsNullOrEmpty(stagedLineupsModel.SelectTopCount) && Convert.ToInt32(stagedLineupsModel.SelectTopCount) > stagedLineupsModel.LineupList.Count)
                stagedLineupsModel.SelectTopCount = stagedLineupsModel.LineupList.Count.ToString();

            // This reruns the Top handler, which goes by the model's SelectTop flag and not by the
            // argument passed here.
            SelectTop_CheckedChanged(sender, new CheckedChangedEventArgs(true));
        }

        private void SelectRandom_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (stagedLineupsModel == null)
                return;

            if (stagedLineupsModel.SelectRandom == false)
            {
                // If checkbox was deselected, clear all
                stagedLineupsModel.LineupList.ForEach(lineup => { lineup.isChecked = false; });
                stagedLineupsModel.FireLineupListUpdatedEvent();

                checkedLineupCount = 0;

                UpdateStatusMsg();
                EnableButtons();
            }
            else
            {
                // Else if checkbox was selected, ignore all and SelectTopCount.
                stagedLineupsModel.SelectAll = false;
                stagedLineupsModel.SelectTop = false;
                stagedLineupsModel.SelectTopCountEnabled = false;
                stagedLineupsModel.SelectRandomCountEnabled = true;

                if (!String.IsNullOrEmpty(stagedLineupsModel.SelectRandomCount))
                {
                    int randomCount = Convert.ToInt32(stagedLineupsModel.SelectRandomCount);
                    if (stagedLineupsModel.LineupList == null)
                        return;

                    int count = stagedLineupsModel.LineupList.Count;
                    // When the count equals the list size, every lineup is checked directly, so no
                    // drawing is needed.
                    if (count == randomCount)
                    {
                        for (int i = 0; i < count; i++)
                            stagedLineupsModel.LineupList[i].isChecked = true;
                    }
                    else
                    {
                        // All lineups are unchecked first, so only the drawn indexes end up
                        // checked.
                        for (int i = 0; i < count; i++)
                            stagedLineupsModel.LineupList[i].isChecked = false;

                        // A new Random is seeded for each call, and the draw rejects repeats, so
                        // each chosen index is distinct.
                        Random rand = new Random();
                        List<int> indexList = new List<int>();
                        // Draws distinct indexes until randomCount are held, none for a count of
                        // 0. The loop ends only when randomCount is no more than count, which the
                        // count entry handler enforces by clamping; an equal count takes the
                        // branch above instead of drawing.
                        while (indexList.Count < randomCount)
                        {
                            int random = rand.Next(0, count);
                            if (!indexList.Contains(random))
                                indexList.Add(random);
                        }

                        indexList.ForEach(pos => { stagedLineupsModel.LineupList[pos].isChecked = true; });
                    }

                    stagedLineupsModel.FireLineupListUpdatedEvent();

                    // The indexes are distinct and the count is clamped, so exactly randomCount
                    // lineups are checked.
                    checkedLineupCount = randomCount;

                    UpdateStatusMsg();
                    EnableButtons();
                }
            }
        }

        private void SelectRandomCount_PropertyChanged(object sender, EventArgs e)
        {
            if (stagedLineupsModel == null)
                return;

            // Clamps the typed count to the number of lineups so the random draw can finish, e.g.
            // 25 typed with 18 lineups becomes 18. A cleared entry is left empty.
            if (!String.IsNullOrEmpty(stagedLineupsModel.SelectRandomCount) && Convert.ToInt32(stagedLineupsModel.SelectRandomCount) > stagedLineupsModel.LineupList.Count)
                stagedLineupsModel.SelectRandomCount = stagedLineupsModel.LineupList.Count.ToString();

            // This reruns the Random handler, which goes by the model's SelectRandom flag and not
            // by the argument passed here.
            SelectRandom_CheckedChanged(sender, new CheckedChangedEventArgs(true));
        }

        private void GenerateListView_ItemSelected(object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
        }

        private async void OnAccountMenuItem(object sender, EventArgs e)
        {
            await this.Navigation.PushAsync(new FeedCentral());
        }

        private async void OnSettingsMenuItem(object sender, EventArgs e)
        {
            await this.Navigation.PushAsync(new SettingsPage());
        }

        private async void OnHelpMenuItem(object sender, EventArgs e)
        {
            await this.Navigation.PushAsync(new HelpPage());
        }

        void RefreshCommand(object sender, EventArgs e)
        {
            // The slate's player list is reloaded by Utils.RefreshPlayerList, which calls
            // OnRefreshCommand when it finishes.
            Utils.RefreshPlayerList(fantasyOperator, sport, slate, positions, playerRecordDef, OnRefreshCommand);
        }

        void OnRefreshCommand()
        {
            // Player lists are fetched once per position and cached in this dictionary, so a
            // position shared by many lineups costs one lookup.
            Dictionary<string, List<Player>> playerLists = new Dictionary<string, List<Player>>();
            string[] positionsArr = positions.Split(';');
            stagedLineupsModel.LineupList.ForEach(lineup => 
            {
                for (int i = 0; i < lineup.players.Length; i++)
                {
                    if (!playerLists.ContainsKey(lineup.players[i].Position))
                        playerLists.Add(lineup.players[i].Position, Utils.GetApp().getSport(fantasyOperator, sport).getPlayerList(lineup.players[i].Position, false));

                    // Each player is looked up by ID in its position's fresh list and replaced in
                    // place. A player missing from the fresh list keeps the old record.
                    Player refreshedPlayer = playerLists[lineup.players[i].Position].Find(player => { return player.ID.Equals(lineup.players[i].ID); });
                    if (refreshedPlayer != null)
                        lineup.players[i] = refreshedPlayer;
                }
            });

            stagedLineupsModel.FireLineupListUpdatedEvent();

            // Clearing IsRefreshing stops the pull-to-refresh spinner once all lineups are
            // updated.
            refreshView.IsRefreshing = false;
        }
    }
}
