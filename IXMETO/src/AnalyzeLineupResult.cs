/*
 * Pairs the status code from analysing one candidate lineup with the lineup itself. The
 * constructor that takes only a status leaves lineup null.
 */
using Xamarin.Forms;

namespace IXMETO
{
    public class AnalyzeLineupResult
    {
        public AnalyzeLineupCode lineupStatus;
        public Lineup lineup;
        public AnalyzeLineupResult(AnalyzeLineupCode lineupStatus)
        {
            this.lineupStatus = lineupStatus;
        }
        public AnalyzeLineupResult(AnalyzeLineupCode lineupStatus, Lineup lineup)
        {
            this.lineupStatus = lineupStatus;
            this.lineup = lineup;
        }
    }
}
