/*
 * Enumerates lineups for sports whose roster draws from one shared pool, scoring each through
 * Utils.AnalyzeLineup and reporting it through ThrottleTaskStatus. Style "S" pairs one pick from
 * the P2 lists, which getPlayerList returns for "CPT" and "MVP", with five from the P1 lists. Any
 * other style sizes the lineup from the number of semicolon-separated entries in lineupPositions,
 * and only 5, 6 or 8 slots generate anything. getPlayerList sends "F", "D", "P" and "G" all to the
 * P1 lists, so every non-captain slot uses that one pool. validateLineup accepts every lineup.
 */
using System;
using System.Collections.Generic;

namespace IXMETO
{
    class SinglePlayer : Sport
    {
        public SinglePlayer(string fantasyOperator, string leagueName)
            : base(fantasyOperator, leagueName)
        {
        }

        /// <summary>
        /// Chooses the branch from gameStyle first, then from the slot count. Within each branch,
        /// strictly rising indices visit each set of players once, and every loop test also checks
        /// cancelOptimization.
        /// </summary>
        public override void LeagueLineupGenerator(string fantasyOperator, string league, string gameStyle, int budget, string lineupPositions, int requiredPlayerCount, int somePlayerCount, Action<TaskStatus, AnalyzeLineupResult, int, int> OnTaskStatus)
        {
            // Local counter for lineups handed to AnalyzeLineup, restarting at zero on each call.
            int numLineupsAnalyzed = 0;

            // Counts entries split on ';', so "P;P;P;P;P" gives 5. It is read only outside the "S"
            // branch. An empty string gives 1, and a count such as 7 matches no branch, so nothing
            // is generated. A null lineupPositions throws before the style is even checked.
            int lineupSlots = lineupPositions.Split(';').Length;
            if (gameStyle.Equals("S"))
            {
                /*
                 * CPT,P;P;P;P;P
                 */
                List<Player> cps = Utils.GetAutoFillPlayerList(selP2s, allP2s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                // The captain comes from the P2 lists here, whereas Hockey draws its captain from
                // P1; the five other picks share the P1 pool.
                List<Player> allPlayers = Utils.GetAutoFillPlayerList(selP1s, allP1s, 5, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                for (int cpctr = 0; cpctr < cps.Count && !cancelOptimization; cpctr++)
                {
                    for (int i = 0; i < allPlayers.Count && !cancelOptimization; i++)
                    {
                        for (int j = i + 1; j < allPlayers.Count && !cancelOptimization; j++)
                        {
                            for (int k = j + 1; k < allPlayers.Count && !cancelOptimization; k++)
                            {
                                // The only prune in this branch: the captain and the first three
                                // P1 picks are checked before the fourth is chosen. A failing
                                // prefix skips the l and m loops entirely.
                                for (int l = k + 1; l < allPlayers.Count && (Lineup.UnderBudget(budget, new Player[] { cps[cpctr], allPlayers[i], allPlayers[j], allPlayers[k] })) && !cancelOptimization; l++)
                                {
                                    // The last pick is not pruned; the full six-player cost is
                                    // left to AnalyzeLineup.
                                    for (int m = l + 1; m < allPlayers.Count && !cancelOptimization; m++)
                                    {
                                        Lineup lineup = new Lineup(new Player[] {
                                            cps[cpctr],
                                            allPlayers[i],
                                            allPlayers[j],
                                            allPlayers[k],
                                            allPlayers[l],
                                            allPlayers[m] });
                                        AnalyzeLineupResult alr = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable);
                                        ThrottleTaskStatus(alr, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (lineupSlots == 5)
            {
                /*
                 * P;P;P;P;P
                 */
                List<Player> allPlayers = Utils.GetAutoFillPlayerList(selP1s, allP1s, 5, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                // The five-slot branch has no budget test, so every combination is analyzed. With
                // 7 players that is C(7,5) = 21 lineups.
                for (int i = 0; i < allPlayers.Count && !cancelOptimization; i++)
                {
                    for (int j = i + 1; j < allPlayers.Count && !cancelOptimization; j++)
                    {
                        for (int k = j + 1; k < allPlayers.Count && !cancelOptimization; k++)
                        {
                            for (int l = k + 1; l < allPlayers.Count && !cancelOptimization; l++)
                            {
                                for (int m = l + 1; m < allPlayers.Count && !cancelOptimization; m++)
                                {
                                    Lineup lineup = new Lineup(new Player[] { allPlayers[i], allPlayers[j], allPlayers[k], allPlayers[l], allPlayers[m] });
                                    AnalyzeLineupResult alr = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable);
                                    ThrottleTaskStatus(alr, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
                                }
                            }
                        }
                    }
                }
            }
            else if (lineupSlots == 6)
            {
                /*
                 * P;P;P;P;P;P
                 */
                List<Player> allPlayers = Utils.GetAutoFillPlayerList(selP1s, allP1s, 6, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                for (int i = 0; i < allPlayers.Count && !cancelOptimization; i++)
                {
                    for (int j = i + 1; j < allPlayers.Count && !cancelOptimization; j++)
                    {
                        for (int k = j + 1; k < allPlayers.Count && !cancelOptimization; k++)
                        {
                            for (int l = k + 1; l < allPlayers.Count && !cancelOptimization; l++)
                            {
                                // The first four picks are checked before the fifth is chosen; the
                                // sixth pick is not pruned.
                                for (int m = l + 1; m < allPlayers.Count && (Lineup.UnderBudget(budget, new Player[] { allPlayers[i], allPlayers[j], allPlayers[k], allPlayers[l] })) && !cancelOptimization; m++)
                                {
                                    for (int n = m + 1; n < allPlayers.Count && !cancelOptimization; n++)
                                    {
                                        Lineup lineup = new Lineup(new Player[] { allPlayers[i], allPlayers[j], allPlayers[k], allPlayers[l], allPlayers[m], allPlayers[n] });
                                        AnalyzeLineupResult alr = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable);
                                        // The count here rises by one per six-player set actually
                                        // built.
                                        ThrottleTaskStatus(alr, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (lineupSlots == 8)
            {
                //"F;F;F;F;F;F;F;F",
                List<Player> allPlayers = Utils.GetAutoFillPlayerList(selP1s, allP1s, 8, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                // Eight picks from one pool. With 10 players there are C(10,8) = 45 combinations,
                // fewer if budget prunes cut branches.
                for (int i = 0; i < allPlayers.Count && !cancelOptimization; i++)
                {
                    for (int j = i + 1; j < allPlayers.Count && !cancelOptimization; j++)
                    {
                        for (int k = j + 1; k < allPlayers.Count && !cancelOptimization; k++)
                        {
                            for (int l = k + 1; l < allPlayers.Count && !cancelOptimization; l++)
                            {
                                // Prunes start after four picks and grow by one pick at each of
                                // the next two levels (four, five, then six players). The final
                                // loop over p is not pruned.
                                for (int m = l + 1; m < allPlayers.Count && (Lineup.UnderBudget(budget, new Player[] { allPlayers[i], allPlayers[j], allPlayers[k], allPlayers[l] })) && !cancelOptimization; m++)
                                {
                                    for (int n = m + 1; n < allPlayers.Count && (Lineup.UnderBudget(budget, new Player[] { allPlayers[i], allPlayers[j], allPlayers[k], allPlayers[l], allPlayers[m] })) && !cancelOptimization; n++)
                                    {
                                        for (int o = n + 1; o < allPlayers.Count && (Lineup.UnderBudget(budget, new Player[] { allPlayers[i], allPlayers[j], allPlayers[k], allPlayers[l], allPlayers[m], allPlayers[n] })) && !cancelOptimization; o++)
                                        {
                                            for (int p = o + 1; p < allPlayers.Count && !cancelOptimization; p++)
                                            {
                                                Lineup lineup = new Lineup(new Player[] { allPlayers[i], allPlayers[j], allPlayers[k], allPlayers[l], allPlayers[m], allPlayers[n], allPlayers[o], allPlayers[p] });
                                                AnalyzeLineupResult alr = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable);
                                                ThrottleTaskStatus(alr, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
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
        /// Maps a stripped position name to the selected or full list of one of two pools. "F",
        /// "D", "P" and "G" all share P1, and "CPT" and "MVP" share P2. Matching is case-sensitive,
        /// and any other name returns null.
        /// </summary>
        public override List<Player> getPlayerList(string position, bool selected)
        {
            string strippedPosition = Utils.StripPosition(position);
            switch (strippedPosition)
            {
                case "F":
                case "D":
                case "P":
                case "G":
                    if (selected) return selP1s;
                    else return allP1s;
                case "CPT":
                case "MVP":
                    if (selected) return selP2s;
                    else return allP2s;
            }

            return null;
        }

        /// <summary>
        /// Returns true for every input and, unlike Hockey, never calls base.validateLineup.
        /// </summary>
        public override bool validateLineup(string fantasyOperator, string gameStyle, string lineupPositions, Teams team, Lineup lineup)
        {
            return true;
        }
    }
}
