/*
 * Holds the state shared by a sport's lineup generator: per-position lists of all and selected
 * players, block storage for found lineups, optimisation limits and the cancel flag. A run goes
 * through GenerateLineups. It reports START, resets storage, derives limits from AppSettings,
 * calls the subclass's LeagueLineupGenerator, and reports FINISH with the lineup total. Subclasses
 * call ThrottleTaskStatus for each candidate. LoadPlayers and the list getters rely on the
 * subclass's getPlayerList to map labels to lists.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace IXMETO
{
    public abstract class Sport
    {
        private List<Slate> games;
        /// <summary>
        /// Each slot has a full list (allP) and a selected list (selP), created once in the
        /// constructor, so the references the getters hand out point at the lists the generators
        /// read.
        /// </summary>
        protected List<Player> allP1s;
        protected List<Player> allP2s;
        protected List<Player> allP3s;
        protected List<Player> allP4s;
        protected List<Player> allP5s;
        protected List<Player> allP6s;
        protected List<Player> allP7s;
        protected List<Player> allP8s;
        protected List<Player> allP9s;
        protected List<Player> allFLEXs;
        protected List<Player> selP1s;
        protected List<Player> selP2s;
        protected List<Player> selP3s;
        protected List<Player> selP4s;
        protected List<Player> selP5s;
        protected List<Player> selP6s;
        protected List<Player> selP7s;
        protected List<Player> selP8s;
        protected List<Player> selP9s;
        protected List<Player> selFLEXs;
        /// <summary>
        /// Found lineups are kept in fixed-size arrays; GenerateLineups and ClearLineups reset this
        /// to a single 500-slot block.
        /// </summary>
        protected List<Lineup[]> lineupBlocks = new List<Lineup[]>();
        /// <summary>
        /// The count sits in a one-element array so that Utils helpers given the array can update
        /// the value this class reads, which a plain int passed by value would not allow.
        /// </summary>
        protected int[] currentLineupBlockCount = new int[1];
        /// <summary>
        /// Read in every generator loop condition and set by CancelTasks. It is cleared at the
        /// start of LoadPlayers and GenerateLineups, so a cancel issued before a run begins has no
        /// effect on that run.
        /// </summary>
        protected bool cancelOptimization;
        protected string ignoreLineupPositions;
        protected int minBudget;

        protected bool hasActiveSubscription;
        public bool isFeedAvailable;

        protected int maxUniqueLineupPoints;
        protected double minimumLineupTotalSalary;
        public bool stackEnabled;
        protected int maxPlayerCount;
        private bool debugMode;
        public LineupCounts lineupCounts = new LineupCounts();

        private string _fantasyOperator;
        private string _leagueName;
        public string fantasyOperator { get { return _fantasyOperator; } }
        public string leagueName { get { return _leagueName; } }
        public int MaxUniqueLineupPoints { get { return maxUniqueLineupPoints; } }

        public Sport(string fantasyOperator, string leagueName)
        {
            this._fantasyOperator = fantasyOperator;
            this._leagueName = leagueName;
            this.isFeedAvailable = SelectLeague.FindLeague(leagueName).IsFeedAvailable;

            this.games = new List<Slate>();
            this.allP1s = new List<Player>();
            this.allP2s = new List<Player>();
            this.allP3s = new List<Player>();
            this.allP4s = new List<Player>();
            this.allP5s = new List<Player>();
            this.allP6s = new List<Player>();
            this.allP7s = new List<Player>();
            this.allP8s = new List<Player>();
            this.allP9s = new List<Player>();
            this.allFLEXs = new List<Player>();
            this.selP1s = new List<Player>();
            this.selP2s = new List<Player>();
            this.selP3s = new List<Player>();
            this.selP4s = new List<Player>();
            this.selP5s = new List<Player>();
            this.selP6s = new List<Player>();
            this.selP7s = new List<Player>();
            this.selP8s = new List<Player>();
            this.selP9s = new List<Player>();
            this.selFLEXs = new List<Player>();
            this.lineupBlocks = new List<Lineup[]>();
            this.currentLineupBlockCount = new int[1];

            this.hasActiveSubscription = Utils.GetApp().HasActiveSubscription(leagueName);

            this.cancelOptimization = false;
            this.stackEnabled = false;
            this.ignoreLineupPositions = "";
            // Starts on, but GenerateLineups replaces it with AppSettings.DebugModeEnabled before
            // any candidate is built.
            this.debugMode = true;
        }

        /// <summary>
        /// Splits positions on ';' and gathers the full list for each label through getPlayerList,
        /// so Utils.LoadPlayers gets the same list objects the generators later read. A label
        /// repeated in positions yields the same list twice. OnPlayerListLoaded runs after loading
        /// returns.
        /// </summary>
        public void LoadPlayers(string fantasyOperator, string filename, string positions, string playerRecordDef, Action OnPlayerListLoaded)
        {
            this.cancelOptimization = false;

            string[] positionNames = positions.Split(';');
            List<Player>[] listArray = new List<Player>[positionNames.Length];
            for (int i = 0; i < positionNames.Length; i++)
            {
                listArray[i] = getAllPlayerList(positionNames[i]);
            }
            Utils.LoadPlayers(fantasyOperator, this.leagueName, filename, positions, playerRecordDef, listArray, this.hasActiveSubscription, this.isFeedAvailable);

            OnPlayerListLoaded.Invoke();
        }

        /// <summary>
        /// Counts the status in lineupCounts when debug mode is on, then reports every valid
        /// candidate and otherwise about one in a thousand. Because || short-circuits, the local
        /// count is incremented only for non-valid results. A valid result reports the count as
        /// passed, while a failing one passed as 999 becomes 1000, meets the modulo and is reported
        /// as 1000.
        /// </summary>
        protected void ThrottleTaskStatus(AnalyzeLineupResult analyzeLineupResult, int numLineupsAnalyzed, int numLineupsFound, Action<TaskStatus, AnalyzeLineupResult, int, int> OnTaskStatus)
        {
            if (this.debugMode)
                TrackLineupStatus(analyzeLineupResult.lineupStatus);
            if (analyzeLineupResult.lineupStatus == AnalyzeLineupCode.Valid || (++numLineupsAnalyzed) % 1000 == 0)
            {
                OnTaskStatus.Invoke(TaskStatus.UPDATE, analyzeLineupResult, numLineupsAnalyzed, numLineupsFound);
            }
        }

        public abstract void LeagueLineupGenerator(string fantasyOperator, string league, string gameStyle, int budget, string lineupPositions, int requiredPlayerCount, int somePlayerCount, Action<TaskStatus, AnalyzeLineupResult, int, int> OnTaskStatus);

        public List<Slate> getGames()
        {
            return this.games;
        }

        public List<Player> getAllPlayerList(string position)
        {
            return getPlayerList(position, false);
        }

        public List<Player> getSelectedPlayerList(string position)
        {
            return getPlayerList(position, true);
        }

        public abstract List<Player> getPlayerList(string thePosition, bool selected);

        public List<Lineup> getLineupList()
        {
            return Utils.getLineupList(this.lineupBlocks, this.currentLineupBlockCount);
        }

        public List<string> getLineupDisplayList()
        {
            return Utils.getLineupDisplayList(this.lineupBlocks, this.currentLineupBlockCount);
        }

        public int getLineupSize()
        {
            return Utils.calcTotalLineupBlockSize(this.lineupBlocks, this.currentLineupBlockCount);
        }

        public void LoadLineup(Lineup lineup)
        {
            Utils.LoadLineup(this.lineupBlocks, this.currentLineupBlockCount, lineup);
        }

        /// <summary>
        /// Drops all stored lineups and starts over with one empty 500-slot block and a count of
        /// zero.
        /// </summary>
        public void ClearLineups()
        {
            this.lineupBlocks.Clear();
            this.lineupBlocks.Add(new Lineup[500]);
            this.currentLineupBlockCount[0] = 0;
        }

        public void CancelTasks()
        {
            this.cancelOptimization = true;
        }

        public bool isCanceled()
        {
            return this.cancelOptimization;
        }

        /// <summary>
        /// Runs one optimisation within this call. START is reported before any state changes,
        /// earlier lineups are discarded, limits are read from AppSettings at this moment, and
        /// FINISH carries the final lineup total in its last argument.
        /// </summary>
        public void GenerateLineups(string fantasyOperator, string league, string gameStyle, int budget, string lineupPositions, int requiredPlayerCount, int somePlayerCount, Action<TaskStatus, AnalyzeLineupResult, int, int> OnTaskStatus)
        {
            OnTaskStatus.Invoke(TaskStatus.START, null, 0, 0);
            this.cancelOptimization = false;
            this.lineupBlocks.Clear();
            this.lineupBlocks.Add(new Lineup[500]);
            this.currentLineupBlockCount[0] = 0;

            double lineupUniqueness = AppSettings.LineupUniqueness;
            int lineupPositionCount = lineupPositions.Split(';').Length;
            // With 9 positions and uniqueness 40 this gives (int)(9 x 0.6) = 5; uniqueness 100
            // gives 0.
            this.maxUniqueLineupPoints = (int)(lineupPositionCount * (1.0 - (lineupUniqueness / 100)));
            this.minimumLineupTotalSalary = AppSettings.MinimumLineupTotalSalary;
            // The setting is taken as a percentage of budget and truncated: budget 60000 at 80
            // gives 48000.
            this.minBudget = (int)(budget * this.minimumLineupTotalSalary / 100);
            this.stackEnabled = AppSettings.StackLineupEnabled;
            this.maxPlayerCount = AppSettings.MaxAutoSelectPlayerPoolSize;
            this.debugMode = AppSettings.DebugModeEnabled;

            LeagueLineupGenerator(fantasyOperator, league, gameStyle, budget, lineupPositions, requiredPlayerCount, somePlayerCount, OnTaskStatus);

            int lineupsFound = Utils.calcTotalLineupBlockSize(this.lineupBlocks, this.currentLineupBlockCount);
            OnTaskStatus.Invoke(TaskStatus.FINISH, null, 0, lineupsFound);
        }

        /// <summary>
        /// GenerateLineups does not reset these totals, so they add up across runs unless
        /// lineupCounts.Init is called.
        /// </summary>
        private void TrackLineupStatus(AnalyzeLineupCode lineupStatus)
        {
            switch (lineupStatus)
            {
                case AnalyzeLineupCode.Valid:
                    ++this.lineupCounts.Valid;
                    break;

                case AnalyzeLineupCode.DuplicatePlayer:
                    ++this.lineupCounts.DuplicatePlayer;
                    break;

                case AnalyzeLineupCode.OverBudget:
                    ++this.lineupCounts.OverBudget;
                    break;

                case AnalyzeLineupCode.UnderBudget:
                    ++this.lineupCounts.UnderBudget;
                    break;

                case AnalyzeLineupCode.OperatorFailed:
                    ++this.lineupCounts.OperatorFailed;
                    break;

                case AnalyzeLineupCode.UniquenessFailed:
                    ++this.lineupCounts.UniquenessFailed;
                    break;

                case AnalyzeLineupCode.RequiredPlayerFailed:
                    ++this.lineupCounts.RequiredPlayerFailed;
                    break;

                case AnalyzeLineupCode.MaxLineupCountExceeded:
                    ++this.lineupCounts.MaxLineupCountExceeded;
                    break;

                case AnalyzeLineupCode.StackFailed:
                    ++this.lineupCounts.StackFailed;
                    break;
            }
        }

        /// <summary>
        /// Counts as stacked only when Utils.getStackCount returns more than 2, so 3 gives true and
        /// 2 gives false; ignoreLast is passed through unchanged.
        /// </summary>
        public bool LineupStacked(Lineup lineup, bool ignoreLast=false)
        {
            if (Utils.getStackCount(lineup, ignoreLast) <= 2)
                return false;
            return true;
        }

        /// <summary>
        /// Base rule: style S needs team.GetCount() of at least 2, and every other style passes.
        /// Soccer replaces this for styles other than S.
        /// </summary>
        public virtual bool validateLineup(string fantasyOperator, string gameStyle, string lineupPositions, Teams team, Lineup lineup)
        {
            if (gameStyle.Equals("S") && team.GetCount() < 2)
                return false;
            return true;
        }
    }
}
