/*
 * Adds Sort overloads to player and lineup lists that choose a comparison from an enum key and
 * sort the list in place through List<T>.Sort. Numeric keys put the highest value first. Text keys
 * on players run in ascending, culture-sensitive order. A key with no matching case leaves the
 * list as it was. Because List<T>.Sort is not stable, items with equal keys may come out in any
 * order.
 */
using System.Collections.Generic;

namespace IXMETO
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Called as playerList.Sort(key). No List&lt;T&gt;.Sort overload takes a PlayerSortKey, so
        /// the call reaches this method, and the inner Sort calls with a delegate bind to the
        /// list's own Sort(Comparison&lt;T&gt;) rather than back here.
        /// </summary>
        public static void Sort(this List<Player> playerList, PlayerSortKey sortKey)
        {
            switch (sortKey)
            {
                case PlayerSortKey.Salary:
                {
                    playerList.Sort(
                        delegate(Player player1, Player player2)
                        {
                            // Returning -1 when the first salary is larger puts higher salaries
                            // first, for example 9000 before 7500.
                            if (player1.Salary > player2.Salary) return -1;
                            else if (player1.Salary < player2.Salary) return 1;
                            else return 0;
                        }
                     );
                    break;
                }

                case PlayerSortKey.Name:
                {
                    playerList.Sort(
                        delegate(Player player1, Player player2)
                        {
                            // Ascending by name through string.CompareTo, which compares using the
                            // current culture.
                            return (player1.Name.CompareTo(player2.Name));
                        }
                     );
                    break;
                }

                case PlayerSortKey.ProjectedPoints:
                {
                    playerList.Sort(
                        delegate(Player player1, Player player2)
                        {
                            if (player1.ProjectedPoints > player2.ProjectedPoints) return -1;
                            else if (player1.ProjectedPoints < player2.ProjectedPoints) return 1;
                            else return 0;
                        }
                     );
                    break;
                }
                
                case PlayerSortKey.FPPG:
                {
                    playerList.Sort(
                        delegate(Player player1, Player player2)
                        {
                            // FPPG and projected points follow the same descending pattern as
                            // salary.
                            if (player1.FPPG > player2.FPPG) return -1;
                            else if (player1.FPPG < player2.FPPG) return 1;
                            else return 0;
                        }
                     );
                    break;
                }

                case PlayerSortKey.Team:
                {
                    playerList.Sort(
                        delegate(Player player1, Player player2)
                        {
                            // Sorting by team name in ascending order places players of the same
                            // team next to each other.
                            return (player1.TeamName.CompareTo(player2.TeamName));
                        }
                     );
                    break;
                }

                // Any other key leaves the list order unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// Dispatches the same way as the player overload, but every lineup key sorts in descending
        /// order.
        /// </summary>
        public static void Sort(this List<Lineup> lineupList, LineupSortKey sortKey)
        {
            switch (sortKey)
            {
                case LineupSortKey.Locks:
                    {
                        lineupList.Sort(
                            delegate (Lineup lineup1, Lineup lineup2)
                            {
                                // Ranks by the sum of requiredCount and someCount, so a lineup
                                // with 2 and 1 (total 3) comes before one with 1 and 1 (total 2),
                                // and lineups with equal totals count as equal.
                                if (lineup1.requiredCount + lineup1.someCount > lineup2.requiredCount + lineup2.someCount) return -1;
                                else if (lineup1.requiredCount + lineup1.someCount < lineup2.requiredCount + lineup2.someCount) return 1;
                                else return 0;
                            }
                         );
                        break;
                    }

                case LineupSortKey.Salary:
                {
                    lineupList.Sort(
                        delegate(Lineup lineup1, Lineup lineup2)
                        {
                            if (lineup1.Salary > lineup2.Salary) return -1;
                            else if (lineup1.Salary < lineup2.Salary) return 1;
                            else return 0;
                        }
                     );
                    break;
                }

                case LineupSortKey.FPPG:
                {
                    lineupList.Sort(
                        delegate(Lineup lineup1, Lineup lineup2)
                        {
                            if (lineup1.FPPG > lineup2.FPPG) return -1;
                            else if (lineup1.FPPG < lineup2.FPPG) return 1;
                            else return 0;
                        }
                     );
                    break;
                }

                case LineupSortKey.ProjectedPoints:
                {
                    lineupList.Sort(
                        delegate(Lineup lineup1, Lineup lineup2)
                        {
                            if (lineup1.ProjectedPoints > lineup2.ProjectedPoints) return -1;
                            else if (lineup1.ProjectedPoints < lineup2.ProjectedPoints) return 1;
                            else return 0;
                        }
                     );
                    break;
                }

                // Any lineup key other than these four leaves the order unchanged.
                default:
                    break;
            }
        }
    }
}
