/*
 * Builds soccer-style lineups by brute force. For each supported operator, game style and league,
 * LeagueLineupGenerator draws slot lists from the selected and full player lists, walks every
 * combination with nested loops, and hands each candidate to Utils.AnalyzeLineup. It reports
 * progress through the inherited ThrottleTaskStatus. getPlayerList maps position labels onto the
 * five list pairs used here, which the base class relies on when loading players. validateLineup
 * adds a two-game rule for styles other than S. Every loop stops once the inherited
 * cancelOptimization flag is set.
 */
using System;
using System.Collections.Generic;

namespace IXMETO
{
    class Soccer : Sport
    {
        public Soccer(string fantasyOperator, string leagueName) : base(fantasyOperator, leagueName)
        {
        }

        /// <summary>
        /// Where several slots come from one list, each inner index starts one past the outer, so
        /// every set of players is tried once rather than in every order. Choosing 3 of 5 players
        /// gives 10 combinations, not 5 x 4 x 3 = 60. Nothing is returned; results reach the caller
        /// through OnTaskStatus and through the block storage handed to Utils.AnalyzeLineup.
        /// </summary>
        public override void LeagueLineupGenerator(string fantasyOperator, string league, string gameStyle, int budget, string lineupPositions, int requiredPlayerCount, int somePlayerCount, Action<TaskStatus, AnalyzeLineupResult, int, int> OnTaskStatus)
        {
            // Counts every candidate built in this call, across all branches, and is passed to
            // ThrottleTaskStatus to pace progress reports.
            int numLineupsAnalyzed = 0;
            // Only FanDuel and DraftKings are handled. Any other operator, or a DraftKings league
            // outside the listed ones with a style other than S, produces no candidates and no
            // progress reports.
            if (fantasyOperator.Equals("FanDuel"))
            {
                // Style S takes five players: one from the P1 lists, three from the P2 lists and
                // one from the P3 lists. The candidate count is |P1| x C(|P2|,3) x |P3|, e.g. 2 x
                // 10 x 3 = 60 with five P2 players and three P3 players.
                if (gameStyle.Equals("S"))
                {
                    // The third argument equals the number of slots this list fills, here one.
                    List<Player> P1s = Utils.GetAutoFillPlayerList(this.selP1s, this.allP1s, 1, this.hasActiveSubscription, this.isFeedAvailable, this.maxPlayerCount);
                    List<Player> P2s = Utils.GetAutoFillPlayerList(this.selP2s, this.allP2s, 3, this.hasActiveSubscription, this.isFeedAvailable, this.maxPlayerCount);
                    List<Player> P3s = Utils.GetAutoFillPlayerList(this.selP3s, this.allP3s, 1, this.hasActiveSubscription, this.isFeedAvailable, this.maxPlayerCount);
                    for (int pos1 = 0; pos1 < P1s.Count && !this.cancelOptimization; pos1++)
                    {
                        for (int pos2 = 0; pos2 < P2s.Count && !this.cancelOptimization; pos2++)
                        {
                            // pos2 starts at 0 but pos3 and pos4 start past it, so the three P2
                            // slots hold three different entries of the list in increasing index
                            // order.
                            for (int pos3 = pos2 + 1; pos3 < P2s.Count && !this.cancelOptimization; pos3++)
                            {
                                for (int pos4 = pos3 + 1; pos4 < P2s.Count && !this.cancelOptimization; pos4++)
                                {
                                    for (int pos5 = 0; pos5 < P3s.Count && !this.cancelOptimization; pos5++)
                                    {
                                        // Slot order follows the loop nesting (P1, three P2, P3);
                                        // each branch below uses its own order.
                                        Lineup lineup = new Lineup(new Player[] { P1s[pos1], P2s[pos2], P2s[pos3], P2s[pos4], P3s[pos5] });
                                        // The block storage and count array passed in are the same
                                        // objects calcTotalLineupBlockSize reads on the next line,
                                        // so that total reflects anything this call stores.
                                        AnalyzeLineupResult analyzeLineupResult = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, this.ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, this.minBudget, this.lineupBlocks, this.currentLineupBlockCount, this.maxUniqueLineupPoints, this.cancelOptimization, this.hasActiveSubscription, this.isFeedAvailable);
                                        // Pre-increment makes the first candidate count as 1.
                                        ThrottleTaskStatus(analyzeLineupResult, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The other FanDuel style takes seven players: four from the P2 lists, two
                    // from the P3 lists and one from the P4 lists, held here in D. With 6, 4 and 2
                    // players that is 15 x 6 x 2 = 180 candidates before pruning.
                    List<Player> P2s = Utils.GetAutoFillPlayerList(this.selP2s, this.allP2s, 4, this.hasActiveSubscription, this.isFeedAvailable, this.maxPlayerCount);
                    List<Player> P3s = Utils.GetAutoFillPlayerList(this.selP3s, this.allP3s, 2, this.hasActiveSubscription, this.isFeedAvailable, this.maxPlayerCount);
                    List<Player> D = Utils.GetAutoFillPlayerList(this.selP4s, this.allP4s, 1, this.hasActiveSubscription, this.isFeedAvailable, this.maxPlayerCount);
                    for (int pos1 = 0; pos1 < P2s.Count && !this.cancelOptimization; pos1++)
                    {
                        for (int pos2 = pos1 + 1; pos2 < P2s.Count && !this.cancelOptimization; pos2++)
                        {
                            for (int pos3 = pos2 + 1; pos3 < P2s.Count && !this.cancelOptimization; pos3++)
                            {
                                for (int pos4 = pos3 + 1; pos4 < P2s.Count && !this.cancelOptimization; pos4++)
                                {
                                    // The budget test uses only the four players already fixed,
                                    // not pos5, so it gives the same answer on every pass. When
                                    // Lineup.UnderBudget returns false for them, this loop and all
                                    // loops inside it are skipped at once, pruning every lineup
                                    // built on that group.
                                    for (int pos5 = 0; pos5 < P3s.Count && Lineup.UnderBudget(budget, new Player[] { P2s[pos1], P2s[pos2], P2s[pos3], P2s[pos4] }) && !this.cancelOptimization; pos5++)
                                    {
                                        // Same pruning one level deeper, with the first P3 player
                                        // added to the fixed group.
                                        for (int pos6 = pos5 + 1; pos6 < P3s.Count && Lineup.UnderBudget(budget, new Player[] { P2s[pos1], P2s[pos2], P2s[pos3], P2s[pos4], P3s[pos5] }) && !this.cancelOptimization; pos6++)
                                        {
                                            // The last slot has no budget test; whether the full
                                            // lineup fits is left to Utils.AnalyzeLineup, which
                                            // also receives budget and minBudget.
                                            for (int pos7 = 0; pos7 < D.Count && !this.cancelOptimization; pos7++)
                                            {
                                                Lineup lineup = new Lineup(new Player[] { P2s[pos1], P2s[pos2], P2s[pos3], P2s[pos4], P3s[pos5], P3s[pos6], D[pos7] });
                                                AnalyzeLineupResult analyzeLineupResult = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, this.ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, this.minBudget, this.lineupBlocks, this.currentLineupBlockCount, this.maxUniqueLineupPoints, this.cancelOptimization, this.hasActiveSubscription, this.isFeedAvailable);
                                                ThrottleTaskStatus(analyzeLineupResult, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (fantasyOperator.Equals("DraftKings"))
            {
                // DraftKings style S takes one player from the P1 lists and five from the FLEX
                // lists, six in all.
                if (gameStyle.Equals("S"))
                {
                    List<Player> P1s = Utils.GetAutoFillPlayerList(this.selP1s, this.allP1s, 1, this.hasActiveSubscription, this.isFeedAvailable, this.maxPlayerCount);
                    List<Player> FLEXs = Utils.GetAutoFillPlayerList(this.selFLEXs, this.allFLEXs, 5, this.hasActiveSubscription, this.isFeedAvailable, this.maxPlayerCount);
                    for (int pos1 = 0; pos1 < P1s.Count && !this.cancelOptimization; pos1++)
                    {
                        for (int pos2 = 0; pos2 < FLEXs.Count && !this.cancelOptimization; pos2++)
                        {
                            for (int pos3 = pos2 + 1; pos3 < FLEXs.Count && !this.cancelOptimization; pos3++)
                            {
                                for (int pos4 = pos3 + 1; pos4 < FLEXs.Count && !this.cancelOptimization; pos4++)
                                {
                                    // Pruning starts here, once the P1 player and three FLEX
                                    // players are fixed; the pos6 loop below is not pruned.
                                    for (int pos5 = pos4 + 1; pos5 < FLEXs.Count && Lineup.UnderBudget(budget, new Player[] { P1s[pos1], FLEXs[pos2], FLEXs[pos3], FLEXs[pos4] }) && !this.cancelOptimization; pos5++)
                                    {
                                        for (int pos6 = pos5 + 1; pos6 < FLEXs.Count && !this.cancelOptimization; pos6++)
                                        {
                                            // Nothing in these loops compares the P1 player with
                                            // the FLEX players; any such check is left to
                                            // Utils.AnalyzeLineup.
                                            Lineup lineup = new Lineup(new Player[] { P1s[pos1], FLEXs[pos2], FLEXs[pos3], FLEXs[pos4], FLEXs[pos5], FLEXs[pos6] });
                                            AnalyzeLineupResult analyzeLineupResult = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, this.ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, this.minBudget, this.lineupBlocks, this.currentLineupBlockCount, this.maxUniqueLineupPoints, this.cancelOptimization, this.hasActiveSubscription, this.isFeedAvailable);
                                            ThrottleTaskStatus(analyzeLineupResult, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (leagueName.Equals("SOC") || leagueName.Equals("EPL") || leagueName.Equals("UCL") || leagueName.Equals("BUN"))
                {
                    // For these leagues the eight slots are two P1, two P2, two P3, one P4 and one
                    // FLEX, matching the counts given to GetAutoFillPlayerList.
                    List<Player> P1s = Utils.GetAutoFillPlayerList(this.selP1s, this.allP1s, 2, this.hasActiveSubscription, this.isFeedAvailable, this.maxPlayerCount);
                    List<Player> P2s = Utils.GetAutoFillPlayerList(this.selP2s, this.allP2s, 2, this.hasActiveSubscription, this.isFeedAvailable, this.maxPlayerCount);
                    List<Player> P3s = Utils.GetAutoFillPlayerList(this.selP3s, this.allP3s, 2, this.hasActiveSubscription, this.isFeedAvailable, this.maxPlayerCount);
                    List<Player> P4s = Utils.GetAutoFillPlayerList(this.selP4s, this.allP4s, 1, this.hasActiveSubscription, this.isFeedAvailable, this.maxPlayerCount);
                    List<Player> FLEX = Utils.GetAutoFillPlayerList(this.selFLEXs, this.allFLEXs, 1, this.hasActiveSubscription, this.isFeedAvailable, this.maxPlayerCount);
                    for (int pos1 = 0; pos1 < P1s.Count && !this.cancelOptimization; pos1++)
                    {
                        for (int pos2 = pos1 + 1; pos2 < P1s.Count && !this.cancelOptimization; pos2++)
                        {
                            for (int pos3 = 0; pos3 < P2s.Count && !this.cancelOptimization; pos3++)
                            {
                                for (int pos4 = pos3 + 1; pos4 < P2s.Count && !this.cancelOptimization; pos4++)
                                {
                                    // From here each deeper loop tests the players fixed so far,
                                    // so an over-budget group of four, five or six players cuts
                                    // off the rest of its subtree.
                                    for (int pos5 = 0; pos5 < P3s.Count && Lineup.UnderBudget(budget, new Player[] { P1s[pos1], P1s[pos2], P2s[pos3], P2s[pos4] }) && !this.cancelOptimization; pos5++)
                                    {
                                        for (int pos6 = pos5 + 1; pos6 < P3s.Count && Lineup.UnderBudget(budget, new Player[] { P1s[pos1], P1s[pos2], P2s[pos3], P2s[pos4], P3s[pos5] }) && !this.cancelOptimization; pos6++)
                                        {
                                            for (int pos7 = 0; pos7 < P4s.Count && Lineup.UnderBudget(budget, new Player[] { P1s[pos1], P1s[pos2], P2s[pos3], P2s[pos4], P3s[pos5], P3s[pos6] }) && !this.cancelOptimization; pos7++)
                                            {
                                                // The FLEX slot is filled last, with no budget test
                                                // and no exclusion of players already placed by the
                                                // outer loops.
                                                for (int pos8 = 0; pos8 < FLEX.Count && !this.cancelOptimization; pos8++)
                                                {
                                                    Lineup lineup = new Lineup(new Player[] { P1s[pos1], P1s[pos2], P2s[pos3], P2s[pos4], P3s[pos5], P3s[pos6], P4s[pos7], FLEX[pos8] });
                                                    AnalyzeLineupResult analyzeLineupResult = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, this.ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, this.minBudget, this.lineupBlocks, this.currentLineupBlockCount, this.maxUniqueLineupPoints, this.cancelOptimization, this.hasActiveSubscription, this.isFeedAvailable);
                                                    ThrottleTaskStatus(analyzeLineupResult, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (leagueName.Equals("AUSFL"))
                {
                    // AUSFL uses nine slots: two P1, four P2, two P3 and one P4. With 4, 8, 5 and
                    // 3 players that is 6 x 70 x 10 x 3 = 12600 candidates before pruning.
                    List<Player> P1s = Utils.GetAutoFillPlayerList(this.selP1s, this.allP1s, 2, this.hasActiveSubscription, this.isFeedAvailable, this.maxPlayerCount);
                    List<Player> P2s = Utils.GetAutoFillPlayerList(this.selP2s, this.allP2s, 4, this.hasActiveSubscription, this.isFeedAvailable, this.maxPlayerCount);
                    List<Player> P3s = Utils.GetAutoFillPlayerList(this.selP3s, this.allP3s, 2, this.hasActiveSubscription, this.isFeedAvailable, this.maxPlayerCount);
                    List<Player> P4s = Utils.GetAutoFillPlayerList(this.selP4s, this.allP4s, 1, this.hasActiveSubscription, this.isFeedAvailable, this.maxPlayerCount);
                    for (int pos1 = 0; pos1 < P1s.Count && !this.cancelOptimization; pos1++)
                    {
                        for (int pos2 = pos1 + 1; pos2 < P1s.Count && !this.cancelOptimization; pos2++)
                        {
                            for (int pos3 = 0; pos3 < P2s.Count && !this.cancelOptimization; pos3++)
                            {
                                for (int pos4 = pos3 + 1; pos4 < P2s.Count && !this.cancelOptimization; pos4++)
                                {
                                    // Pruning tests four fixed players here, then five, six and
                                    // seven deeper in; the final P4 loop runs untested.
                                    for (int pos5 = pos4 + 1; pos5 < P2s.Count && Lineup.UnderBudget(budget, new Player[] { P1s[pos1], P1s[pos2], P2s[pos3], P2s[pos4] }) && !this.cancelOptimization; pos5++)
                                    {
                                        for (int pos6 = pos5 + 1; pos6 < P2s.Count && Lineup.UnderBudget(budget, new Player[] { P1s[pos1], P1s[pos2], P2s[pos3], P2s[pos4], P2s[pos5] }) && !this.cancelOptimization; pos6++)
                                        {
                                            for (int pos7 = 0; pos7 < P3s.Count && Lineup.UnderBudget(budget, new Player[] { P1s[pos1], P1s[pos2], P2s[pos3], P2s[pos4], P2s[pos5], P2s[pos6] }) && !this.cancelOptimization; pos7++)
                                            {
                                                for (int pos8 = pos7 + 1; pos8 < P3s.Count && Lineup.UnderBudget(budget, new Player[] { P1s[pos1], P1s[pos2], P2s[pos3], P2s[pos4], P2s[pos5], P2s[pos6], P3s[pos7] }) && !this.cancelOptimization; pos8++)
                                                {
                                                    for (int pos9 = 0; pos9 < P4s.Count && !this.cancelOptimization; pos9++)
                                                    {
                                                        Lineup lineup = new Lineup(new Player[] { P1s[pos1], P1s[pos2], P2s[pos3], P2s[pos4], P2s[pos5], P2s[pos6], P3s[pos7], P3s[pos8], P4s[pos9] });
                                                        AnalyzeLineupResult analyzeLineupResult = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, this.ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, this.minBudget, this.lineupBlocks, this.currentLineupBlockCount, this.maxUniqueLineupPoints, this.cancelOptimization, this.hasActiveSubscription, this.isFeedAvailable);
                                                        ThrottleTaskStatus(analyzeLineupResult, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves a position label to one of the five list pairs Soccer uses: the selected list
        /// when selected is true, otherwise the full list. Several labels share a pair, so FWD, F
        /// and Captain all give the P1 lists, and MID, FWD+MID and M give the P2 lists.
        /// </summary>
        public override List<Player> getPlayerList(string position, bool selected)
        {
            // The label is normalised by Utils.StripPosition first; the switch then matches the
            // exact, case-sensitive strings.
            string myPos = Utils.StripPosition(position);
            switch (myPos)
            {
                case "FWD":
                case "F":
                case "Captain":
                    return (selected) ? selP1s : allP1s;
                case "MID":
                case "FWD+MID":
                case "M":
                    return (selected) ? selP2s : allP2s;
                case "DEF":
                case "D":
                    return (selected) ? selP3s : allP3s;
                case "GK":
                case "R":
                    return (selected) ? selP4s : allP4s;
                case "FLEX":
                case "UTIL":
                    return (selected) ? selFLEXs : allFLEXs;
                // Unknown labels give null, which Sport.LoadPlayers would place in its list array
                // as is.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Style S uses only the base rule. For other styles the base check is not called: FanDuel
        /// and DraftKings reject a team whose GetNumGames is below 2 (one game fails, two pass),
        /// and any other operator returns true.
        /// </summary>
        public override bool validateLineup(string fantasyOperator, string gameStyle, string lineupPositions, Teams team, Lineup lineup)
        {
            if (gameStyle.Equals("S"))
                return base.validateLineup(fantasyOperator, gameStyle, lineupPositions, team, lineup);

            if (fantasyOperator.Equals("FanDuel"))
            {
                if (team.GetNumGames() < 2)
                    return false;
            }
            else if (fantasyOperator.Equals("DraftKings"))
            {
                if (team.GetNumGames() < 2)
                    return false;
            }
            return true;
        }

    }
}
