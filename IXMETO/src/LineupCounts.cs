/*
 * Tallies candidate lineups by outcome, with one counter per analysis status.
 * Sport.TrackLineupStatus increments them in debug mode. Init zeroes every counter, and a new
 * instance already starts at zero.
 */
namespace IXMETO
{
    public class LineupCounts
    {
        public int Valid;
        public int DuplicatePlayer;
        public int OverBudget;
        public int UnderBudget;
        public int OperatorFailed;
        public int UniquenessFailed;
        public int RequiredPlayerFailed;
        public int MaxLineupCountExceeded;
        public int StackFailed;

        public LineupCounts()
        {
        }

        public void Init()
        {
            Valid = 0;
            DuplicatePlayer = 0;
            OverBudget = 0;
            UnderBudget = 0;
            OperatorFailed = 0;
            UniquenessFailed = 0;
            RequiredPlayerFailed = 0;
            MaxLineupCountExceeded = 0;
            StackFailed = 0;
        }
    }
}
