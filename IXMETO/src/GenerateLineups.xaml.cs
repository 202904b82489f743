/*
 * Runs lineup generation for one slate in the background, shows each valid lineup as it arrives,
 * and then lets the user choose which generated lineups to pass on to the exposure or staging
 * pages. The constructor reads the slate's game properties and builds the header buttons bound to
 * the shared view model. OnAppearing starts generation once on a worker thread with OnTaskUpdate
 * as its callback, and the callback hands each status to the main thread. OnLineupUpdate appends
 * plain rows to a fast list, and OnLineupFinish swaps in the sorted rich list and the selection
 * controls. The All, Top, Random and per-lineup handlers all rewrite the lineups' isChecked flags
 * and keep checkedLineupCount, the status message and the button states in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IXMETO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenerateLineups : ContentPage
    {
        /// <summary>
        /// Upper bound for the default Top count set when generation finishes: with 400 lineups the
        /// Top box shows "150", and with 90 it shows "90".
        /// </summary>
        private const int MAX_SAVED_LINEUPS = 150;
        AccountType accountType;
        Sport iSport;
        string fantasyOperator;
        string sport;
        string gameStyle;
        Slate slate;
        Dictionary<string, string> gameProperties;
        string title;
        int budget;
        string lineupFile;
        string positions;
        string playerRecordDef;
        string lineupPositionsTitle;
        string lineupPositions;
        int requiredPlayerCount;
        int somePlayerCount;
        /// <summary>
        /// Generation state as a string: "" before generation has started, "0" while it runs, and
        /// "1" once OnLineupFinish has run. OnAppearing and EnableButtons branch on it.
        /// </summary>
        string lineupProcessingComplete;
        int totalLineupCount;
        /// <summary>
        /// Number of lineups currently checked. While generation runs it mirrors the generator's
        /// found count, and afterwards the selection handlers keep it updated.
        /// </summary>
        int checkedLineupCount;
        bool debugModeEnabled;

        /// <summary>
        /// Taken from RootStack's binding context and handed to the list view, so the page and the
        /// list share one model and one LineupList.
        /// </summary>
        StatusUpdateViewModel statusUpdateModel;

        Label StopBtn;
        Label ExposureBtn;
        Label StageLineupsBtn;
        Label UpgradeBtn;

        /// <summary>
        /// The positions, player record definition, lineup positions and budget keys are read with
        /// the indexer, so each must exist in gameProperties, and the budget must be an integer
        /// string. The lineup positions title is optional.
        /// </summary>
        public GenerateLineups(string fantasyOperator, string league, Slate slate, Dictionary<string, string> gameProperties, int requiredPlayerCount, int somePlayerCount, bool isFeedAvailable)
        {
            InitializeComponent();

            // The as cast gives null if the binding context is of another type, which the
            // selection handlers check for before doing anything.
            statusUpdateModel = RootStack.BindingContext as StatusUpdateViewModel;
            App app = Utils.GetApp();

            accountType = app.getAccountType();
            iSport = app.getSport(fantasyOperator, league);
            this.fantasyOperator = fantasyOperator;
            this.sport = league;
            gameStyle = slate.GameStyle;
            this.slate = slate;
            this.gameProperties = gameProperties;
            title = slate.Title;
            // The lineup file name is the slate's local file name with the operator name replaced
            // by "IXMETO".
            lineupFile = slate.LocalFilename.Replace(fantasyOperator, "IXMETO");
            positions = gameProperties[Settings.positions_property];
            playerRecordDef = gameProperties[Settings.playerRecordDef_property];
            lineupPositions = gameProperties[Settings.lineupPositions_property];
            // Falls back to an empty string so that the positions label below can use the raw
            // lineup positions instead.
            lineupPositionsTitle = gameProperties.ContainsKey(Settings.lineupPositionsTitle_property) ? gameProperties[Settings.lineupPositionsTitle_property] : "";
            budget = Convert.ToInt32(gameProperties[Settings.budget_property]);
            this.requiredPlayerCount = requiredPlayerCount;
            this.somePlayerCount = somePlayerCount;
            lineupProcessingComplete = "";
            totalLineupCount = 0;
            checkedLineupCount = 0;
            this.debugModeEnabled = AppSettings.DebugModeEnabled;
            Utils.InitAd(accountType, Ad, Settings.GenerateLineupsAd);

            // Top Right Button
            UpgradeBtn = new TextButtonExt("Upgrade", "UpgradeButton", !Utils.IsPremiumAccountType(accountType), true, UpgradeBtn_Clicked)
                .ProvideValue(null);
            HeaderRow.Children.Add(UpgradeBtn);

            StopBtn = new TextButtonExt("STOP", "HeaderButton", false, true, StopBtn_Clicked)
                .ProvideValue(null);
            ExposureBtn = new TextButtonExt("EXPOSURE", "HeaderButton", false, true, ExposureBtn_Clicked)
                .ProvideValue(null);
            StageLineupsBtn = new TextButtonExt("STAGE", "HeaderButton", false, true, StageBtn_Clicked)
                .ProvideValue(null);

            // Top Right Buttons
            StopBtn.SetBinding(Label.IsVisibleProperty, "StopBtnVisible");
            ExposureBtn.SetBinding(Label.IsEnabledProperty, "ExposureBtnEnabled");
            ExposureBtn.SetBinding(Label.IsVisibleProperty, "ExposureBtnVisible");
            StageLineupsBtn.SetBinding(Label.IsEnabledProperty, "StageLineupsBtnEnabled");
            StageLineupsBtn.SetBinding(Label.IsVisibleProperty, "StageLineupsBtnVisible");
            ActionButtonGroup.Children.Add(StopBtn);
            ActionButtonGroup.Children.Add(ExposureBtn);
            ActionButtonGroup.Children.Add(StageLineupsBtn);

            // On iOS the All, Top and Random labels are moved 15 units to the left.
            if (Device.RuntimePlatform.Equals(Device.iOS))
            {
                AllLabel.Margin = new Thickness(-15, 0, 0, 0);
                TopLabel.Margin = new Thickness(-15, 0, 0, 0);
                RandomLabel.Margin = new Thickness(-15, 0, 0, 0);
            }

            Header.Text = title;
            // Positions are stored separated by semicolons and shown separated by commas, so
            // "QB;RB;WR" is displayed as "QB, RB, WR". The title is used when it is present.
            LineupPositions.Text = String.IsNullOrEmpty(lineupPositionsTitle) ? lineupPositions.Replace(";", ", ") : lineupPositionsTitle.Replace(";", ", ");
            Budget.Text = Utils.formatSalary(budget);
            // At this point lineupProcessingComplete is "" and no lineup is checked, so Stop is
            // hidden and Exposure and Stage are visible but disabled and grey.
            EnableButtons();

            statusUpdateModel.HasActiveSubscription = app.HasActiveSubscription(league);
            statusUpdateModel.IsFeedAvailable = isFeedAvailable;

            // Assign
            GenerateLineupsListView.model = statusUpdateModel;

            // Register event to get checked lineup
            GenerateLineupsListView.CheckedChanged += OnCheckedChanged;

            LayoutChanged += OnLayoutChanged;
            Disappearing += OnDisappearing;
            // Generation itself is started from OnAppearing, not from the constructor.
            Appearing += OnAppearing;
            refreshView.RefreshColor = Color.Red;
            refreshView.Refreshing += RefreshCommand;
        }

        /// <summary>
        /// Looks up the lineup by ID and ignores unknown IDs and events that repeat the current
        /// state. Because of this, checkedLineupCount changes only when a flag actually flips and
        /// stays equal to the number of checked lineups.
        /// </summary>
        private void OnCheckedChanged(string lineupId, bool state)
        {
            Lineup lineup = statusUpdateModel.LineupList.Find(delegate (Lineup lineupObj)
            {
                return lineupObj.ID.Equals(lineupId);
            });

            if (lineup != null)
            {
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
                {
                    return;
                }

                // disable all and top
                SelectAll.CheckedChanged -= SelectAll_CheckedChanged;
                SelectTop.CheckedChanged -= SelectTop_CheckedChanged;
                SelectRandom.CheckedChanged -= SelectRandom_CheckedChanged;

                // All stays on only when every lineup is checked. For example, with 10 lineups and
                // 9 checked, checking the tenth turns All on. Top and Random are cleared because a
                // manual selection no longer matches them.
                statusUpdateModel.SelectAll = checkedLineupCount == statusUpdateModel.LineupList.Count;
                statusUpdateModel.SelectTop = false;
                statusUpdateModel.SelectRandom = false;

                SelectAll.CheckedChanged += SelectAll_CheckedChanged;
                SelectTop.CheckedChanged += SelectTop_CheckedChanged;
                SelectRandom.CheckedChanged += SelectRandom_CheckedChanged;

                UpdateStatusMsg();
                EnableButtons();
            }
        }

        /// <summary>
        /// While generation runs ("0"), only Stop is shown. In every other state Exposure and Stage
        /// are shown, and they are enabled and drawn blue only when at least one lineup is checked,
        /// otherwise disabled and grey.
        /// </summary>
        public void EnableButtons()
        {
            if (!lineupProcessingComplete.Equals("0"))
            {
                statusUpdateModel.StopBtnVisible = false;
                statusUpdateModel.ExposureBtnVisible = true;
                statusUpdateModel.StageLineupsBtnVisible = true;

                if (checkedLineupCount == 0)
                {
                    statusUpdateModel.ExposureBtnEnabled = false;
                    statusUpdateModel.StageLineupsBtnEnabled = false;

                    ExposureBtn.TextColor = Color.FromRgb(195, 195, 195);
                    StageLineupsBtn.TextColor = Color.FromRgb(195, 195, 195);
                }
                else
                {
                    statusUpdateModel.ExposureBtnEnabled = true;
                    statusUpdateModel.StageLineupsBtnEnabled = true;

                    ExposureBtn.TextColor = Color.FromRgb(0, 0, 255);
                    StageLineupsBtn.TextColor = Color.FromRgb(0, 0, 255);
                }
            }
            else
            {
                statusUpdateModel.StopBtnVisible = true;
                statusUpdateModel.ExposureBtnVisible = false;
                statusUpdateModel.StageLineupsBtnVisible = false;
            }
        }

        /// <summary>
        /// The first two values are the total from the sport's lineup list and the checked count.
        /// Debug mode adds the generator's failure counters.
        /// </summary>
        private void UpdateStatusMsg()
        {
            if (debugModeEnabled)
            {
                statusUpdateModel.StatusMsg = string.Format(Settings.GeneratedLineupHeaderDebug, iSport.getLineupList().Count, checkedLineupCount,
                    iSport.lineupCounts.DuplicatePlayer, iSport.lineupCounts.OverBudget, iSport.lineupCounts.UnderBudget, iSport.lineupCounts.OperatorFailed, iSport.lineupCounts.UniquenessFailed, iSport.lineupCounts.RequiredPlayerFailed, iSport.lineupCounts.StackFailed);
            }
            else
            {
                statusUpdateModel.StatusMsg = string.Format(Settings.GeneratedLineupHeader, iSport.getLineupList().Count, checkedLineupCount);
            }
        }

        /// <summary>
        /// Callback given to the sort header; it only tells the list view, through the model, to
        /// redraw the lineup list.
        /// </summary>
        public void SortChanged(LineupSortKey sortKey)
        {
            statusUpdateModel.FireLineupListUpdatedEvent();
        }

        public void OnLayoutChanged(object sender, EventArgs args)
        {
        }

        public void OnDisappearing(object sender, EventArgs args)
        {
        }

        /// <summary>
        /// Runs on every appearance, including the return from the Exposure, staging and menu
        /// pages. It rebinds the breadcrumbs, rechecks the premium state, and redraws the list only
        /// when the subscription status has changed since the last check.
        /// </summary>
        public void OnAppearing(object sender, EventArgs args)
        {
            BreadCrumbsExt.SetNavigator(this.Navigation);
            BreadCrumbsExt.SetFantasyOperator(BreadCrumbs.Children[0] as StackLayout, this.fantasyOperator);
            BreadCrumbsExt.SetSport(BreadCrumbs.Children[0] as StackLayout, this.sport);

            accountType = Utils.CheckPremiumView(UpgradeBtn, Ad);

            bool hasActiveSubscription = statusUpdateModel.HasActiveSubscription;
            statusUpdateModel.HasActiveSubscription = Utils.GetApp().HasActiveSubscription(this.sport);

            if(hasActiveSubscription != statusUpdateModel.HasActiveSubscription)
            {
                GenerateLineupsListView.Refresh();
            }

            // Moving the state from "" to "0" means generation starts only on the first
            // appearance. Later appearances skip this block.
            if (String.IsNullOrEmpty(lineupProcessingComplete))
            {
                lineupProcessingComplete = "0";

                // Generation runs off the UI thread, and its progress reaches this page through
                // OnTaskUpdate.
                Task.Run(() => {
                    iSport.GenerateLineups(fantasyOperator, sport, gameStyle, budget, lineupPositions, requiredPlayerCount, somePlayerCount, OnTaskUpdate);
                });

                // With the state now "0", this shows Stop and hides Exposure and Stage.
                EnableButtons();
            }
        }

        /// <summary>
        /// Called from the generation task. Each status is posted to the main thread because the
        /// handlers change views and page fields. START resets the sport's failure counters, and
        /// any status other than START, UPDATE and FINISH is ignored.
        /// </summary>
        public void OnTaskUpdate(TaskStatus taskStatus, AnalyzeLineupResult analyzeLineupResult, int numLineupsAnalyzed, int numLineupsFound)
        {
            switch (taskStatus)
            {
                case TaskStatus.START:
                    Device.BeginInvokeOnMainThread(() => {
                        iSport.lineupCounts.Init();

                        statusUpdateModel.StatusMsg = "Calculating...";
                    });

                    break;

                case TaskStatus.UPDATE:
                    Device.BeginInvokeOnMainThread(() => {
                        OnLineupUpdate(analyzeLineupResult, numLineupsAnalyzed, numLineupsFound);
                    });

                    break;

                case TaskStatus.FINISH:
                    Device.BeginInvokeOnMainThread(() => {
                        OnLineupFinish(analyzeLineupResult, numLineupsAnalyzed, numLineupsFound);
                    });

                    break;
            }
        }

        /// <summary>
        /// Adds one row per valid lineup to the fast list and refreshes the progress message.
        /// </summary>
        public void OnLineupUpdate(AnalyzeLineupResult analyzeLineupResult, int numLineupsAnalyzed, int numLineupsFound)
        {
            // The 500 limit is checked against the count from the previous update. The first
            // update after reaching it cancels generation and shows the message, and the
            // isCanceled check keeps later updates from repeating it.
            if (checkedLineupCount >= 500)
            {
                if (!iSport.isCanceled())
                {
                    iSport.CancelTasks();

                    DependencyService.Get<INativeEnv>().ShowMessage("IXMETO", "A maximum of <b>500</b> lineups can be generated at a time.", null, null);
                }

                return;
            }

            // Taken from the generator, not counted here, so it is the number of valid lineups
            // found so far.
            checkedLineupCount = numLineupsFound;

            if (analyzeLineupResult.lineupStatus == AnalyzeLineupCode.Valid)
            {
                analyzeLineupResult.lineup.isChecked = true;
                // A one-pixel grey separator goes before every row except the first.
                if (checkedLineupCount > 1)
                {
                    FastLineupListStack.Children.Add(new BoxView
                    {
                        Color = Color.LightGray,
                        WidthRequest = 1000,
                        HeightRequest = 1
                    });
                }

                // On iOS the HTML markup in the short string is stripped and the row is shown as
                // plain text. Other platforms render it as HTML.
                if (Device.RuntimePlatform.Equals(Device.iOS))
                {
                    FastLineupListStack.Children.Add(new Label
                    {
                        Text = analyzeLineupResult.lineup.toShortString().Replace("&nbsp;", "").Replace("<b>", "").Replace("</b>", "").Replace("-<font color=\"red\">", "").Replace("</font>", ""),
                        Style = (Style)Application.Current.Resources["RegularText"]
                    });
                }
                else
                {
                    FastLineupListStack.Children.Add(new Label
                    {
                        Text = analyzeLineupResult.lineup.toShortString(),
                        TextType = TextType.Html,
                        Style = (Style)Application.Current.Resources["RegularText"]
                    });
                }
            }

            if (debugModeEnabled)
            {
                // Lineups analyzed are shown in whole thousands through integer division, so
                // 12,345 analyzed is shown as 12.
                statusUpdateModel.StatusMsg = string.Format(Settings.GenerationProcessingMsgDebug, (numLineupsAnalyzed / 1000), checkedLineupCount,
                    iSport.lineupCounts.DuplicatePlayer, iSport.lineupCounts.OverBudget, iSport.lineupCounts.UnderBudget, iSport.lineupCounts.OperatorFailed, iSport.lineupCounts.UniquenessFailed, iSport.lineupCounts.RequiredPlayerFailed, iSport.lineupCounts.StackFailed);
            }
            else
            {
                statusUpdateModel.StatusMsg = string.Format(Settings.GenerationProcessingMsg, (numLineupsAnalyzed / 1000), checkedLineupCount);
            }
        }

        /// <summary>
        /// Marks generation finished and treats every found lineup as checked, which matches All
        /// being turned on below. It then replaces the fast text rows with the sorted rich list.
        /// </summary>
        public void OnLineupFinish(AnalyzeLineupResult analyzeLineupResult, int numLineupsAnalyzed, int numLineupsFound)
        {
            lineupProcessingComplete = "1";
            checkedLineupCount = totalLineupCount = numLineupsFound;

            EnableButtons();

            if (debugModeEnabled)
            {
                // In debug mode both the total and the checked figures come from the sport's Valid
                // counter rather than from the page's counts.
                statusUpdateModel.StatusMsg = string.Format(Settings.GeneratedLineupHeaderDebug, iSport.lineupCounts.Valid, iSport.lineupCounts.Valid,
                    iSport.lineupCounts.DuplicatePlayer, iSport.lineupCounts.OverBudget, iSport.lineupCounts.UnderBudget, iSport.lineupCounts.OperatorFailed, iSport.lineupCounts.UniquenessFailed, iSport.lineupCounts.RequiredPlayerFailed, iSport.lineupCounts.StackFailed);
            }
            else
            {
                UpdateStatusMsg();
            }

            List<Lineup> lineupList = iSport.getLineupList();
            int lineupCount = lineupList.Count;

            // Sort lineup list
            lineupList.Sort(LineupSortKey.Salary);

            // Assign to listview
            statusUpdateModel.LineupList = new List<Lineup>(lineupList);

            // Clear other lineup display lists
            FastLineupListStack.Children.Clear();

            // Show rich lineup display list
            RichLineupList.IsVisible = true;
            FastLineupList.IsVisible = false;

            // When nothing was found, the help message is shown only if generation was not
            // stopped, and the selection row and sort header are not shown.
            if (numLineupsFound == 0)
            {
                if (!iSport.isCanceled())
                {
                    DependencyService.Get<INativeEnv>().ShowMessage("IXMETO", "<b>0</b> lineups found.<br/><br/>Select multiple players from each position for the best results.<br/><br/>Configure <b>Settings</b> to further control lineup generation and turn on <b>Debug Mode</b> to display lineup failure counts.", null, null);
                }
            }
            else
            {
                // All
                statusUpdateModel.SelectAll = true;

                // Top
                statusUpdateModel.SelectTopCountEnabled = false;
                statusUpdateModel.SelectTopCount = (lineupCount > MAX_SAVED_LINEUPS ? MAX_SAVED_LINEUPS : lineupCount).ToString();

                // Random
                statusUpdateModel.SelectRandomCountEnabled = false;
                // Random selection starts with a default of 10 lineups. Its entry stays disabled
                // until Random is chosen.
                statusUpdateModel.SelectRandomCount = "10";

                SelectLineupRow.IsVisible = true;

                SortHeader.Children.Add(new LineupSortHeaderExt(statusUpdateModel.LineupList, statusUpdateModel.HasActiveSubscription, SortChanged)
                    .ProvideValue(null));
                SortHeader.IsVisible = true;
            }
        }

        /// <summary>
        /// Returns the checked lineups in the order of the model's list, which is the order
        /// OnExposureUpdated relies on.
        /// </summary>
        private List<Lineup> GetCheckedLineups()
        {
            List<Lineup> checkedLineups = new List<Lineup>();
            statusUpdateModel.LineupList.ForEach(delegate (Lineup lineup)
            {
                if (lineup.isChecked)
                {
                    checkedLineups.Add(lineup);
                }
            });

            return checkedLineups;
        }

        /// <summary>
        /// Returns the indexes of the checked lineups in ascending order. StageBtn_Clicked uses
        /// them both for the Basic-account limit and to pick the lineups to stage.
        /// </summary>
        private List<int> GetCheckedLineupPositions()
        {
            int lineupCount = statusUpdateModel.LineupList.Count;
            List<int> checkedPositions = new List<int>();

            for (int i = 0; i < lineupCount; i++)
            {
                if (statusUpdateModel.LineupList[i].isChecked)
                {
                    checkedPositions.Add(i);
                }
            }

            return checkedPositions;
        }

        async void ExposureBtn_Clicked(object sender, EventArgs e)
        {
            // OnExposureUpdated is passed as the callback, so the Exposure page can report back
            // one state for each lineup it was given.
            await Navigation.PushAsync(new Exposure(fantasyOperator, sport, slate, gameProperties, GetCheckedLineups(), OnExposureUpdated));
        }

        async void UpgradeBtn_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new FeedCentral());
        }

        /// <summary>
        /// lineupStates is matched by index against the lineups that are checked when this runs, so
        /// it needs at least that many entries. For example, three checked lineups and states
        /// [true, false, true] leave two checked. Lineups that were unchecked beforehand stay
        /// unchecked.
        /// </summary>
        private void OnExposureUpdated(List<bool> lineupStates)
        {
            SelectAll.CheckedChanged -= SelectAll_CheckedChanged;
            SelectTop.CheckedChanged -= SelectTop_CheckedChanged;
            SelectRandom.CheckedChanged -= SelectRandom_CheckedChanged;

            statusUpdateModel.SelectAll = false;
            statusUpdateModel.SelectTop = false;
            statusUpdateModel.SelectRandom = false;

            SelectAll.CheckedChanged += SelectAll_CheckedChanged;
            SelectTop.CheckedChanged += SelectTop_CheckedChanged;
            SelectRandom.CheckedChanged += SelectRandom_CheckedChanged;

            List<Lineup> lineupList = GetCheckedLineups();

            int count = 0;
            for (int i = 0; i < lineupList.Count; i++)
            {
                // The assignment inside the condition both stores the new state and counts it when
                // it is true.
                if ((lineupList[i].isChecked = lineupStates[i]))
                {
                    count++;
                }
            }

            statusUpdateModel.FireLineupListUpdatedEvent();

            checkedLineupCount = count;
            UpdateStatusMsg();
            EnableButtons();
        }

        /// <summary>
        /// Basic accounts may stage only when fewer than six lineups are checked and all of them
        /// are among the first five rows. For example, positions {0, 2, 4} are staged, while {1, 7}
        /// or any six positions are refused.
        /// </summary>
        async void StageBtn_Clicked(object sender, EventArgs e)
        {
            List<int> checkedPositions = GetCheckedLineupPositions();
            bool limited = false;
            if (!Utils.IsPremiumAccountType(accountType))
            {
                statusUpdateModel.StageLineupsBtnVisible = true;

                bool first5 = true;
                if (checkedPositions.Count < 6)
                {
                    for (int i = 0; i < checkedPositions.Count; i++)
                    {
                        if (checkedPositions[i] > 4)
                        {
                            first5 = false;
                            break;
                        }
                    }
                }
                else
                {
                    first5 = false;
                }

                // When the limit applies, Top is set to the first five rows and the message is
                // shown instead of staging, so the user has to press Stage again.
                if (!first5)
                {
                    // Writing "0" before "5" makes the value change even when it already held "5".
                    statusUpdateModel.SelectTopCount = "0";
                    statusUpdateModel.SelectTopCount = "5";
                    statusUpdateModel.SelectTop = true;
                    checkedPositions = new List<int>(5);
                    for (int i = 0; i < 5; i++)
                    {
                        checkedPositions.Add(i);
                    }

                    UpdateStatusMsg();

                    limited = true;
                }
            }

            if (limited)
            {
                DependencyService.Get<INativeEnv>().ShowMessage("IXMETO", "You are allowed to stage only the first <b>5</b> lineups each run with a Basic account. Upgrade to a Premium account to stage and save unlimited lineups for a one-time payment of <b>$1.99</b>.", null, null);
            }
            else
            {
                // The staged lineups keep the order of the model's list.
                List<Lineup> stagedLineups = new List<Lineup>();
                checkedPositions.ForEach(delegate (int pos)
                {
                    stagedLineups.Add(statusUpdateModel.LineupList[pos]);
                });

                await Navigation.PushAsync(new StagedLineups(fantasyOperator, sport, slate, gameProperties, requiredPlayerCount, somePlayerCount, statusUpdateModel.IsFeedAvailable, stagedLineups));
            }
        }

        private void StopBtn_Clicked(object sender, EventArgs e)
        {
            iSport.CancelTasks();
        }

        /// <summary>
        /// Turning All off clears every lineup. Turning it on clears Top and Random, disables their
        /// count entries and checks every lineup.
        /// </summary>
        void SelectAll_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if(statusUpdateModel == null)
            {
                return;
            }

            if (!statusUpdateModel.SelectAll)
            {
                statusUpdateModel.LineupList.ForEach(delegate (Lineup lineup)
                {
                    lineup.isChecked = false;
                });
                statusUpdateModel.FireLineupListUpdatedEvent();

                checkedLineupCount = 0;
                UpdateStatusMsg();
                EnableButtons();

                return;
            }

            statusUpdateModel.SelectTop = false;
            statusUpdateModel.SelectTopCountEnabled = false;
            statusUpdateModel.SelectRandom = false;
            statusUpdateModel.SelectRandomCountEnabled = false;

            if (statusUpdateModel.LineupList != null)
            {
                statusUpdateModel.LineupList.ForEach(delegate (Lineup lineup)
                {
                    lineup.isChecked = true;
                });
                statusUpdateModel.FireLineupListUpdatedEvent();

                checkedLineupCount = statusUpdateModel.LineupList.Count;
                UpdateStatusMsg();
                EnableButtons();
            }
        }

        /// <summary>
        /// Turning Top off clears every lineup. Turning it on checks the first count rows and
        /// clears the rest. The count must be an integer no larger than the list length, which
        /// SelectTopCount_PropertyChanged ensures for typed values.
        /// </summary>
        void SelectTop_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (statusUpdateModel == null)
            {
                return;
            }

            if (!statusUpdateModel.SelectTop)
            {
                statusUpdateModel.LineupList.ForEach(delegate (Lineup lineup)
                {
                    lineup.isChecked = false;
                });
                statusUpdateModel.FireLineupListUpdatedEvent();

                checkedLineupCount = 0;
                UpdateStatusMsg();
                EnableButtons();

                return;
            }

            statusUpdateModel.SelectAll = false;
            statusUpdateModel.SelectTopCountEnabled = true;
            statusUpdateModel.SelectRandom = false;
            statusUpdateModel.SelectRandomCountEnabled = false;

            if (!String.IsNullOrEmpty(statusUpdateModel.SelectTopCount))
            {
                int count = Convert.ToInt32(statusUpdateModel.SelectTopCount);

                if (statusUpdateModel.LineupList != null)
                {
                    for (int i = 0; i < count; i++)
                    {
                        statusUpdateModel.LineupList[i].isChecked = true;
                    }

                    int lineupCount = statusUpdateModel.LineupList.Count;
                    for (int i = count; i < lineupCount; i++)
                    {
                        statusUpdateModel.LineupList[i].isChecked = false;
                    }

                    statusUpdateModel.FireLineupListUpdatedEvent();

                    checkedLineupCount = count;
                    UpdateStatusMsg();
                    EnableButtons();
                }
            }
        }

        void SelectTopCount_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (statusUpdateModel == null)
            {
                return;
            }

            // An entry larger than the number of lineups is clamped before the selection is
            // rebuilt, so 200 typed with 90 lineups becomes 90. A cleared entry is left empty.
            if (!String.IsNullOrEmpty(statusUpdateModel.SelectTopCount) && Convert.ToInt32(statusUpdateModel.SelectTopCount) > statusUpdateModel.LineupList.Count)
            {
                statusUpdateModel.SelectTopCount = statusUpdateModel.LineupList.Count.ToString();
            }

            // The handler reads the model's SelectTop flag rather than this argument, so when Top
            // is off this call clears every lineup.
            SelectTop_CheckedChanged(sender, new CheckedChangedEventArgs(true));
        }

        /// <summary>
        /// Turning Random off clears every lineup. Turning it on checks count distinct lineups
        /// chosen at random, or every lineup when count is at least the list length.
        /// </summary>
        void SelectRandom_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (statusUpdateModel == null)
            {
                return;
            }

            if (!statusUpdateModel.SelectRandom)
            {
                statusUpdateModel.LineupList.ForEach(delegate (Lineup lineup)
                {
                    lineup.isChecked = false;
                });
                statusUpdateModel.FireLineupListUpdatedEvent();

                checkedLineupCount = 0;
                UpdateStatusMsg();
                EnableButtons();

                return;
            }

            statusUpdateModel.SelectAll = false;
            statusUpdateModel.SelectTop = false;
            statusUpdateModel.SelectTopCountEnabled = false;
            statusUpdateModel.SelectRandomCountEnabled = true;

            if (!String.IsNullOrEmpty(statusUpdateModel.SelectRandomCount))
            {
                int count = Convert.ToInt32(statusUpdateModel.SelectRandomCount);

                if (statusUpdateModel.LineupList != null)
                {
                    int lineupCount = statusUpdateModel.LineupList.Count;

                    // When the requested number covers the whole list, every lineup is checked
                    // without drawing, and the count is that of the list.
                    if (lineupCount <= count)
                    {
                        count = lineupCount;
                        for (int i = 0; i < lineupCount; i++)
                        {
                            statusUpdateModel.LineupList[i].isChecked = true;
                        }
                    }
                    else
                    {
                        // Uncheck all
                        for (int i = 0; i < lineupCount; i++)
                        {
                            statusUpdateModel.LineupList[i].isChecked = false;
                        }

                        // Draws indexes and discards repeats until count distinct ones are
                        // collected. For example, with 100 lineups and a count of 10, drawing
                        // continues until there are 10 different indexes.
                        Random rnd = new Random();
                        List<int> addedPositions = new List<int>();
                        while (addedPositions.Count < count)
                        {
                            int num = rnd.Next(0, lineupCount);
                            if (!addedPositions.Contains(num))
                            {
                                addedPositions.Add(num);
                            }
                        }

                        // Check random lineups
                        addedPositions.ForEach(delegate (int pos)
                        {
                            statusUpdateModel.LineupList[pos].isChecked = true;
                        });
                    }

                    statusUpdateModel.FireLineupListUpdatedEvent();

                    checkedLineupCount = count;
                    UpdateStatusMsg();
                    EnableButtons();
                }
            }
        }

        void SelectRandomCount_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (statusUpdateModel == null)
            {
                return;
            }

            // A typed count larger than the list is clamped to the list length, the same way as
            // the Top count, before the random selection is redrawn.
            if (!String.IsNullOrEmpty(statusUpdateModel.SelectRandomCount) && Convert.ToInt32(statusUpdateModel.SelectRandomCount) > statusUpdateModel.LineupList.Count)
            {
                statusUpdateModel.SelectRandomCount = statusUpdateModel.LineupList.Count.ToString();
            }

            SelectRandom_CheckedChanged(sender, new CheckedChangedEventArgs(true));
        }

        /// <summary>
        /// Account, Settings and Help menu items each push a new page on top of this one.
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

        /// <summary>
        /// Pull-to-refresh reloads the slate's player list and then calls OnRefreshCommand.
        /// </summary>
        void RefreshCommand(object sender, EventArgs e)
        {
            Utils.RefreshPlayerList(fantasyOperator, sport, slate, positions, playerRecordDef, OnRefreshCommand);
        }

        /// <summary>
        /// Replaces each player in every lineup with the reloaded Player that has the same ID in
        /// that position's list. Players not found are kept as they were, and the spinner is
        /// stopped at the end.
        /// </summary>
        private void OnRefreshCommand()
        {
            Dictionary<string, List<Player>> playerLists = new Dictionary<string, List<Player>>();

            statusUpdateModel.LineupList.ForEach(
                delegate (Lineup lineup)
                {
                    for (int i = 0; i < lineup.players.Length; i++)
                    {
                        // Each position's player list is fetched once and cached in playerLists,
                        // so lineups that share positions reuse it.
                        if (!playerLists.ContainsKey(lineup.players[i].Position))
                        {
                            playerLists.Add(lineup.players[i].Position, Utils.GetApp().getSport(fantasyOperator, sport).getPlayerList(lineup.players[i].Position, false));
                        }

                        // Find corresponding player in playerLists
                        Player foundPlayer = playerLists[lineup.players[i].Position].Find(
                            delegate (Player player)
                            {
                                return player.ID.Equals(lineup.players[i].ID);
                            });

                        if (foundPlayer != null)
                        {
                            lineup.players[i] = foundPlayer;
                        }
                    }
                }
            );

            statusUpdateModel.FireLineupListUpdatedEvent();

            refreshView.IsRefreshing = false;
        }

    }
}
