/*
 * Enumerates every candidate esports fantasy lineup for a chosen operator, game style and league,
 * and maps position labels to the player lists that the enumeration draws from.
 * LeagueLineupGenerator picks a branch by operator string, style code and league. It builds one
 * candidate list per roster slot through Utils.GetAutoFillPlayerList, then runs nested loops that
 * form each lineup, pass it to Utils.AnalyzeLineup and report progress through ThrottleTaskStatus.
 * The selected and full player lists, the cancelOptimization flag, minBudget and the lineup blocks
 * are inherited state that every branch reads. getPlayerList returns the list that a position
 * label fills, and validateLineup applies per-operator team and game-count rules to styles other
 * than single game.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IXMETO
{
    /// <summary>
    /// Esports variant of Sport that exposes the inherited P1 to P7 and FLEX list pairs through
    /// getPlayerList and walks those same lists in LeagueLineupGenerator.
    /// </summary>
    class ESports : Sport
    {
        /// <summary>
        /// Passes both arguments straight to Sport; the leagueName that validateLineup reads is
        /// inherited from Sport.
        /// </summary>
        public ESports(string fantasyOperator, string leagueName)
            : base(fantasyOperator, leagueName)
        {
        }

        /// <summary>
        /// Brute-force enumeration: after matching operator, style and league, it builds slot lists
        /// and nests one loop per roster slot. Slots that share one list, such as two MVPs or
        /// several FLEXes, use strictly increasing indices, so each unordered set of players is
        /// formed once and no index repeats within a lineup. An operator or league that matches no
        /// literal builds and analyzes nothing. The method returns nothing; progress goes out only
        /// through ThrottleTaskStatus and OnTaskStatus.
        /// </summary>
        public override void LeagueLineupGenerator(string fantasyOperator, string league, string gameStyle, int budget, string lineupPositions, int requiredPlayerCount, int somePlayerCount, Action<TaskStatus, AnalyzeLineupResult, int, int> OnTaskStatus)
        {
            // Running count shared by all branches. It is pre-incremented before each report, so
            // the first lineup is reported as 1 and the final value equals the number of lineups
            // passed to AnalyzeLineup.
            int numLineupsAnalyzed = 0;
            // string.Equals here is ordinal and case-sensitive, so operator, style and league
            // codes must match exactly; a null fantasyOperator throws NullReferenceException.
            if (fantasyOperator.Equals("DraftKings"))
            {
                // Style code "S" selects the single-game rosters; any other style value takes the
                // main-slate else branch.
                if (gameStyle.Equals("S"))
                {
                    // Single-game CS:GO draws both MVPs from one list and both FLEXes from
                    // another.
                    if (league.Equals("CSGO"))
                    {
                        //Single Game
                        //https://www.draftkings.com/help/rules/eSports#RulesContests
                        //2 MVPs, 2 FLEXs = 4 total
                        List<Player> eP1s = Utils.GetAutoFillPlayerList(selP1s, allP1s, 2, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // MVP (slots 2)
                        // The third argument is the number of slots this list must fill; the loops
                        // below pick exactly that many distinct indices from it.
                        List<Player> eFlexes = Utils.GetAutoFillPlayerList(selFLEXs, allFLEXs, 2, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // FLEX (slots 2)

                        // Cancellation is tested in every loop header, so setting
                        // cancelOptimization ends all four levels within one iteration instead of
                        // only the innermost one.
                        for (int i1 = 0; i1 < eP1s.Count && !cancelOptimization; i1++)
                        {
                            // i2 starts at i1 + 1, so the MVP picks form an unordered pair. With 4
                            // MVP candidates the pairs are (0,1), (0,2), (0,3), (1,2), (1,3) and
                            // (2,3), six in all, and no index fills both MVP slots.
                            for (int i2 = i1 + 1; i2 < eP1s.Count && !cancelOptimization; i2++)
                            {
                                // FLEX pairs use the same scheme independently of the MVP pair.
                                // With 5 FLEX candidates there are 10 pairs, so 6 × 10 = 60
                                // lineups reach AnalyzeLineup; fewer than 2 candidates in either
                                // list yields no lineups at all.
                                for (int i3 = 0; i3 < eFlexes.Count && !cancelOptimization; i3++)
                                {
                                    for (int i4 = i3 + 1; i4 < eFlexes.Count && !cancelOptimization; i4++)
                                    {
                                        // Array order follows slot order: both MVP picks, then
                                        // both FLEX picks.
                                        Lineup lineup = new Lineup(new Player[] { eP1s[i1], eP1s[i2], eFlexes[i3], eFlexes[i4] });
                                        // No budget gate runs in this branch, so every constructed
                                        // lineup is analyzed. budget and minBudget go to
                                        // AnalyzeLineup together with the block state and the
                                        // current value of cancelOptimization.
                                        AnalyzeLineupResult analyzeLineupResult = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount,
                                            lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization,hasActiveSubscription,isFeedAvailable);
                                        // Progress is reported after each lineup with the running
                                        // count and the combined block size from
                                        // Utils.calcTotalLineupBlockSize. How often the callback
                                        // actually fires is decided inside ThrottleTaskStatus.
                                        ThrottleTaskStatus(analyzeLineupResult, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
                                    }
                                }
                            }
                        }
                    }
                    }
                else
                {
                    // Main-slate League of Legends has seven one-player positions, each from its
                    // own list, so every index starts at 0. Before pruning, the lineup count is
                    // the product of the seven list sizes; for example, 3 candidates per slot
                    // gives 3^7 = 2187.
                    if (league.Equals("LOL"))
                    {
                        //Main Slate League of Legends
                        //https://www.draftkings.com/help/rules/eSports#RulesContests
                        //1 MVP, 1 STAR, 1 Jungle, 1 MID, 1 ADC, 1 Support, 1 Team = 7 total
                        List<Player> eP1s = Utils.GetAutoFillPlayerList(selP1s, allP1s, 1, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // MVP (slots 1)
                        List<Player> eP2s = Utils.GetAutoFillPlayerList(selP2s, allP2s, 1, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // STAR (slots 1)
                        List<Player> eP3s = Utils.GetAutoFillPlayerList(selP3s, allP3s, 1, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // Jungle (slots 1)
                        List<Player> eP4s = Utils.GetAutoFillPlayerList(selP4s, allP4s, 1, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // MID (slots 1)
                        List<Player> eP5s = Utils.GetAutoFillPlayerList(selP5s, allP5s, 1, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // ADC (slots 1)
                        List<Player> eP6s = Utils.GetAutoFillPlayerList(selP6s, allP6s, 1, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // Support (slots 1)
                        // The Team slot comes last, both in the loop nest and in the lineup array.
                        List<Player> eP7s = Utils.GetAutoFillPlayerList(selP7s, allP7s, 1, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // Team (slots 1)

                        // The outer four loops are never pruned; budget pruning starts only once
                        // four players are fixed.
                        for (int i1 = 0; i1 < eP1s.Count && !cancelOptimization; i1++)
                        {
                            for (int i2 = 0; i2 < eP2s.Count && !cancelOptimization; i2++)
                            {
                                for (int i3 = 0; i3 < eP3s.Count && !cancelOptimization; i3++)
                                {
                                    for (int i4 = 0; i4 < eP4s.Count && !cancelOptimization; i4++)
                                    {
                                        // The budget check sits in the loop condition but depends
                                        // only on the four outer picks. It either lets the whole
                                        // i5 loop run or stops it before its first pass, which
                                        // skips every completion of that prefix. For example, if
                                        // UnderBudget is false for the four picks, none of the
                                        // eP5s × eP6s × eP7s lineups beneath them is built. The
                                        // skip is sound only if adding a player never lowers the
                                        // total, and a new array is allocated for each check.
                                        for (int i5 = 0; i5 < eP5s.Count && Lineup.UnderBudget(budget, new Player[] { eP1s[i1], eP2s[i2], eP3s[i3], eP4s[i4] }) && !cancelOptimization; i5++)
                                        {
                                            // Same gate one level deeper, with five picks. It is
                                            // re-evaluated each time i6 advances, although its
                                            // inputs stay fixed for the whole loop.
                                            for (int i6 = 0; i6 < eP6s.Count && Lineup.UnderBudget(budget, new Player[] { eP1s[i1], eP2s[i2], eP3s[i3], eP4s[i4], eP5s[i5] }) && !cancelOptimization; i6++)
                                            {
                                                // The Team slot is not gated; every team candidate
                                                // is tried once the six players pass both checks.
                                                for (int i7 = 0; i7 < eP7s.Count && !cancelOptimization; i7++)
                                                {
                                                    // Seven players in slot order: MVP, STAR, Jungle,
                                                    // MID, ADC, Support, Team.
                                                    Lineup lineup = new Lineup(new Player[] { eP1s[i1], eP2s[i2], eP3s[i3], eP4s[i4], eP5s[i5], eP6s[i6], eP7s[i7] });
                                                    AnalyzeLineupResult analyzeLineupResult = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount,
                                                        lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization,hasActiveSubscription,isFeedAvailable);
                                                    // The count is incremented only for lineups that
                                                    // were actually built, so pruned prefixes do not
                                                    // advance it.
                                                    ThrottleTaskStatus(analyzeLineupResult, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (league.Equals("CSGO"))
                    {
                        //Main Slate CS:GO
                        //https://www.draftkings.com/help/rules/eSports#RulesContests
                        //1 MVP ($7,000), 5 FLEX ($26,000) = 6 total
                        List<Player> eP1s = Utils.GetAutoFillPlayerList(selP1s, allP1s, 1, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // MVP (slots 1)
                        // Five FLEX slots come from one list, chosen as a strictly increasing
                        // index quintuple i2 < i3 < i4 < i5 < i6. With 8 FLEX candidates that
                        // gives C(8,5) = 56 FLEX sets per MVP candidate.
                        List<Player> eFlexes = Utils.GetAutoFillPlayerList(selFLEXs, allFLEXs, 5, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // FLEX (slots 5)

                        for (int i1 = 0; i1 < eP1s.Count && !cancelOptimization; i1++)
                        {
                            // Unlike the MVP loop, i2 starts at 0 and each deeper FLEX index
                            // starts one past its parent, so a FLEX index never repeats within a
                            // lineup.
                            for (int i2 = 0; i2 < eFlexes.Count && !cancelOptimization; i2++)
                            {
                                for (int i3 = i2 + 1; i3 < eFlexes.Count && !cancelOptimization; i3++)
                                {
                                    for (int i4 = i3 + 1; i4 < eFlexes.Count && !cancelOptimization; i4++)
                                    {
                                        // Prune after the MVP and three FLEXes: a false
                                        // UnderBudget skips every remaining fourth and fifth FLEX
                                        // choice for that prefix. Because i5 starts past i4, this
                                        // loop also runs zero times once i4 reaches the last
                                        // index.
                                        for (int i5 = i4 + 1; i5 < eFlexes.Count && Lineup.UnderBudget(budget, new Player[] { eP1s[i1], eFlexes[i2], eFlexes[i3], eFlexes[i4] }) && !cancelOptimization; i5++)
                                        {
                                            // The last FLEX loop has no gate; the complete
                                            // lineup's budget goes to AnalyzeLineup along with the
                                            // lineup itself.
                                            for (int i6 = i5 + 1; i6 < eFlexes.Count && !cancelOptimization; i6++)
                                            {
                                                // The lineup holds six players: the MVP first, then
                                                // the five FLEX picks in ascending index order.
                                                Lineup lineup = new Lineup(new Player[] { eP1s[i1], eFlexes[i2], eFlexes[i3], eFlexes[i4], eFlexes[i5], eFlexes[i6] });
                                                AnalyzeLineupResult analyzeLineupResult = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount,
                                                    lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization,hasActiveSubscription,isFeedAvailable);
                                                ThrottleTaskStatus(analyzeLineupResult, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                else if (leagueName.Equals("RL"))
                    {
                        //Main Slate Rocket League
                        //https://www.draftkings.com/help/rules/eSports#RulesContests
                        //2 MVPs ($12,000), 2 FLEXs ($8,000) = 4 total
                        List<Player> eP1s = Utils.GetAutoFillPlayerList(selP1s, allP1s, 2, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // MVP (slots 2)
                        List<Player> eFlexes = Utils.GetAutoFillPlayerList(selFLEXs, allFLEXs, 2, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // FLEX (slots 2)

                        // Rocket League uses the same shape as single-game CS:GO: two MVPs and two
                        // FLEXes, each as an unordered pair, with no budget gate.
                        for (int i1 = 0; i1 < eP1s.Count && !cancelOptimization; i1++)
                        {
                            for (int i2 = i1 + 1; i2 < eP1s.Count && !cancelOptimization; i2++)
                            {
                                for (int i3 = 0; i3 < eFlexes.Count && !cancelOptimization; i3++)
                                {
                                    for (int i4 = i3 + 1; i4 < eFlexes.Count && !cancelOptimization; i4++)
                                    {
                                        Lineup lineup = new Lineup(new Player[] { eP1s[i1], eP1s[i2], eFlexes[i3], eFlexes[i4] });
                                        AnalyzeLineupResult analyzeLineupResult = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount,
                                        lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization,hasActiveSubscription,isFeedAvailable);
                                        // Reported the same way as the other branches, so the
                                        // count keeps running across whichever branch executes.
                                        ThrottleTaskStatus(analyzeLineupResult, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
                                    }
                                }
                            }
                        }
                    }
                }
                // COD roster: one MVP, four FLEXes as an increasing index quadruple, and one Team.
                // With 6 FLEX candidates that gives C(6,4) = 15 FLEX sets for each MVP and Team
                // pick.
                if (league.Equals("COD"))
                {
                    //Main Slate COD
                    //https://www.draftkings.com/help/rules/eSports#RulesContests
                    //1 MVP ($6,500), 4 FLEXs ($27,000), 1 Team ($6,000) = 6 total
                    List<Player> eP1s = Utils.GetAutoFillPlayerList(selP1s, allP1s, 1, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // MVP (slots 1)
                    // Four FLEX slots, so the loops below nest four FLEX indices under the single
                    // MVP index.
                    List<Player> eFlexes = Utils.GetAutoFillPlayerList(selFLEXs, allFLEXs, 4, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // FLEX (slots 4)
                    List<Player> eP7s = Utils.GetAutoFillPlayerList(selP7s, allP7s, 1, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // Team (slots 1)

                    for (int i1 = 0; i1 < eP1s.Count && !cancelOptimization; i1++)
                    {
                        for (int i2 = 0; i2 < eFlexes.Count && !cancelOptimization; i2++)
                        {
                            for (int i3 = i2 + 1; i3 < eFlexes.Count && !cancelOptimization; i3++)
                            {
                                for (int i4 = i3 + 1; i4 < eFlexes.Count && !cancelOptimization; i4++)
                                {
                                    // Gate after the MVP plus three FLEXes, as in CS:GO. A failing
                                    // prefix skips both the fourth FLEX loop and the Team loop
                                    // nested inside it.
                                    for (int i5 = i4 + 1; i5 < eFlexes.Count && Lineup.UnderBudget(budget, new Player[] { eP1s[i1], eFlexes[i2], eFlexes[i3], eFlexes[i4] }) && !cancelOptimization; i5++)
                                    {
                                        // Team picks come from a separate list, so this index
                                        // starts at 0 regardless of the FLEX indices.
                                        for (int i6 = 0; i6 < eP7s.Count && !cancelOptimization; i6++)
                                        {
                                            // Six players: MVP, four FLEXes in ascending index
                                            // order, then Team.
                                            Lineup lineup = new Lineup(new Player[] { eP1s[i1], eFlexes[i2], eFlexes[i3], eFlexes[i4], eFlexes[i5], eP7s[i6] });
                                            AnalyzeLineupResult analyzeLineupResult = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount,
                                                    lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization,hasActiveSubscription,isFeedAvailable);
                                            ThrottleTaskStatus(analyzeLineupResult, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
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
                // The second operator uses the same style code; its single-game branch handles
                // only League of Legends.
                if (gameStyle.Equals("S"))
                {
                    // Single-game League of Legends: MVP and STAR come from separate lists, and
                    // three FLEXes form an increasing triple.
                    if (league.Equals("LOL"))
                    {
                        //Single Game League of Legends
                        //https://www.fanduel.com/contests/rules/3tibllxh
                        //1 MVP (FAB 9), 1 STAR (FAB 8), 3 FLEXs (FAB 21) = 5 total
                        List<Player> eP1s = Utils.GetAutoFillPlayerList(selP1s, allP1s, 1, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // MVP (slots 1)
                        List<Player> eP2s = Utils.GetAutoFillPlayerList(selP2s, allP2s, 1, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // STAR (slots 1)
                        // Three FLEX slots; with 6 FLEX candidates there are C(6,3) = 20 FLEX sets
                        // for each MVP and STAR pair.
                        List<Player> eFlexes = Utils.GetAutoFillPlayerList(selFLEXs, allFLEXs, 3, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // FLEX (slots 3)

                        // This branch has no budget gate, so every MVP × STAR × FLEX-triple
                        // combination is analyzed.
                        for (int i1 = 0; i1 < eP1s.Count && !cancelOptimization; i1++)
                        {
                            for (int i2 = 0; i2 < eP2s.Count && !cancelOptimization; i2++)
                            {
                                for (int i3 = 0; i3 < eFlexes.Count && !cancelOptimization; i3++)
                                {
                                    // i4 and i5 each start one past the previous FLEX index, so
                                    // the triple is unordered and has no repeats.
                                    for (int i4 = i3 + 1; i4 < eFlexes.Count && !cancelOptimization; i4++)
                                    {
                                        for (int i5 = i4 + 1; i5 < eFlexes.Count && !cancelOptimization; i5++)
                                        {
                                            // Five players: MVP, STAR, then the three FLEX picks.
                                            Lineup lineup = new Lineup(new Player[] { eP1s[i1], eP2s[i2], eFlexes[i3], eFlexes[i4], eFlexes[i5] });
                                            AnalyzeLineupResult analyzeLineupResult = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount,
                                                lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization,hasActiveSubscription,isFeedAvailable);
                                            ThrottleTaskStatus(analyzeLineupResult, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Main-slate League of Legends for this operator builds the same seven-slot
                    // roster and uses the same loop nest as the other operator's branch.
                    if (league.Equals("LOL"))
                    {
                        //Main Slate League of Legends
                        //https://www.fanduel.com/contests/rules/z4i6x5gc
                        //1 MVP, 1 STAR, 1 Jungle, 1 MID, 1 ADC, 1 Support, 1 Team = 7 total
                        List<Player> eP1s = Utils.GetAutoFillPlayerList(selP1s, allP1s, 1, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // MVP (slots 1)
                        List<Player> eP2s = Utils.GetAutoFillPlayerList(selP2s, allP2s, 1, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // STAR (slots 1)
                        List<Player> eP3s = Utils.GetAutoFillPlayerList(selP3s, allP3s, 1, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // Jungle (slots 1)
                        List<Player> eP4s = Utils.GetAutoFillPlayerList(selP4s, allP4s, 1, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // MID (slots 1)
                        List<Player> eP5s = Utils.GetAutoFillPlayerList(selP5s, allP5s, 1, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // ADC (slots 1)
                        List<Player> eP6s = Utils.GetAutoFillPlayerList(selP6s, allP6s, 1, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // Support (slots 1)
                        List<Player> eP7s = Utils.GetAutoFillPlayerList(selP7s, allP7s, 1, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // Team (slots 1)

                        for (int i1 = 0; i1 < eP1s.Count && !cancelOptimization; i1++)
                        {
                            for (int i2 = 0; i2 < eP2s.Count && !cancelOptimization; i2++)
                            {
                                for (int i3 = 0; i3 < eP3s.Count && !cancelOptimization; i3++)
                                {
                                    for (int i4 = 0; i4 < eP4s.Count && !cancelOptimization; i4++)
                                    {
                                        // The same four-player budget gate: a failing prefix skips
                                        // all ADC, Support and Team choices beneath it.
                                        for (int i5 = 0; i5 < eP5s.Count && Lineup.UnderBudget(budget, new Player[] { eP1s[i1], eP2s[i2], eP3s[i3], eP4s[i4] }) && !cancelOptimization; i5++)
                                        {
                                            // The five-player gate cuts off the Support and Team
                                            // loops when the ADC pick pushes the prefix past
                                            // budget.
                                            for (int i6 = 0; i6 < eP6s.Count && Lineup.UnderBudget(budget, new Player[] { eP1s[i1], eP2s[i2], eP3s[i3], eP4s[i4], eP5s[i5] }) && !cancelOptimization; i6++)
                                            {
                                                for (int i7 = 0; i7 < eP7s.Count && !cancelOptimization; i7++)
                                                {
                                                    Lineup lineup = new Lineup(new Player[] { eP1s[i1], eP2s[i2], eP3s[i3], eP4s[i4], eP5s[i5], eP6s[i6], eP7s[i7] });
                                                    AnalyzeLineupResult analyzeLineupResult = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount,
                                                        lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization,hasActiveSubscription,isFeedAvailable);
                                                    // The running count continues from zero here,
                                                    // because only one operator branch runs per call.
                                                    ThrottleTaskStatus(analyzeLineupResult, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // This is tested after the LOL branch; since league can equal at most one
                    // literal, at most one of the two builds lineups.
                    if (league.Equals("CSGO"))
                    {
                        //Main Slate CS:GO
                        //https://www.fanduel.com/contests/rules/z4i6x5gc
                        //1 MVP (FAB 9), 4 FLEXs (FAB 21), 1 Team (FAB 15) = 6 total
                        List<Player> eP1s = Utils.GetAutoFillPlayerList(selP1s, allP1s, 1, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // MVP (slots 1)
                        // Four FLEX slots plus a separate Team list, giving a six-player lineup.
                        List<Player> eFlexes = Utils.GetAutoFillPlayerList(selFLEXs, allFLEXs, 4, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // FLEX (slots 4)
                        List<Player> eP7s = Utils.GetAutoFillPlayerList(selP7s, allP7s, 1, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // Team (slots 1)

                        for (int i1 = 0; i1 < eP1s.Count && !cancelOptimization; i1++)
                        {
                            for (int i2 = 0; i2 < eFlexes.Count && !cancelOptimization; i2++)
                            {
                                for (int i3 = i2 + 1; i3 < eFlexes.Count && !cancelOptimization; i3++)
                                {
                                    for (int i4 = i3 + 1; i4 < eFlexes.Count && !cancelOptimization; i4++)
                                    {
                                        // Gate after the MVP plus three FLEXes; a false result
                                        // skips the fourth FLEX and every Team pick for that
                                        // prefix.
                                        for (int i5 = i4 + 1; i5 < eFlexes.Count && Lineup.UnderBudget(budget, new Player[] { eP1s[i1], eFlexes[i2], eFlexes[i3], eFlexes[i4] }) && !cancelOptimization; i5++)
                                        {
                                            // Team candidates are walked in full for each
                                            // surviving MVP and FLEX set.
                                            for (int i6 = 0; i6 < eP7s.Count && !cancelOptimization; i6++)
                                            {
                                                Lineup lineup = new Lineup(new Player[] { eP1s[i1], eFlexes[i2], eFlexes[i3], eFlexes[i4], eFlexes[i5], eP7s[i6] });
                                                AnalyzeLineupResult analyzeLineupResult = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount,
                                                    lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization,hasActiveSubscription,isFeedAvailable);
                                                ThrottleTaskStatus(analyzeLineupResult, ++numLineupsAnalyzed, Utils.calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // COD for this operator has seven players: MVP, five FLEXes as an increasing
                // quintuple, and Team. Budget is checked twice, after three FLEXes and again after
                // four.
                if (league.Equals("COD"))
                {
                    //Main Slate COD
                    //https://www.fanduel.com/contests/rules/z4i6x5gc
                    //1 MVP (FAB 9), 5 FLEXs (FAB 26), 1 Team (FAB 15) = 7 total
                    List<Player> eP1s = Utils.GetAutoFillPlayerList(selP1s, allP1s, 1, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // MVP (slots 1)
                    // Five FLEX slots; with 7 FLEX candidates there are C(7,5) = 21 FLEX sets per
                    // MVP and Team pick before pruning.
                    List<Player> eFlexes = Utils.GetAutoFillPlayerList(selFLEXs, allFLEXs, 5, hasActiveSubscription,isFeedAvailable, maxPlayerCount); // FLEX (slots 5)
                    List<Player> eP7s = Utils.GetAutoFillPlayerList(selP7s, allP7s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount); // Team (slots 1)

                    for (int i1 = 0; i1 < eP1s.Count && !cancelOptimization; i1++)
                    {
                        for (int i2 = 0; i2 < eFlexes.Count && !cancelOptimization; i2++)
                        {
                            for (int i3 = i2 + 1; i3 < eFlexes.Count && !cancelOptimization; i3++)
                            {
                                for (int i4 = i3 + 1; i4 < eFlexes.Count && !cancelOptimization; i4++)
                                {
                                    // First gate: MVP plus three FLEXes. A failing prefix skips
                                    // the fourth and fifth FLEX and the Team loops.
                                    for (int i5 = i4 + 1; i5 < eFlexes.Count && Lineup.UnderBudget(budget, new Player[] { eP1s[i1], eFlexes[i2], eFlexes[i3], eFlexes[i4] }) && !cancelOptimization; i5++)
                                    {
                                        // Second gate: the check is repeated with the fourth FLEX
                                        // added, so a prefix that passed at three FLEXes can still
                                        // cut off its fifth-FLEX and Team loops.
                                        for (int i6 = i5 + 1; i6 < eFlexes.Count && Lineup.UnderBudget(budget, new Player[] { eP1s[i1], eFlexes[i2], eFlexes[i3], eFlexes[i4], eFlexes[i5] }) && !cancelOptimization; i6++)
                                        {
                                            // The Team loop is not gated.
                                            for (int i7 = 0; i7 < eP7s.Count && !cancelOptimization; i7++)
                                            {
                                                // Seven players: MVP, five FLEXes in ascending index
                                                // order, then Team.
                                                Lineup lineup = new Lineup(new Player[] { eP1s[i1], eFlexes[i2], eFlexes[i3], eFlexes[i4], eFlexes[i5], eFlexes[i6], eP7s[i7] });
                                                AnalyzeLineupResult analyzeLineupResult = Utils.AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount,
                                                    lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization,hasActiveSubscription,isFeedAvailable);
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

        /// <summary>
        /// Maps a position label, after Utils.StripPosition, to one of eight list pairs: the
        /// selected list when selected is true, otherwise the full list. Several labels alias one
        /// slot: "MVP" and "CPT" give the P1 pair, "STAR" and "TOP" the P2 pair. The inherited list
        /// itself is returned, so a caller's changes affect what LeagueLineupGenerator later passes
        /// to GetAutoFillPlayerList. Example: ("SUP", false) returns allP6s.
        /// </summary>
        public override List<Player> getPlayerList(string position, bool selected)
        {
            // A switch on a string compares ordinally and case-sensitively; a null from
            // StripPosition matches no case and falls to default.
            switch (Utils.StripPosition(position))
            {
                case "MVP":
                case "CPT":
                    return (selected ? selP1s : allP1s);
                case "STAR":
                case "TOP":
                    return (selected ? selP2s : allP2s);
                // "Jungle" and "JNG" both map to the P3 pair; the generator reads that pair as its
                // Jungle slot.
                case "Jungle":
                case "JNG":
                    return (selected ? selP3s : allP3s);
                case "MID":
                    return (selected ? selP4s : allP4s);
                case "ADC":
                    return (selected ? selP5s : allP5s);
                case "Support":
                case "SUP":
                    return (selected ? selP6s : allP6s);
                // Both spellings of Team map to the P7 pair, which the generator uses for every
                // Team slot.
                case "Team":
                case "TEAM":
                    return (selected ? selP7s : allP7s);
                // "P", "Player", "UTIL" and "FLEX" all map to the FLEX pair that the shared-list
                // slots above draw from.
                case "P":
                case "Player":
                case "UTIL":
                case "FLEX":
                    return (selected ? selFLEXs : allFLEXs);
                // An unknown label returns null, so callers must check the result before using it.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns false as soon as a rule fails, and true otherwise. Single-game style defers
        /// entirely to Sport.validateLineup. Other styles key off the stored leagueName, not a
        /// per-call league, and read their counts from the Teams object; an operator string that
        /// matches neither branch passes every lineup.
        /// </summary>
        public override bool validateLineup(string fantasyOperator, string gameStyle, string lineupPositions, Teams team, Lineup lineup)
        {
            if (gameStyle.Equals("S"))
            {
                // The base check is the only one applied to style "S"; none of the per-league
                // rules below run for it.
                return base.validateLineup(fantasyOperator, gameStyle, lineupPositions, team, lineup);
            }
            // Under this operator, a league with no branch below, such as RL, passes unchecked.
            if (fantasyOperator.Equals("DraftKings"))
            {
                //DRAFTKINGS https://www.draftkings.com/help/rules/esports
                if (leagueName.Equals("LOL"))
                {
                    // Player Pool is constructed from Two Teams
                    if (team.GetNumGames() < 2)
                        return false;

                    //no more than 4 players from the same team if two teams are represented in the lineup
                    if (team.GetMaxTeamPlayerCount() > 4)
                    {
                        // The League of Legends limit is 4, so a GetMaxTeamPlayerCount of 5 fails
                        // and 4 passes.
                        return false;
                    }
                }
                else if (leagueName.Equals("CSGO") || leagueName.Equals("COD"))
                {
                    // CS:GO and COD use a tighter cap of 3. A value of 4 returns false, and 3
                    // passes.
                    if (team.GetMaxTeamPlayerCount() > 3)
                    {
                        return false;
                    }
                }
            }
            else if (fantasyOperator.Equals("FanDuel"))
            {
                // Under this operator the game-count rule applies to every league and runs before
                // any league-specific check.
                if (team.GetNumGames() < 2)
                    return false;

                if (leagueName.Equals("LOL") || leagueName.Equals("COD"))
                {
                    // For LOL and COD, team.GetCount() must be at least 3; CS:GO under this
                    // operator has only the game-count rule.
                    if (team.GetCount() < 3)
                    {
                        return false;
                    }
                }
            }
            // Reached when no rule rejected the lineup, including operators or leagues that have
            // no rules.
            return true;
        }
    }
}
