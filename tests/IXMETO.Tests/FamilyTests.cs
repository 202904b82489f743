/*
 * Checks the lineup generator and its rule checks for each sport family, both through the app
 * after GENERATE and by calling Sport and Utils methods on hand-built players. The theory opens a
 * slate with a Premium grant, generates, and checks every kept lineup for slot positions, salary
 * band, distinct players, game spread, the FanDuel team cap and pairwise overlap. The facts build
 * lineups from the P helper and check what validateLineup, LineupStacked, GenerateLineups and
 * AnalyzeLineup keep or reject.
 */
using System.Collections.Generic;
using System.Linq;
using Android.BillingClient.Api;
using Xunit;

namespace IXMETO.Tests
{
    /// <summary>The lineups each sport family builds, and the rules that keep or reject a lineup.</summary>
    public class FamilyTests : PhoneTest
    {
        /// <summary>
        /// Each row gives the slot positions separated by semicolons, the salary cap, and whether
        /// lineups must span at least two games. Rows with false skip that check.
        /// </summary>
        [Theory]
        [InlineData("DraftKings", "NFL", "02/05 1:00pm NFL Main", "QB;RB;RB;WR;WR;WR;TE;FLEX;DST", 50000, true)]
        [InlineData("DraftKings", "NFL", "*02/06 8:15pm NFL BUF@MIA", "CPT;FLEX;FLEX;FLEX;FLEX;FLEX", 50000, false)]
        [InlineData("FanDuel", "NFL", "NFL Main Sun Feb 5", "QB;RB;RB;WR;WR;WR;TE;FLEX;D", 60000, true)]
        [InlineData("DraftKings", "NBA", "03/10 7:00pm NBA Main", "PG;SG;SF;PF;C;G;F;UTIL", 50000, true)]
        [InlineData("FanDuel", "NBA", "NBA Main Mon Mar 10", "PG;PG;SG;SG;SF;SF;PF;PF;C", 60000, true)]
        [InlineData("DraftKings", "MLB", "04/12 7:05pm MLB Main", "P;P;C;1B;2B;3B;SS;OF;OF;OF", 50000, false)]
        [InlineData("DraftKings", "NHL", "01/20 7:00pm NHL Main", "C;C;W;W;W;D;D;G;UTIL", 50000, true)]
        [InlineData("DraftKings", "EPL", "03/01 10:00am EPL Main", "F;F;M;M;D;D;GK;UTIL", 50000, true)]
        [InlineData("DraftKings", "PGA", "04/09 7:00am PGA Masters", "G;G;G;G;G;G", 50000, false)]
        [InlineData("DraftKings", "LOL", "05/15 5:00am LOL Main", "CPT;TOP;JNG;MID;ADC;SUP;TEAM", 50000, true)]
        public void EachFamilyBuildsLineupsThatKeepItsRules(string site, string league, string slate, string lineupPositions, int budget, bool twoGames)
        {
            BillingClient.Grant("premium_upgrade");
            OpenSlate(site, league, slate);
            Tap("GENERATE");

            Sport sport = Utils.GetApp().getSport(site, league);
            List<Lineup> lineups = sport.getLineupList();
            string[] slots = lineupPositions.Split(';');
            Assert.NotEmpty(lineups);
            Assert.All(lineups, lineup =>
            {
                // Slot i must hold a player from the full list for position slots[i], so the
                // players follow the order of the positions.
                Assert.Equal(slots.Length, lineup.players.Length);
                for (int i = 0; i < slots.Length; i++)
                {
                    Assert.Contains(lineup.players[i], sport.getAllPlayerList(slots[i]));
                }
                // Salary lies between 80% and 100% of the cap: 40000 to 50000 for a 50000 cap, and
                // 48000 to 60000 for FanDuel's 60000.
                Assert.InRange(lineup.Salary, budget * 80 / 100, budget);
                // Name plus team must be distinct across the lineup, so no player fills two slots.
                Assert.Equal(slots.Length, lineup.players.Select(p => p.Name + p.TeamName).Distinct().Count());
                if (twoGames)
                {
                    Assert.True(lineup.players.Select(p => p.GameInfo).Distinct().Count() >= 2);
                }
                if (site == "FanDuel")
                {
                    // No team may have more than four players in a FanDuel lineup.
                    Assert.True(lineup.players.GroupBy(p => p.TeamName).Max(g => g.Count()) <= 4);
                }
            });
            // Two kept lineups share at most 60% of their players (uniqueness 40%).
            int shared = (int)(slots.Length * 0.6);
            // The limit rounds down: 9 slots give 5.4, so 5; 6 slots give 3; 8 slots give 4.
            for (int a = 0; a < lineups.Count; a++)
            {
                for (int b = a + 1; b < lineups.Count; b++)
                {
                    Assert.True(lineups[a].players.Count(p => lineups[b].players.Contains(p)) <= shared);
                }
            }
        }

        /// <summary>
        /// The default salary of 5000 makes three players cost 15000, which falls inside the 14000
        /// to 16000 band used with AnalyzeLineup below.
        /// </summary>
        static Player P(string id, string team, string game, int salary = 5000)
        {
            return new Player(null, id) { TeamName = team, GameInfo = game, Salary = salary, Name = "P" + id };
        }

        /// <summary>
        /// Collects the lineup's players into the Teams value that validateLineup takes alongside
        /// the lineup.
        /// </summary>
        static Teams TeamsOf(Lineup lineup)
        {
            var teams = new Teams();
            foreach (Player player in lineup.players)
            {
                teams.Add(player);
            }
            return teams;
        }

        static bool Valid(Sport sport, string site, string style, Lineup lineup)
        {
            return sport.validateLineup(site, style, "", TeamsOf(lineup), lineup);
        }

        [Fact]
        public void ASingleGameRunStillTriesCheaperFlexPlayersAfterAnExpensiveOne()
        {
            OpenSite("DraftKings");
            Sport sport = Utils.GetApp().getSport("DraftKings", "NFL");
            sport.getSelectedPlayerList("CPT").Add(P("q", "BUF", "@MIA", 9000));
            // Every lineup with x is over the budget; the only one within it comes after x in the list.
            sport.getSelectedPlayerList("FLEX").AddRange(new[] { P("a", "BUF", "@MIA", 8000), P("b", "MIA", "vBUF", 8000),
                P("c", "BUF", "@MIA", 8000), P("x", "MIA", "vBUF", 20000), P("d", "MIA", "vBUF", 8000), P("e", "BUF", "@MIA", 8000) });

            // The budget is 50000. q plus any five 8000 players costs 49000, while any lineup with
            // x costs at least 9000 + 20000 + 4 × 8000 = 61000. Because x comes fourth among the
            // FLEX players, the single kept lineup q a b c d e is found only if the search goes on
            // past x to d and e.
            sport.GenerateLineups("DraftKings", "NFL", "S", 50000, "CPT;FLEX;FLEX;FLEX;FLEX;FLEX", 0, 0, (status, result, analyzed, found) => { });
            Assert.Equal(new[] { "q", "a", "b", "c", "d", "e" }, Assert.Single(sport.getLineupList()).players.Select(p => p.ID));
        }

        [Fact]
        public void OperatorRulesStackingAndTheAnalysisRejectWhatTheyForbid()
        {
            OpenSite("DraftKings");
            App app = Utils.GetApp();
            Sport dkNfl = app.getSport("DraftKings", "NFL"), fdNfl = app.getSport("FanDuel", "NFL");
            Sport fdNba = app.getSport("FanDuel", "NBA"), dkMlb = app.getSport("DraftKings", "MLB");

            // oneGame puts all three players in the game @MIA, while twoGames spreads them over
            // @MIA and @DEN.
            var oneGame = new Lineup(P("1", "BUF", "@MIA"), P("2", "BUF", "@MIA"), P("3", "MIA", "@MIA"));
            var twoGames = new Lineup(P("1", "BUF", "@MIA"), P("2", "KC", "@DEN"), P("3", "MIA", "@MIA"));
            // Style R refuses oneGame, with two teams but one game, and keeps twoGames.
            Assert.False(Valid(dkNfl, "DraftKings", "R", oneGame));
            Assert.True(Valid(dkNfl, "DraftKings", "R", twoGames));
            // Single game: two teams are enough, one is not.
            Assert.True(Valid(dkNfl, "DraftKings", "S", oneGame));
            Assert.False(Valid(dkNfl, "DraftKings", "S", new Lineup(P("1", "BUF", "@MIA"), P("2", "BUF", "@MIA"))));

            // FanDuel: at most four players of a team; basketball also wants three teams.
            var fiveOfBuf = new Lineup(Enumerable.Range(1, 5).Select(i => P(i.ToString(), "BUF", "@MIA")).Append(P("9", "KC", "@DEN")).ToArray());
            // Five BUF players exceed the cap of four. Skipping the first leaves four BUF and one
            // KC, which passes.
            Assert.False(Valid(fdNfl, "FanDuel", "R", fiveOfBuf));
            Assert.True(Valid(fdNfl, "FanDuel", "R", new Lineup(fiveOfBuf.players.Skip(1).ToArray())));
            // Two players from two teams fail the basketball rule, while twoGames, with BUF, KC
            // and MIA, passes.
            Assert.False(Valid(fdNba, "FanDuel", "R", new Lineup(P("1", "BUF", "@MIA"), P("2", "KC", "@DEN"))));
            Assert.True(Valid(fdNba, "FanDuel", "R", twoGames));

            // DraftKings baseball: at most five hitters of a team; the two pitchers are not counted.
            var hitters = Enumerable.Range(1, 5).Select(i => P("h" + i, "NYY", "@BOS")).ToList();
            // p1 and p2 fill the first two slots, the P;P slots of the DraftKings baseball lineup.
            // Seven NYY players therefore pass with five hitters, and a sixth hitter fails.
            Assert.True(Valid(dkMlb, "DraftKings", "R", new Lineup(new[] { P("p1", "NYY", "@BOS"), P("p2", "NYY", "@BOS") }.Concat(hitters).ToArray())));
            Assert.False(Valid(dkMlb, "DraftKings", "R", new Lineup(new[] { P("p1", "NYY", "@BOS"), P("p2", "NYY", "@BOS") }.Concat(hitters).Append(P("h6", "NYY", "@BOS")).ToArray())));

            // A stack is three or more of a team; NFL leaves the last slot (DST) out.
            var stack = new Lineup(P("1", "BUF", "@MIA"), P("2", "BUF", "@MIA"), P("3", "KC", "@DEN"), P("4", "BUF", "@MIA"));
            // Players 1, 2 and 4 are BUF. With the last slot left out, only two BUF remain, which
            // is below three.
            Assert.True(dkNfl.LineupStacked(stack));
            Assert.False(dkNfl.LineupStacked(stack, true));

            // Every Analyze call shares blocks and count, so a Valid lineup stays kept and later
            // calls are checked against it for uniqueness.
            var blocks = new List<Lineup[]> { new Lineup[500] };
            var count = new int[1];
            // Each call passes a maximum salary of 16000 and a minimum of 14000, the shared blocks
            // and count, and the required count given by the call.
            AnalyzeLineupCode Analyze(Lineup lineup, int required = 0) =>
                Utils.AnalyzeLineup(dkNfl, "DraftKings", "R", "", "", required, 0, lineup, 16000, 14000, blocks, count, 1, false, false, false).lineupStatus;
            // 9000 + 8000 = 17000 is over 16000. On the next line, 6000 + 6000 = 12000 is under
            // 14000.
            Assert.Equal(AnalyzeLineupCode.OverBudget, Analyze(new Lineup(P("1", "BUF", "@MIA", 9000), P("2", "KC", "@DEN", 8000))));
            Assert.Equal(AnalyzeLineupCode.UnderBudget, Analyze(new Lineup(P("1", "BUF", "@MIA", 6000), P("2", "KC", "@DEN", 6000))));
            Assert.Equal(AnalyzeLineupCode.RequiredPlayerFailed, Analyze(twoGames, 1));
            // Two players with id 1 give DuplicatePlayer, though the salary of 15000 is within the
            // band.
            Assert.Equal(AnalyzeLineupCode.DuplicatePlayer, Analyze(new Lineup(P("1", "BUF", "@MIA"), P("1", "BUF", "@MIA"), P("3", "KC", "@DEN"))));
            Assert.Equal(AnalyzeLineupCode.OperatorFailed, Analyze(oneGame));
            // twoGames is the first Valid lineup, and it is kept in blocks.
            Assert.Equal(AnalyzeLineupCode.Valid, Analyze(twoGames));
            // Sharing two players with a kept lineup passes the limit of one.
            Assert.Equal(AnalyzeLineupCode.UniquenessFailed, Analyze(new Lineup(P("1", "BUF", "@MIA"), P("2", "KC", "@DEN"), P("4", "MIA", "@MIA"))));
            // This lineup shares only player 1 with the kept twoGames, so it passes.
            Assert.Equal(AnalyzeLineupCode.Valid, Analyze(new Lineup(P("1", "BUF", "@MIA"), P("5", "KC", "@DEN"), P("6", "MIA", "@MIA"))));
            dkNfl.stackEnabled = true;
            // With stacking on, players 7, 8 and 9 are one per team, so no team has three and the
            // result is StackFailed. They share no player with the kept lineups.
            Assert.Equal(AnalyzeLineupCode.StackFailed, Analyze(new Lineup(P("7", "BUF", "@MIA"), P("8", "KC", "@DEN"), P("9", "MIA", "@MIA"))));
        }
    }
}
