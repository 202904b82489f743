/*
 * Enumerates candidate football lineups for DraftKings and FanDuel contests, maps position labels
 * to player lists, and applies per-operator lineup rules. LeagueLineupGenerator picks a roster
 * template by operator, then game style, then league. It builds one candidate list per slot group
 * from the selected and full list pairs inherited from Sport, then walks the combinations in
 * nested loops. Each full lineup goes to Utils.AnalyzeLineup, and the result goes to
 * ThrottleTaskStatus. Partial-lineup budget checks prune the search, and the shared
 * cancelOptimization flag appears in every loop condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXMETO
{
    /// <summary>
    /// Football rules on top of Sport: the inherited sel/all list pairs P1 to P6 and FLEX hold
    /// players, and this class decides which pair feeds which roster slot and which position label
    /// names it.
    /// </summary>
    class Football : Sport
    {
        /// <summary>
        /// Adds no state of its own. Operator and league name go straight to the Sport constructor,
        /// and the generator below takes operator and league again as arguments rather than reading
        /// them back.
        /// </summary>
        public Football(string fantasyOperator, string leagueName) : base(fantasyOperator, leagueName)
        {
        }

        /// <summary>
        /// The loop depth of each branch equals its roster size, and each innermost iteration
        /// builds one Lineup. budget feeds Lineup.UnderBudget on partial lineups, while
        /// lineupPositions, requiredPlayerCount and somePlayerCount are only forwarded to
        /// AnalyzeLineup. OnTaskStatus is reached only through ThrottleTaskStatus.
        /// </summary>
        public override void LeagueLineupGenerator(string fantasyOperator, string league, string gameStyle,
                                                   int budget, string lineupPositions,
                                                   int requiredPlayerCount, int somePlayerCount,
                                                   Action<TaskStatus, AnalyzeLineupResult, int, int> OnTaskStatus)
        {
            // Running count of full lineups handed to AnalyzeLineup. It is pre-incremented at each
            // report, so the first lineup reports 1 and the value always equals lineups built so
            // far.
            int numLineupsAnalyzed = 0;
            // Exact, case-sensitive match, so "draftkings" would not match. An operator other than
            // DraftKings or FanDuel falls through to the return with no lineups built and no
            // status report, and a null operator throws here.
            if (fantasyOperator.Equals("DraftKings"))
            {
                // Showdown style "S" is tested before the league, so it applies to any league name
                // under this operator. Template: one slot from the P1 pair, which getPlayerList
                // serves for QB, CPT, CAPT and MVP, plus five FLEX slots.
                if (gameStyle.Equals("S"))
                {
                    //                                                 min for: QB=1     FLEX=5
                    List<Player> QBs = Utils.GetAutoFillPlayerList(selP1s, allP1s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> FLEXs = Utils.GetAutoFillPlayerList(selFLEXs, allFLEXs, 5, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    // The five FLEX loops start each index one past the previous one, so every
                    // unordered set of five distinct FLEX entries comes up once. With 10 FLEX
                    // candidates that is C(10,5) = 252 sets per P1 player before budget pruning.
                    for (int i = 0; i < QBs.Count && !cancelOptimization; i++)
                    {
                        // Every loop condition also tests cancelOptimization, so once it turns
                        // true each enclosing loop exits at its next condition check instead of
                        // finishing its range.
                        for (int s = 0; s < FLEXs.Count && !cancelOptimization; s++)
                        {
                            for (int ss = s + 1; (ss < FLEXs.Count) && !cancelOptimization; ss++)
                            {
                                for (int sss = ss + 1; (sss < FLEXs.Count) && !cancelOptimization; sss++)
                                {
                                    // Each budget check tests only the picks made by the outer
                                    // loops, so it cuts off the combinations built on an
                                    // over-budget partial lineup, and a cheaper FLEX candidate is
                                    // still tried after an expensive one.
                                    for (int ssss = sss + 1; (ssss < FLEXs.Count) && (Lineup.UnderBudget(budget, new Player[] { QBs[i], FLEXs[s], FLEXs[ss], FLEXs[sss] })) && !cancelOptimization; ssss++)
                                    {
                                        // The deepest budget check covers five of the six picks.
                                        // The full six-player lineup is not checked here; it goes
                                        // to AnalyzeLineup together with budget and minBudget.
                                        for (int sssss = ssss + 1; sssss < FLEXs.Count && (Lineup.UnderBudget(budget, new Player[] { QBs[i], FLEXs[s], FLEXs[ss], FLEXs[sss], FLEXs[ssss] })) && !cancelOptimization; sssss++)
                                        {
                                            // Array order follows slot order: the P1 pick first,
                                            // then the FLEX picks in list order.
                                            Lineup lineup = new Lineup(new Player[] { QBs[i], FLEXs[s], FLEXs[ss], FLEXs[sss], FLEXs[ssss], FLEXs[sssss] });

                                            // Apart from the lineup, every argument is passed
                                            // through unchanged from parameters or inherited
                                            // fields. The same call shape repeats in all seven
                                            // branches, so a signature change has to be made in
                                            // each of them.
                                            AnalyzeLineupResult result = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle,  lineupPositions,  ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable);
                                            // The block size is computed after AnalyzeLineup
                                            // returns, so it reflects lineupBlocks as it stands
                                            // after this lineup.
                                            ThrottleTaskStatus(result, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (league.Equals("NFL"))
                {
                    // Classic NFL template with nine slots: 1 P1, 2 RB, 3 WR, 1 TE, 1 FLEX, and 1
                    // from the P5 pair, which getPlayerList serves for DEF, DST and D. Each third
                    // argument equals the number of slots the loops below fill from that list.
                    List<Player> QBs = Utils.GetAutoFillPlayerList(selP1s, allP1s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> RBs = Utils.GetAutoFillPlayerList(selP2s, allP2s, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> WRs = Utils.GetAutoFillPlayerList(selP3s, allP3s, 3, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> TEs = Utils.GetAutoFillPlayerList(selP4s, allP4s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> FLEXs = Utils.GetAutoFillPlayerList(selFLEXs, allFLEXs, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> DSTs = Utils.GetAutoFillPlayerList(selP5s, allP5s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);


                    // Pruning begins at the second WR loop once four players are picked, and grows
                    // to seven picks at the FLEX loop; the DST loop runs unchecked. Example: if
                    // the QB, both RBs and the first WR already fail UnderBudget, no second WR,
                    // and so none of the deeper picks, is tried on that partial lineup.
                    for (int q = 0; q < QBs.Count && !cancelOptimization; q++)
                    {

                        for (int i = 0; i < RBs.Count && !cancelOptimization; i++)
                        {
                            // Same-list slots use ii = i + 1, so the two RBs are always distinct
                            // entries and each pair appears once, in list order.
                            for (int ii = i + 1; (ii < RBs.Count) && !cancelOptimization; ii++)
                            {
                                for (int t = 0; (t < WRs.Count) && !cancelOptimization; t++)
                                {
                                    for (int tt = t + 1; (tt < WRs.Count) && (Lineup.UnderBudget(budget, new Player[] { QBs[q], RBs[i], RBs[ii], WRs[t] })) && !cancelOptimization; tt++)
                                    {
                                        for (int ttt = tt + 1; (ttt < WRs.Count) && (Lineup.UnderBudget(budget, new Player[] { QBs[q], RBs[i], RBs[ii], WRs[t], WRs[tt] })) && !cancelOptimization; ttt++)
                                        {
                                            for (int d = 0; (d < TEs.Count) && (Lineup.UnderBudget(budget, new Player[] { QBs[q], RBs[i], RBs[ii], WRs[t], WRs[tt], WRs[ttt] })) && !cancelOptimization; d++)
                                            {
                                                // The TE and FLEX loops start at 0 because they
                                                // index lists of their own, so they carry no
                                                // ordering constraint relative to the RB and WR
                                                // indices.
                                                for (int dd = 0; (dd < FLEXs.Count) && (Lineup.UnderBudget(budget, new Player[] { QBs[q], RBs[i], RBs[ii], WRs[t], WRs[tt], WRs[ttt], TEs[d] })) && !cancelOptimization; dd++)
                                                {
                                                    for (int ddd = 0; ddd < DSTs.Count && !cancelOptimization; ddd++)
                                                    {
                                                        // Nine players in slot order QB, RB, RB, WR, WR, WR,
                                                        // TE, FLEX, DST.
                                                        Lineup lineup = new Lineup(new Player[] { QBs[q], RBs[i], RBs[ii], WRs[t], WRs[tt], WRs[ttt], TEs[d], FLEXs[dd], DSTs[ddd] });

                                                        AnalyzeLineupResult result = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle,  lineupPositions,  ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable);
                                                        ThrottleTaskStatus(result, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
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
                else if (league.Equals("CFL"))
                {
                    // CFL template with seven slots: 1 P1, 1 RB, 2 WR, 2 FLEX and 1 from the P5
                    // pair. With a single RB slot, that loop has no partner index.
                    List<Player> QBs = Utils.GetAutoFillPlayerList(selP1s, allP1s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> RBs = Utils.GetAutoFillPlayerList(selP2s, allP2s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> WRs = Utils.GetAutoFillPlayerList(selP3s, allP3s, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> FLEXs = Utils.GetAutoFillPlayerList(selFLEXs, allFLEXs, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> DSTs = Utils.GetAutoFillPlayerList(selP5s, allP5s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    // Loop nesting fixes the array order: QB, RB, WR, WR, FLEX, FLEX, DST.
                    for (int i = 0; i < QBs.Count && !cancelOptimization; i++)
                    {
                        for (int r = 0; r < RBs.Count && !cancelOptimization; r++)
                        {

                            for (int w = 0; w < WRs.Count && !cancelOptimization; w++)
                            {
                                for (int ww = w + 1; (ww < WRs.Count) && !cancelOptimization; ww++)
                                {
                                    // Pruning starts here at the first FLEX loop with four picks,
                                    // then checks five at the second FLEX loop. The FLEX pair uses
                                    // ff = f + 1 like the WR pair, so the two FLEX picks are
                                    // distinct entries.
                                    for (int f = 0; (f < FLEXs.Count) && (Lineup.UnderBudget(budget, new Player[] { QBs[i], RBs[r], WRs[w], WRs[ww] })) && !cancelOptimization; f++)
                                    {
                                        for (int ff = f + 1; (ff < FLEXs.Count) && (Lineup.UnderBudget(budget, new Player[] { QBs[i], RBs[r], WRs[w], WRs[ww], FLEXs[f]})) && !cancelOptimization; ff++)
                                        {
                                            for (int d = 0; (d < DSTs.Count) && !cancelOptimization; d++)
                                            {

                                                Lineup lineup = new Lineup(new Player[] { QBs[i], RBs[r], WRs[w], WRs[ww], FLEXs[f], FLEXs[ff], DSTs[d] });

                                                AnalyzeLineupResult result = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle,  lineupPositions,  ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable);
                                                ThrottleTaskStatus(result, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (league.Equals("CFB"))
                {
                    // College template with eight slots. The last slot, held in a variable named
                    // DSTs, draws from the P6 pair, which getPlayerList serves for "S-FLEX", not
                    // the P5 pair that NFL and CFL use.
                    List<Player> QBs = Utils.GetAutoFillPlayerList(selP1s, allP1s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> RBs = Utils.GetAutoFillPlayerList(selP2s, allP2s, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> WRs = Utils.GetAutoFillPlayerList(selP3s, allP3s, 3, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> FLEXs = Utils.GetAutoFillPlayerList(selFLEXs, allFLEXs, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> DSTs = Utils.GetAutoFillPlayerList(selP6s, allP6s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    for (int i = 0; i < QBs.Count && !cancelOptimization; i++)
                    {
                        for (int r = 0; r < RBs.Count && !cancelOptimization; r++)
                        {
                            for (int rr = r + 1; (rr < RBs.Count) && !cancelOptimization; rr++)
                            {
                                for (int w = 0; (w < WRs.Count) && !cancelOptimization; w++)
                                {
                                    for (int ww = w + 1; (ww < WRs.Count) && !cancelOptimization; ww++)
                                    {
                                        // Pruning starts with five picks at the third WR loop and
                                        // six at the FLEX loop; the last-slot loop is unchecked.
                                        for (int www = ww + 1; (www < WRs.Count) && (Lineup.UnderBudget(budget, new Player[] { QBs[i], RBs[r], RBs[rr], WRs[w], WRs[ww] })) && !cancelOptimization; www++)
                                        {
                                            for (int f = 0; (f < FLEXs.Count) && (Lineup.UnderBudget(budget, new Player[] { QBs[i], RBs[r], RBs[rr], WRs[w], WRs[ww], WRs[www] })) && !cancelOptimization; f++)
                                            {
                                                for (int d = 0; (d < DSTs.Count) && !cancelOptimization; d++)
                                                {

                                                    Lineup lineup = new Lineup(new Player[] { QBs[i], RBs[r], RBs[rr], WRs[w], WRs[ww], WRs[www], FLEXs[f], DSTs[d] });

                                                    AnalyzeLineupResult result = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle,  lineupPositions,  ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable);
                                                    ThrottleTaskStatus(result, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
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
            else if (fantasyOperator.Equals("FanDuel"))
            {
                // FanDuel showdown: one P1 slot plus four FLEX slots, five players in all. No loop
                // here calls UnderBudget, so every set of four distinct FLEX entries is analyzed;
                // with 10 FLEX candidates that is C(10,4) = 210 per P1 player.
                if (gameStyle.Equals("S"))
                {
                    List<Player> QBs = Utils.GetAutoFillPlayerList(selP1s, allP1s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> FLEXs = Utils.GetAutoFillPlayerList(selFLEXs, allFLEXs, 4, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    for (int i = 0; i < QBs.Count && !cancelOptimization; i++)
                    {
                        for (int s = 0; s < FLEXs.Count && !cancelOptimization; s++)
                        {
                            for (int ss = s + 1; (ss < FLEXs.Count) && !cancelOptimization; ss++)
                            {
                                for (int sss = ss + 1; (sss < FLEXs.Count) && !cancelOptimization; sss++)
                                {
                                    for (int ssss = sss + 1; ssss < FLEXs.Count && !cancelOptimization; ssss++)
                                    {
                                        Lineup lineup = new Lineup(new Player[] { QBs[i], FLEXs[s], FLEXs[ss], FLEXs[sss], FLEXs[ssss] });

                                        AnalyzeLineupResult result = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle,  lineupPositions,  ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable);
                                        ThrottleTaskStatus(result, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
                                    }
                                }
                            }
                        }
                    }
                }
                else if (league.Equals("NFL"))
                {
                    // Same nine-slot template, lists and pruning points as the DraftKings NFL
                    // branch, but written out separately, so a change to one is not picked up by
                    // the other.
                    List<Player> QBs = Utils.GetAutoFillPlayerList(selP1s, allP1s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> RBs = Utils.GetAutoFillPlayerList(selP2s, allP2s, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> WRs = Utils.GetAutoFillPlayerList(selP3s, allP3s, 3, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> TEs = Utils.GetAutoFillPlayerList(selP4s, allP4s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> FLEXs = Utils.GetAutoFillPlayerList(selFLEXs, allFLEXs, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> DSTs = Utils.GetAutoFillPlayerList(selP5s, allP5s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);


                    for (int q = 0; q < QBs.Count && !cancelOptimization; q++)
                    {
                        for (int i = 0; i < RBs.Count && !cancelOptimization; i++)
                        {
                            for (int ii = i + 1; (ii < RBs.Count) && !cancelOptimization; ii++)
                            {
                                for (int t = 0; (t < WRs.Count) && !cancelOptimization; t++)
                                {
                                    for (int tt = t + 1; (tt < WRs.Count) && (Lineup.UnderBudget(budget, new Player[] { QBs[q], RBs[i], RBs[ii], WRs[t] })) && !cancelOptimization; tt++)
                                    {
                                        for (int ttt = tt + 1; (ttt < WRs.Count) && (Lineup.UnderBudget(budget, new Player[] { QBs[q], RBs[i], RBs[ii], WRs[t], WRs[tt] })) && !cancelOptimization; ttt++)
                                        {
                                            for (int d = 0; (d < TEs.Count) && (Lineup.UnderBudget(budget, new Player[] { QBs[q], RBs[i], RBs[ii], WRs[t], WRs[tt], WRs[ttt] })) && !cancelOptimization; d++)
                                            {
                                                for (int dd = 0; (dd < FLEXs.Count) && (Lineup.UnderBudget(budget, new Player[] { QBs[q], RBs[i], RBs[ii], WRs[t], WRs[tt], WRs[ttt], TEs[d] })) && !cancelOptimization; dd++)
                                                {
                                                    for (int ddd = 0; ddd < DSTs.Count && !cancelOptimization; ddd++)
                                                    {
                                                        Lineup lineup = new Lineup(new Player[] { QBs[q], RBs[i], RBs[ii], WRs[t], WRs[tt], WRs[ttt], TEs[d], FLEXs[dd], DSTs[ddd] });

                                                        AnalyzeLineupResult result = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle,  lineupPositions,  ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable);
                                                        ThrottleTaskStatus(result, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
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
                else if (league.Equals("CFB"))
                {
                    // FanDuel college template with seven slots: 1 P1, 2 RB, 3 WR and 1 FLEX, with
                    // no P5 or P6 slot, unlike the DraftKings CFB branch. No FanDuel CFL branch
                    // exists, so that pairing builds nothing.
                    List<Player> QBs = Utils.GetAutoFillPlayerList(selP1s, allP1s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> RBs = Utils.GetAutoFillPlayerList(selP2s, allP2s, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> WRs = Utils.GetAutoFillPlayerList(selP3s, allP3s, 3, hasActiveSubscription, isFeedAvailable, maxPlayerCount);
                    List<Player> FLEXs = Utils.GetAutoFillPlayerList(selFLEXs, allFLEXs, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    for (int i = 0; i < QBs.Count && !cancelOptimization; i++)
                    {
                        for (int r = 0; r < RBs.Count && !cancelOptimization; r++)
                        {
                            for (int rr = r + 1; (rr < RBs.Count) && !cancelOptimization; rr++)
                            {
                                for (int w = 0; (w < WRs.Count) && !cancelOptimization; w++)
                                {
                                    // Pruning starts one pick earlier than in the DraftKings CFB
                                    // branch, at four picks on the second WR loop.
                                    for (int ww = w + 1; (ww < WRs.Count) && (Lineup.UnderBudget(budget, new Player[] { QBs[i], RBs[r], RBs[rr], WRs[w] })) && !cancelOptimization; ww++)
                                    {
                                        for (int www = ww + 1; (www < WRs.Count) && (Lineup.UnderBudget(budget, new Player[] { QBs[i], RBs[r], RBs[rr], WRs[w], WRs[ww] })) && !cancelOptimization; www++)
                                        {
                                            for (int d = 0; (d < FLEXs.Count) && !cancelOptimization; d++)
                                            {
                                                Lineup lineup = new Lineup(new Player[] { QBs[i], RBs[r], RBs[rr], WRs[w], WRs[ww], WRs[www], FLEXs[d] });

                                                AnalyzeLineupResult result = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle,  lineupPositions,  ignoreLineupPositions, requiredPlayerCount, somePlayerCount, lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable);
                                                ThrottleTaskStatus(result, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reached when the chosen branch finishes, after cancellation, or at once when no
            // branch matched; nothing further is reported from here.
            return;
        }

        /// <summary>
        /// Returns the list field itself, not a copy, so a caller that adds to or removes from it
        /// changes what the generator reads on its next run.
        /// </summary>
        public override List<Player> getPlayerList(string position, bool selected)
        {
            // Matching is on the stripped label, and the case labels below are exact,
            // case-sensitive strings.
            string strippedPos = Utils.StripPosition(position);
            switch (strippedPos)
            {
                // All captain-style labels share the P1 pair with QB, which is the pair the
                // showdown branches use for their single special slot.
                case "QB":
                case "CPT":
                case "CAPT":
                case "MVP":
                    if (selected) { return selP1s; }
                    else { return allP1s; }
                case "RB":
                    if (selected) { return selP2s; }
                    else { return allP2s; }
                case "WR":
                    if (selected) { return selP3s; } else { return allP3s; }
                case "TE":
                    if (selected) { return selP4s; } else { return allP4s; }
                // DEF, DST and D all map to P5, the pair that feeds the last slot in the NFL and
                // CFL templates.
                case "DEF":
                case "DST":
                case "D":
                    if (selected) { return selP5s; } else { return allP5s; }
                case "FLEX":
                case "AnyFLEX":
                    if (selected) { return selFLEXs; } else { return allFLEXs; }
                // S-FLEX maps to P6, the pair that feeds the last slot of the DraftKings CFB
                // template.
                case "S-FLEX":
                    if (selected) { return selP6s; } else { return allP6s; }
                // Any label not listed returns null instead of an empty list, so callers have to
                // handle null.
                default: return null;
            }
        }

        /// <summary>
        /// Showdown lineups use only the Sport rules. Classic lineups are judged here on the team
        /// summary alone: both operators need players from at least two games, and FanDuel also
        /// caps players from one team at four. Any other operator passes.
        /// </summary>
        override public Boolean validateLineup(String fantasyOperator, string gameStyle, string lineupPositions, Teams team, Lineup lineup)
        {
            if (gameStyle.Equals("S"))
            {
                return base.validateLineup(fantasyOperator, gameStyle, lineupPositions, team, lineup);
            }

            if (fantasyOperator.Equals("DraftKings"))
            {
                // GetNumGames of 1 (or 0) fails; 2 or more passes.
                if (team.GetNumGames() < 2) { return false; }
            }
            // A plain if rather than else-if, but the two operator strings cannot both match, so
            // at most one block runs.
            if (fantasyOperator.Equals("FanDuel"))
            {
                if (team.GetNumGames() < 2) { return false; }
                // Example: a lineup whose largest single-team count is 5 is rejected, while 4 is
                // allowed. DraftKings has no such cap here.
                if (team.GetMaxTeamPlayerCount() > 4) { return false; }
            }
            return true;
        }
    }
}
