/*
 * Builds every baseball fantasy lineup that fits the chosen operator, game style and league,
 * scores each one with AnalyzeLineup and reports progress through a callback. getPlayerList and
 * validateLineup supply the position pools and per-team limits for baseball. The generator reads
 * paired pools (selP1s/allP1s through selP7s/allP7s, plus selFLEXs/allFLEXs), and getPlayerList
 * hands out those same pools by position label, so both must agree on which pool backs which slot.
 * Each branch builds its slot candidates with GetAutoFillPlayerList and then enumerates them in
 * nested loops. Every loop re-checks the shared cancelOptimization flag, and UnderBudget checks on
 * partial lineups cut off whole groups of completions.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Timers;
using System.Threading.Tasks;
using static IXMETO.Utils;

namespace IXMETO
{
    /// <summary>
    /// Baseball version of Sport: it overrides lineup generation, the position-to-pool lookup and
    /// lineup validation, and passes construction straight to the base.
    /// </summary>
    class Baseball : Sport
    {
        public Baseball(string fantasyOperator, string leagueName) : base(fantasyOperator, leagueName)
        {
        }

        /// <summary>
        /// Searches every lineup combination exhaustively; nothing is returned. Results come only
        /// through AnalyzeLineup, which gets lineupBlocks and the other shared state, and through
        /// ThrottleTaskStatus, which forwards progress to OnTaskStatus. fantasyOperator picks
        /// FanDuel or DraftKings, and gameStyle "S" picks the short format. For FanDuel outside
        /// "S", league picks MLB or KBO. Any other operator, or a FanDuel league other than MLB or
        /// KBO outside "S", produces no lineups and makes no callbacks.
        /// </summary>
        public override void LeagueLineupGenerator(string fantasyOperator, string league, string gameStyle, int budget, string lineupPositions, int requiredPlayerCount, int somePlayerCount, Action<TaskStatus, AnalyzeLineupResult, int, int> OnTaskStatus)
        {
            // Counts every combination handed to AnalyzeLineup, rejected ones included. It is
            // pre-incremented, so the first report carries 1.
            int totalLineupCount = 0;

            if (fantasyOperator.Equals("FanDuel"))
            {
                // FanDuel "S": one player from the P1 pool, one from the P2 pool and three
                // distinct players from the FLEX pool, for five in all.
                if(gameStyle.Equals("S"))
                {
                    // In every branch, the third argument to GetAutoFillPlayerList equals the
                    // number of players the lineup takes from that pool. Here it is 1 for each
                    // single slot and 3 for FLEX.
                    List<Player> C1s = GetAutoFillPlayerList(
                        selP1s, allP1s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    List<Player> C2s = GetAutoFillPlayerList(
                        selP2s, allP2s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    List<Player> FLEXs = GetAutoFillPlayerList(
                        selFLEXs, allFLEXs, 3, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    // cancelOptimization appears in every loop condition. Once it becomes true,
                    // each loop exits at its next check and the whole search unwinds without
                    // building further lineups.
                    for (int i = 0; i < C1s.Count && cancelOptimization != true; i++)
                    {
                        for (int j = 0; j < C2s.Count && cancelOptimization != true; j++)
                        {
                            for (int k = 0; k < FLEXs.Count && cancelOptimization != true; k++)
                            {
                                // Starting l at k+1 and m at l+1 picks each set of three FLEX
                                // players once, in increasing index order, so reordered copies of
                                // the same trio are never built. With 4 FLEX candidates the
                                // triples are (0,1,2), (0,1,3), (0,2,3) and (1,2,3). With 2 P1 and
                                // 3 P2 candidates that gives 2*3*4 = 24 lineups.
                                for (int l = k + 1; l < FLEXs.Count && cancelOptimization != true; l++)
                                {
                                    for (int m = l + 1; m < FLEXs.Count && cancelOptimization != true; m++)
                                    {
                                        // The array order sets the slot order that validateLineup
                                        // relies on when it skips the first two entries.
                                        Lineup lineup = new Lineup(new Player[] {
                                                            C1s[i],
                                                            C2s[j],
                                                            FLEXs[k],
                                                            FLEXs[l],
                                                            FLEXs[m]
                                                        }
                                        );
                                        // Every lineup goes through AnalyzeLineup with the same
                                        // budget, minBudget, block and subscription state. Any
                                        // filtering or storing happens there, not in these loops.
                                        AnalyzeLineupResult lineupResult = AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount,
                                            lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable);
                                        // Reports the result, the running count and the value from
                                        // calcTotalLineupBlockSize on every iteration. Deciding
                                        // how often OnTaskStatus is actually invoked is left to
                                        // ThrottleTaskStatus.
                                        ThrottleTaskStatus(lineupResult, ++totalLineupCount, calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
                                    }
                                }
                            }
                        }
                    }
                }
                else if (league.Equals("MLB"))
                {
                    // FanDuel MLB: one player each from the P1, P2, P4, P5 and P6 pools, three
                    // distinct players from P7, and one from FLEX, for nine in all.
                    List<Player> Ps = GetAutoFillPlayerList(
                        selP1s, allP1s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    List<Player> CIFs = GetAutoFillPlayerList(
                        selP2s, allP2s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    List<Player> SSs = GetAutoFillPlayerList(
                        selP4s, allP4s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    List<Player> OFs = GetAutoFillPlayerList(
                        selP5s, allP5s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    List<Player> UTILs = GetAutoFillPlayerList(
                        selP6s, allP6s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    // P7 feeds three lineup slots, so 3 is requested. The n, p, q loops below take
                    // increasing indexes from this list.
                    List<Player> ALLs = GetAutoFillPlayerList(
                        selP7s, allP7s, 3, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    List<Player> FLEXs = GetAutoFillPlayerList(
                        selFLEXs, allFLEXs, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    for (int i = 0; i < Ps.Count && cancelOptimization != true; i++)
                    {
                        for (int j = 0; j < CIFs.Count && cancelOptimization != true; j++)
                        {
                            for (int k = 0; k < SSs.Count && cancelOptimization != true; k++)
                            {
                                for (int l = 0; l < OFs.Count && cancelOptimization != true; l++)
                                {
                                    // This UnderBudget test uses only the outer four players, so
                                    // it gives the same answer on every m iteration. When those
                                    // four are already rejected, no UTIL candidate is tried, and
                                    // every deeper combination under them is skipped.
                                    for (int m = 0; m < UTILs.Count && Lineup.UnderBudget(budget,
                                                new Player[] { Ps[i], CIFs[j], SSs[k], OFs[l] }) && cancelOptimization != true; m++)
                                    {
                                        // Each deeper gate adds the player chosen one level up. A
                                        // partial lineup that fails UnderBudget therefore cuts off
                                        // its subtree at the earliest level where it fails.
                                        for (int n = 0; n < ALLs.Count &&
                                                    Lineup.UnderBudget(budget,
                                                    new Player[] { Ps[i], CIFs[j], SSs[k], OFs[l], UTILs[m] })
                                                    && cancelOptimization != true; n++)
                                        {
                                            // p starts after n and q starts after p, so each trio
                                            // from the P7 pool is enumerated exactly once.
                                            for (int p = n + 1; p < ALLs.Count &&
                                                        Lineup.UnderBudget(budget,
                                                        new Player[] { Ps[i], CIFs[j], SSs[k], OFs[l], UTILs[m], ALLs[n] })
                                                        && cancelOptimization != true; p++)
                                            {
                                                for (int q = p + 1; q < ALLs.Count &&
                                                            Lineup.UnderBudget(budget,
                                                            new Player[] { Ps[i], CIFs[j], SSs[k], OFs[l], UTILs[m], ALLs[n], ALLs[p] })
                                                            && cancelOptimization != true; q++)
                                                {
                                                    // The FLEX loop has no budget gate. Full-budget
                                                    // checks on the finished nine-player lineup are left
                                                    // to AnalyzeLineup.
                                                    for (int r = 0; r < FLEXs.Count &&
                                                                cancelOptimization != true; r++)
                                                    {
                                                        // The first two entries are the P1 and P2 picks.
                                                        // validateLineup leaves these two out of its
                                                        // per-team count.
                                                        Lineup lineup = new Lineup(new Player[] {
                                                                    Ps[i],
                                                                    CIFs[j],
                                                                    SSs[k],
                                                                    OFs[l],
                                                                    UTILs[m],
                                                                    ALLs[n],
                                                                    ALLs[p],
                                                                    ALLs[q],
                                                                    FLEXs[r]
                                                                }
                                                        );
                                                        AnalyzeLineupResult lineupResult = AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions,
                                                            ignoreLineupPositions, requiredPlayerCount, somePlayerCount,
                                                            lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount,
                                                            maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable);
                                                        ThrottleTaskStatus(lineupResult, ++totalLineupCount, calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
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
                else if (league.Equals("KBO"))
                {
                    // FanDuel KBO: one P1 player, two distinct P2 players, two distinct P7 players
                    // and two distinct FLEX players, for seven in all.
                    List<Player> Ps = GetAutoFillPlayerList(
                        selP1s, allP1s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    List<Player> C1s = GetAutoFillPlayerList(
                        selP2s, allP2s, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    List<Player> OFs = GetAutoFillPlayerList(
                        selP7s, allP7s, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    List<Player> FLEXs = GetAutoFillPlayerList(
                        selFLEXs, allFLEXs, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    for (int i = 0; i < Ps.Count && cancelOptimization != true; i++)
                    {
                        for (int j = 0; j < C1s.Count && cancelOptimization != true; j++)
                        {
                            // k starts after j, so each pair from the P2 pool appears once. For
                            // example, 3 candidates give the pairs (0,1), (0,2) and (1,2).
                            for (int k = j + 1; k < C1s.Count && cancelOptimization != true; k++)
                            {
                                for (int l = 0; l < OFs.Count && cancelOptimization != true; l++)
                                {
                                    // This gate checks the four players chosen so far before any
                                    // second P7 player is tried.
                                    for (int m = l + 1; m < OFs.Count && Lineup.UnderBudget(budget,
                                            new Player[] { Ps[i], C1s[j], C1s[k], OFs[l] })
                                             && cancelOptimization != true; m++)
                                    {
                                        // This gate covers all five non-FLEX players. The final p
                                        // loop adds the second FLEX player without a further
                                        // budget check.
                                        for (int n = 0; n < FLEXs.Count && Lineup.UnderBudget(budget,
                                                  new Player[] { Ps[i], C1s[j], C1s[k], OFs[l], OFs[m] })
                                                  && cancelOptimization != true; n++)
                                        {
                                            for (int p = n + 1; p < FLEXs.Count && cancelOptimization != true; p++)
                                            {
                                                Lineup lineup = new Lineup(new Player[] {
                                                                    Ps[i],
                                                                    C1s[j],
                                                                    C1s[k],
                                                                    OFs[l],
                                                                    OFs[m],
                                                                    FLEXs[n],
                                                                    FLEXs[p]
                                                                }
                                                        );
                                                AnalyzeLineupResult lineupResult = AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount,
                                                    lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable);
                                                ThrottleTaskStatus(lineupResult, ++totalLineupCount, calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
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
                // DraftKings "S": one P1 player plus five distinct players from the FLEX pool, for
                // six in all.
                if (gameStyle.Equals("S"))
                {
                    List<Player> Ps = GetAutoFillPlayerList(
                        selP1s, allP1s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    // Five lineup slots come from this one list. The j..n loops take strictly
                    // increasing indexes, so each five-player set is tried once. With 6 candidates
                    // that is 6 sets per P1 player.
                    List<Player> Us = GetAutoFillPlayerList(
                        selFLEXs, allFLEXs, 5, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    for (int i = 0; i < Ps.Count && cancelOptimization != true; i++)
                    {
                        for (int j = 0; j < Us.Count && cancelOptimization != true; j++)
                        {
                            for (int k = j + 1; k < Us.Count && cancelOptimization != true; k++)
                            {
                                for (int l = k + 1; l < Us.Count && cancelOptimization != true; l++)
                                {
                                    // This gate tests the P1 player plus the first three FLEX
                                    // picks. If they fail UnderBudget, no fourth or fifth pick is
                                    // built for them.
                                    for (int m = l + 1; m < Us.Count && Lineup.UnderBudget(budget,
                                                new Player[] { Ps[i], Us[j], Us[k], Us[l] })
                                                && cancelOptimization != true; m++)
                                    {
                                        for (int n = m + 1; n < Us.Count && cancelOptimization != true; n++)
                                        {
                                            Lineup lineup = new Lineup(new Player[] {
                                                                Ps[i],
                                                                Us[j],
                                                                Us[k],
                                                                Us[l],
                                                                Us[m],
                                                                Us[n]
                                                        }
                                                );
                                            AnalyzeLineupResult lineupResult = AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount,
                                                lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable);
                                            ThrottleTaskStatus(lineupResult, ++totalLineupCount, calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // DraftKings outside "S": two distinct P1 players, one player each from P2
                    // through P6, and three distinct P7 players, for ten in all. getPlayerList
                    // maps these pools to P/SP, C, 1B, 2B, 3B, SS and OF.
                    List<Player> Ps = GetAutoFillPlayerList(
                        selP1s, allP1s, 2, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    List<Player> C1s = GetAutoFillPlayerList(
                        selP2s, allP2s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    List<Player> C2s = GetAutoFillPlayerList(
                        selP3s, allP3s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    List<Player> C3s = GetAutoFillPlayerList(
                        selP4s, allP4s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    List<Player> C4s = GetAutoFillPlayerList(
                        selP5s, allP5s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    List<Player> C5s = GetAutoFillPlayerList(
                        selP6s, allP6s, 1, hasActiveSubscription, isFeedAvailable, maxPlayerCount);

                    List<Player> C6s = GetAutoFillPlayerList(
                        selP7s, allP7s, 3, hasActiveSubscription, isFeedAvailable, maxPlayerCount);


                    // Candidate lists are fixed before the loops start. Changes to the pools
                    // during the search do not reach this enumeration.
                    for (int i = 0; i < Ps.Count && cancelOptimization != true; i++)
                    {
                        // j starts after i, so each pair of P1 players is built once. The two
                        // picks fill lineup slots 0 and 1, which validateLineup leaves out of its
                        // per-team limit.
                        for (int j = i + 1; j < Ps.Count && cancelOptimization != true; j++)
                        {
                            for (int k = 0; k < C1s.Count && cancelOptimization != true; k++)
                            {
                                for (int p = 0; p < C2s.Count && cancelOptimization != true; p++)
                                {
                                    // Budget gates begin once four players are chosen and move one
                                    // level deeper with each extra pick. The last P7 pick, l2, is
                                    // not gated.
                                    for (int q = 0; q < C3s.Count && Lineup.UnderBudget(budget,
                                                  new Player[] { Ps[i], Ps[j], C1s[k], C2s[p] }) && cancelOptimization != true; q++)
                                    {
                                        for (int r = 0; r < C4s.Count && Lineup.UnderBudget(budget,
                                                      new Player[] { Ps[i], Ps[j], C1s[k], C2s[p], C3s[q] })
                                                      && cancelOptimization != true; r++)
                                        {
                                            for (int i2 = 0; i2 < C5s.Count && Lineup.UnderBudget(budget,
                                                          new Player[] { Ps[i], Ps[j], C1s[k], C2s[p], C3s[q], C4s[r] })
                                                          && cancelOptimization != true; i2++)
                                            {
                                                for (int j2 = 0; j2 < C6s.Count && Lineup.UnderBudget(budget,
                                                          new Player[] { Ps[i], Ps[j], C1s[k], C2s[p], C3s[q], C4s[r], C5s[i2] })
                                                              && cancelOptimization != true; j2++)
                                                {
                                                    // k2 and l2 follow j2 in increasing order, so each
                                                    // trio of P7 players is built once. With 4
                                                    // candidates that gives 4 trios per outer
                                                    // combination.
                                                    for (int k2 = j2 + 1; k2 < C6s.Count && Lineup.UnderBudget(budget,
                                                              new Player[] { Ps[i], Ps[j], C1s[k], C2s[p], C3s[q], C4s[r], C5s[i2],
                                                                                       C6s[j2] })
                                                              && cancelOptimization != true; k2++)
                                                    {
                                                        for (int l2 = k2 + 1; l2 < C6s.Count && cancelOptimization != true; l2++)
                                                        {
                                                            // Slot order is the two P1 picks, then P2 through
                                                            // P6, then the three P7 picks.
                                                            Lineup lineup = new Lineup(new Player[] {
                                                                    Ps[i],
                                                                    Ps[j],
                                                                    C1s[k],
                                                                    C2s[p],
                                                                    C3s[q],
                                                                    C4s[r],
                                                                    C5s[i2],
                                                                    C6s[j2],
                                                                    C6s[k2],
                                                                    C6s[l2]
                                                                    }
                                                            );
                                                            AnalyzeLineupResult lineupResult = AnalyzeLineup(this, fantasyOperator, gameStyle, lineupPositions, ignoreLineupPositions, requiredPlayerCount, somePlayerCount,
                                                                lineup, budget, minBudget, lineupBlocks, currentLineupBlockCount, maxUniqueLineupPoints, cancelOptimization, hasActiveSubscription, isFeedAvailable);
                                                            ThrottleTaskStatus(lineupResult, ++totalLineupCount, calcTotalLineupBlockSize(lineupBlocks, currentLineupBlockCount), OnTaskStatus);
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
        }


        /// <summary>
        /// Maps a position label to one of the paired pools. selected picks the sel list, otherwise
        /// the all list is returned. The label is first passed through Utils.StripPosition, and
        /// only the stripped form is matched. Labels that share a case share the same list object.
        /// </summary>
        public override List<Player> getPlayerList(string position, bool selected)
        {
            switch (Utils.StripPosition(position))
            {
                // CPT, P, SP, FLEX and MVP all map to the P1 pools. FLEX here does not map to the
                // FLEX pools. Only UTIL maps to those.
                case "CPT":
                case "P":
                case "SP":
                case "FLEX":
                case "MVP":
                    return selected ? this.selP1s : this.allP1s;
                case "C-1B":
                case "STAR":
                case "C":
                case "IF":
                    return selected ? this.selP2s : this.allP2s;
                case "1B":
                    return selected ? this.selP3s : this.allP3s;
                case "2B":
                    return selected ? this.selP4s : this.allP4s;
                case "3B":
                    return selected ? this.selP5s : this.allP5s;
                case "SS":
                    return selected ? this.selP6s : this.allP6s;
                case "OF":
                    return selected ? this.selP7s : this.allP7s;
                case "UTIL":
                    return selected ? this.selFLEXs : this.allFLEXs;
                // An unrecognised label returns null rather than an empty list, so callers must
                // check for null before using the result.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Game style "S" defers entirely to the base check. For other styles, the only rule
        /// applied is a per-team cap on every player after the first two slots. The cap is 5 for
        /// DraftKings and 4 for FanDuel, judged by Teams.GetMaxTeamPlayerCount. Any other operator
        /// passes.
        /// </summary>
        public override bool validateLineup(string fantasyOperator, string gameStyle, string lineupPositions, Teams team, Lineup lineup)
        {
            bool bValid = true;

            // This return also means none of the per-team limits below apply to "S" lineups.
            if (gameStyle.Equals("S"))
            {
                return base.validateLineup(fantasyOperator, gameStyle, lineupPositions, team, lineup);
            }
            if (fantasyOperator.Equals("DraftKings"))
            {
                // The Teams collection is rebuilt for every lineup. Only lineup.players from index
                // 2 onward are added. In the DraftKings ten-player layout those first two entries
                // are the two P1 picks.
                Teams _team = new Teams();
                // If cancelOptimization becomes true partway through, the loop stops adding
                // players. The limit is then judged on the players added so far.
                for (int i = 2; i < lineup.players.Length && cancelOptimization != true; i++)
                {
                    _team.Add(lineup.players[i]);
                }
                // The check fails only when the count exceeds 5, so a lineup with exactly 5
                // counted players from one team still passes.
                if (_team.GetMaxTeamPlayerCount() > 5)
                {
                    return false;
                }
            }
            else if (fantasyOperator.Equals("FanDuel"))
            {
                // FanDuel skips the same first two slots. In its MLB layout those are the P1 and
                // P2 picks, and in KBO the P1 pick and the first P2 pick.
                Teams _team = new Teams();
                for (int i = 2; i < lineup.players.Length && cancelOptimization != true; i++)
                {
                    _team.Add(lineup.players[i]);
                }
                // FanDuel's cap is one lower than DraftKings': a count of 5 fails here, while 4
                // passes.
                if (_team.GetMaxTeamPlayerCount() > 4)
                {
                    return false;
                }
            }
            // bValid is not changed above, so reaching this line always returns true.
            return bValid;
        }
    }
}
