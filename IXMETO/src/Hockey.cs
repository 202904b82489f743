/*
 * Enumerates hockey fantasy lineups for FanDuel and DraftKings in two shapes: a showdown style
 * (gameStyle "S") and a classic style. Each combination is scored through Utils.AnalyzeLineup.
 * Player pools are the list pairs that getPlayerList maps from position names, each filtered
 * through Utils.GetAutoFillPlayerList with the number of players its slot group needs. Nested
 * loops with rising indices visit each combination once and stop at the next loop test once
 * cancelOptimization is true; some loops also skip when a partial lineup fails Lineup.UnderBudget.
 * validateLineup adds classic-style limits on games and team counts.
 */
using System;
using System.Collections.Generic;

namespace IXMETO
{
    class Hockey : Sport
    {
        public Hockey(string fantasyOperator, string leagueName)
            : base(fantasyOperator, leagueName)
        {
        }

        /// <summary>
        /// Picks a roster shape from operator and style, builds the pools, then hands every
        /// combination that survives pruning to AnalyzeLineup. Each result goes to
        /// ThrottleTaskStatus with a running count and the total lineup block size. Operator and
        /// style are compared by exact, case-sensitive string match. An operator other than
        /// "FanDuel" or "DraftKings" generates nothing, and nothing here passes OnTaskStatus on.
        /// Any style other than "S" takes the classic branch.
        /// </summary>
        public override void LeagueLineupGenerator(string fantasyOperator, string league, string gameStyle, int budget, string lineupPositions, int requiredPlayerCount, int somePlayerCount, Action<TaskStatus, AnalyzeLineupResult, int, int> OnTaskStatus)
        {
            // Local counter shared by every branch, so each call to this method starts again from
            // zero.
            int numLineupsAnalyzed = 0;

            if (fantasyOperator.Equals("FanDuel"))
            {
                // FanDuel showdown lineup: one captain plus four flex players, five in all.
                if (gameStyle.Equals("S"))
                {
                    // Captain pool is the P1 pair, which getPlayerList returns for "C" and
                    // "Captain".
                    List<Player> cps = Utils.GetAutoFillPlayerList(selP1s, allP1s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    // The count passed matches how many players the loops take from this list:
                    // four flex picks from the pair that "FLEX" and "UTIL" map to.
                    List<Player> allPlayers = Utils.GetAutoFillPlayerList(selFLEXs, allFLEXs, 4, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    // No budget test anywhere in this branch, so every combination is built and
                    // AnalyzeLineup, which receives budget and minBudget, is the only cost filter.
                    // With 3 captains and 10 flex players that is 3 × C(10,4) = 3 × 210 = 630
                    // lineups.
                    for (int cpctr = 0; cpctr < cps.Count && !cancelOptimization; cpctr++)
                    {
                        // Indices rise strictly (i < j < k < l), so each set of four is visited
                        // once and no flex index repeats. The captain list is separate and is not
                        // compared against these picks.
                        for (int i = 0; i < allPlayers.Count && !cancelOptimization; i++)
                        {
                            for (int j = i + 1; j < allPlayers.Count && !cancelOptimization; j++)
                            {
                                for (int k = j + 1; k < allPlayers.Count && !cancelOptimization; k++)
                                {
                                    for (int l = k + 1; l < allPlayers.Count && !cancelOptimization; l++)
                                    {
                                        // The captain is placed first, followed by the flex picks
                                        // in index order.
                                        Lineup lineup = new Lineup(new Player[] {
                                    cps[cpctr],
                                    allPlayers[i],
                                    allPlayers[j],
                                    allPlayers[k],
                                    allPlayers[l] });
                                        AnalyzeLineupResult alr = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable);
                                        // numLineupsAnalyzed is pre-incremented, so the first reported lineup is 1
                                        // and the count equals lineups tried.
                                        ThrottleTaskStatus(alr, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // FanDuel classic lineup: 2 from P1, 4 from P2 (forwards), 2 from P3
                    // (defenders), 1 from P4 (goalie), nine players in all.
                    List<Player> cmvps = Utils.GetAutoFillPlayerList(selP1s, allP1s, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> forwards = Utils.GetAutoFillPlayerList(selP2s, allP2s, 4, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> defenders = Utils.GetAutoFillPlayerList(selP3s, allP3s, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> goalies = Utils.GetAutoFillPlayerList(selP4s, allP4s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    for (int cmvpctr = 0; cmvpctr < cmvps.Count && !cancelOptimization; cmvpctr++)
                    {
                        // cmvpctr2 starts above cmvpctr, so the two P1 picks form an unordered
                        // pair without repeats.
                        for (int cmvpctr2 = cmvpctr + 1; cmvpctr2 < cmvps.Count && !cancelOptimization; cmvpctr2++)
                        {
                            for (int f1 = 0; f1 < forwards.Count && !cancelOptimization; f1++)
                            {
                                for (int f2 = f1 + 1; f2 < forwards.Count && !cancelOptimization; f2++)
                                {
                                    // Budget pruning starts here: once the captain pair and first
                                    // two forwards exceed the budget, every later f3 is skipped.
                                    // This presumes later players in the list cost no less than
                                    // earlier ones; otherwise cheaper later candidates are cut
                                    // too.
                                    for (int f3 = f2 + 1; f3 < forwards.Count && (Lineup.UnderBudget(budget, new Player[] { cmvps[cmvpctr], cmvps[cmvpctr2], forwards[f1], forwards[f2] })) && !cancelOptimization; f3++)
                                    {
                                        // Same prune one level deeper, with five players. The
                                        // array tested is built only from outer picks and does not
                                        // vary with f4, so this loop runs all its values or none.
                                        for (int f4 = f3 + 1; f4 < forwards.Count && (Lineup.UnderBudget(budget, new Player[] { cmvps[cmvpctr], cmvps[cmvpctr2], forwards[f1], forwards[f2], forwards[f3] })) && !cancelOptimization; f4++)
                                        {
                                            // Defenders restart at index 0 because they come from
                                            // their own list. The prune now covers the two P1
                                            // picks and all four forwards.
                                            for (int d1 = 0; d1 < defenders.Count && (Lineup.UnderBudget(budget, new Player[] { cmvps[cmvpctr], cmvps[cmvpctr2], forwards[f1], forwards[f2], forwards[f3], forwards[f4] })) && !cancelOptimization; d1++)
                                            {
                                                // Adds the first defender to the budget check before
                                                // choosing the second.
                                                for (int d2 = d1 + 1; d2 < defenders.Count && (Lineup.UnderBudget(budget, new Player[] { cmvps[cmvpctr], cmvps[cmvpctr2], forwards[f1], forwards[f2], forwards[f3], forwards[f4], defenders[d1] })) && !cancelOptimization; d2++)
                                                {
                                                    // The goalie loop has no budget test; once eight
                                                    // players are chosen, the full nine-player cost is
                                                    // left to AnalyzeLineup.
                                                    for (int g = 0; g < goalies.Count && !cancelOptimization; g++)
                                                    {
                                                        Lineup lineup = new Lineup(new Player[] {
                                                    cmvps[cmvpctr],
                                                    cmvps[cmvpctr2],
                                                    forwards[f1],
                                                    forwards[f2],
                                                    forwards[f3],
                                                    forwards[f4],
                                                    defenders[d1],
                                                    defenders[d2],
                                                    goalies[g]});

                                                        AnalyzeLineupResult alr = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable);
                                                        // Same reporting step as the showdown branch: the
                                                        // count equals lineups built so far.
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
            }
            else if (fantasyOperator.Equals("DraftKings"))
            {
                // DraftKings showdown lineup: one captain plus five flex players, six in all.
                if (gameStyle.Equals("S"))
                {
                    List<Player> cps = Utils.GetAutoFillPlayerList(selP1s, allP1s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> allPlayers = Utils.GetAutoFillPlayerList(selFLEXs, allFLEXs, 5, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    for (int cpctr = 0; cpctr < cps.Count && !cancelOptimization; cpctr++)
                    {
                        for (int k1 = 0; k1 < allPlayers.Count && !cancelOptimization; k1++)
                        {
                            for (int k2 = k1 + 1; k2 < allPlayers.Count && !cancelOptimization; k2++)
                            {
                                for (int k3 = k2 + 1; k3 < allPlayers.Count && !cancelOptimization; k3++)
                                {
                                    // Only prune in this branch: the captain and first three flex
                                    // picks are checked before the fourth is chosen. If they fail,
                                    // the k4 and k5 loops are skipped entirely for that prefix.
                                    for (int k4 = k3 + 1; k4 < allPlayers.Count && (Lineup.UnderBudget(budget, new Player[] { cps[cpctr], allPlayers[k1], allPlayers[k2], allPlayers[k3] })) && !cancelOptimization; k4++)
                                    {
                                        // The last pick is never pruned; the full six-player cost
                                        // is judged by AnalyzeLineup.
                                        for (int k5 = k4 + 1; k5 < allPlayers.Count && !cancelOptimization; k5++)
                                        {
                                            Lineup lineup = new Lineup(new Player[] {
                                        cps[cpctr],
                                        allPlayers[k1],
                                        allPlayers[k2],
                                        allPlayers[k3],
                                        allPlayers[k4],
                                        allPlayers[k5] });
                                            AnalyzeLineupResult alr = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable);
                                            ThrottleTaskStatus(alr, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // DraftKings classic lineup: 2 P1, 3 forwards, 2 defenders, 1 goalie and 1
                    // flex, nine players in all.
                    List<Player> cmvps = Utils.GetAutoFillPlayerList(selP1s, allP1s, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> forwards = Utils.GetAutoFillPlayerList(selP2s, allP2s, 3, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> defenders = Utils.GetAutoFillPlayerList(selP3s, allP3s, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> goalies = Utils.GetAutoFillPlayerList(selP4s, allP4s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    // The flex pick comes from its own list and is not compared against the
                    // forward, defender or goalie picks.
                    List<Player> flexs = Utils.GetAutoFillPlayerList(selFLEXs, allFLEXs, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    for (int cmvpctr = 0; cmvpctr < cmvps.Count && !cancelOptimization; cmvpctr++)
                    {
                        for (int cmvpctr2 = cmvpctr + 1; cmvpctr2 < cmvps.Count && !cancelOptimization; cmvpctr2++)
                        {
                            for (int f1 = 0; f1 < forwards.Count && !cancelOptimization; f1++)
                            {
                                for (int f2 = f1 + 1; f2 < forwards.Count && !cancelOptimization; f2++)
                                {
                                    // Pruning starts once the two P1 picks and two forwards are
                                    // chosen. Each deeper test adds the last pick from the level
                                    // above.
                                    for (int f3 = f2 + 1; f3 < forwards.Count && (Lineup.UnderBudget(budget, new Player[] { cmvps[cmvpctr], cmvps[cmvpctr2], forwards[f1], forwards[f2] })) && !cancelOptimization; f3++)
                                    {
                                        for (int d1 = 0; d1 < defenders.Count && (Lineup.UnderBudget(budget, new Player[] { cmvps[cmvpctr], cmvps[cmvpctr2], forwards[f1], forwards[f2], forwards[f3] })) && !cancelOptimization; d1++)
                                        {
                                            for (int d2 = d1 + 1; d2 < defenders.Count && (Lineup.UnderBudget(budget, new Player[] { cmvps[cmvpctr], cmvps[cmvpctr2], forwards[f1], forwards[f2], forwards[f3], defenders[d1] })) && !cancelOptimization; d2++)
                                            {
                                                // Unlike FanDuel classic, the goalie loop is pruned
                                                // too, checking seven players; only the flex loop
                                                // runs unchecked.
                                                for (int g = 0; g < goalies.Count && (Lineup.UnderBudget(budget, new Player[] { cmvps[cmvpctr], cmvps[cmvpctr2], forwards[f1], forwards[f2], forwards[f3], defenders[d1], defenders[d2] })) && !cancelOptimization; g++)
                                                {
                                                    for (int f = 0; f < flexs.Count && !cancelOptimization; f++)
                                                    {
                                                        Lineup lineup = new Lineup(new Player[] {
                                                cmvps[cmvpctr],
                                                cmvps[cmvpctr2],
                                                forwards[f1],
                                                forwards[f2],
                                                forwards[f3],
                                                defenders[d1],
                                                defenders[d2],
                                                goalies[g],
                                                flexs[f]});
                                                        AnalyzeLineupResult alr = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable);
                                                        // Each of the nine-player combinations reaching this
                                                        // point is counted once.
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
            }
        }

        /// <summary>
        /// Maps a position name, after Utils.StripPosition, to the selected or full list of one of
        /// five pools. Two names can share a pool: "W" and "FWD" both give the P2 lists. Matching
        /// is case-sensitive, and any other name returns null, which callers must handle. The list
        /// object itself is returned, so changes made through it reach the lists the generator
        /// reads.
        /// </summary>
        public override List<Player> getPlayerList(string position, bool selected)
        {
            string strippedPosition = Utils.StripPosition(position);
            switch (strippedPosition)
            {
                case "C":
                case "Captain":
                    if (selected) return selP1s;
                    else return allP1s;
                case "W":
                case "FWD":
                    if (selected) return selP2s;
                    else return allP2s;
                case "D":
                    if (selected) return selP3s;
                    else return allP3s;
                case "G":
                    if (selected) return selP4s;
                    else return allP4s;
                case "FLEX":
                case "UTIL":
                    if (selected) return selFLEXs;
                    else return allFLEXs;
            }

            return null;
        }


        /// <summary>
        /// Showdown lineups get only the base checks. For classic lineups, both known operators
        /// reject when team.GetNumGames() is below 2. FanDuel also rejects when
        /// team.GetMaxTeamPlayerCount() exceeds 4, so 5 fails and 4 passes. A classic lineup from
        /// any other operator returns true without checks.
        /// </summary>
        public override bool validateLineup(string fantasyOperator, string gameStyle, string lineupPositions, Teams team, Lineup lineup)
        {
            // base.validateLineup runs only for "S"; the classic checks below replace it rather
            // than adding to it.
            if(gameStyle.Equals("S"))
            {
                return base.validateLineup(fantasyOperator, gameStyle, lineupPositions, team, lineup);
            }

            if(fantasyOperator.Equals("DraftKings"))
            {
                if (team.GetNumGames() < 2)
                    return false;
            }
            else if(fantasyOperator.Equals("FanDuel"))
            {
                if (team.GetNumGames() < 2)
                    return false;
                if (team.GetMaxTeamPlayerCount() > 4)
                    return false;
            }

            return true;
        }

    }
}
