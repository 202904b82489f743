/*
 * Models one generated lineup: an array of players with summed salary, FPPG and projected points,
 * counts of locked players, a checked flag and a random ID. The totals are summed once in the
 * constructors, so later changes to the players are not reflected. The text forms join player
 * names into HTML fragments for display, and saveLineupAsIDString produces a compact ID string.
 * The static helpers UnderBudget and HasDuplicatePlayer check a set of players.
 */
using System;
using System.Collections.Generic;

namespace IXMETO
{
    public class Lineup
    {
        /// <summary>
        /// The display and save methods read players[0], so the array must hold at least one
        /// player.
        /// </summary>
        public Player[] players;
        /// <summary>
        /// Counts Required players whose RequiredMode is 0; Required players with any other mode
        /// count toward someCount.
        /// </summary>
        public int requiredCount;
        public int someCount;
        public string ID { get; set; }
        public float FPPG { get; set; }
        public string FPPGString { get { return Utils.formatPoints(FPPG); } }
        public int Salary { get; set; }
        public string SalaryString { get { return Utils.formatSalary(Salary); } }
        public float ProjectedPoints { get; set; }
        public string ProjectedPointsString { get { return Utils.formatPoints(ProjectedPoints); } }
        public bool isChecked;

        public Lineup(params Player[] players)
        : this(false, players)
        {
        }

        public Lineup(bool isChecked, params Player[] players)
        {
            // A fresh GUID gives every lineup a distinct ID even for identical players.
            this.ID = Guid.NewGuid().ToString();
            this.isChecked = isChecked;
            this.players = players;
            this.Salary = 0;
            this.ProjectedPoints = 0.0f;
            this.FPPG = 0.0f;
            this.requiredCount = 0;
            this.someCount = 0;
            // For example, players with salaries 8000, 6500 and 5500 give a Salary of 20000. If
            // the first is Required with mode 0 and the second Required with mode 1, requiredCount
            // is 1 and someCount is 1.
            for (int i = 0; i < this.players.Length; ++i)
            {
                this.Salary += players[i].Salary;
                this.ProjectedPoints += players[i].ProjectedPoints;
                this.FPPG += players[i].FPPG;
                if (players[i].Required)
                {
                    if (players[i].RequiredMode == 0)
                    {
                        ++this.requiredCount;
                    }
                    else
                    {
                        ++this.someCount;
                    }
                }
            }
        }

        /// <summary>
        /// The totals come from the players, but requiredCount and someCount are stored from the
        /// arguments.
        /// </summary>
        public Lineup(bool isChecked, int requiredCount, int someCount, params Player[] players)
        {
            this.ID = Guid.NewGuid().ToString();
            this.isChecked = isChecked;
            this.players = players;
            this.Salary = 0;
            this.ProjectedPoints = 0.0f;
            this.FPPG = 0.0f;
            this.requiredCount = requiredCount;
            this.someCount = someCount;
            for (int i = 0; i < this.players.Length; ++i)
            {
                this.Salary += players[i].Salary;
                this.ProjectedPoints += players[i].ProjectedPoints;
                this.FPPG += players[i].FPPG;
                if (players[i].Required)
                {
                    if (players[i].RequiredMode == 0)
                    {
                        ++requiredCount;
                    }
                    else
                    {
                        ++someCount;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the names only, separated by commas.
        /// </summary>
        public string toString() 
        {
            string lineup;

            lineup = players[0].toNameString();
            for (int i = 1; i < players.Length; i++)
            {
                lineup += ", " + players[i].toNameString();
            }
            return lineup;
        }

        public string toFullString()
        {
            string lineup;

            lineup = players[0].toNameString();
            for (int i = 1; i < players.Length; i++)
            {
                lineup += ", " + players[i].toNameString();
            }
            // Salary and FPPG are always appended in bold.
            lineup += " <b>" + SalaryString + "</b> &nbsp;&nbsp;FPPG:&nbsp;<b>" + FPPGString + "</b>";
            // Projected points appear only when the app reports an active subscription for the
            // first player's league.
            if (Utils.GetApp().HasActiveSubscription(players[0].league.Name))
            {
                lineup += " &nbsp;&nbsp;PROJ:&nbsp;<b>" + ProjectedPointsString + "</b>";
            }
            if (AppSettings.DebugModeEnabled)
            {
                // Shows the sum of both lock counts; for example, requiredCount 2 and someCount 1
                // show LOCKS: 3.
                lineup += String.Format(" &nbsp;&nbsp;LOCKS:&nbsp;<b>{0}</b>", requiredCount + someCount);
            }
            return lineup;
        }

        public string toShortString()
        {
            string lineup;

            lineup = players[0].toNameString();
            for (int i = 1; i < players.Length; i++)
            {
                lineup += ", " + players[i].toNameString();
            }

            // The short form keeps only the names and the bold salary.
            lineup += " &nbsp;&nbsp;<b>" + SalaryString + "</b>";
            return lineup;
        }

        private string GetLastName(string playerName)
        {
            int index;
            
            index = playerName.IndexOf(' ');
            if (index != -1)
            {
                return playerName.Substring(index + 1);
            }
            else 
            {
                return playerName;
            }
        }
        public string saveLineupAsIDString()
        {
            string lineup;

            lineup = players[0].ID;
            for (int i = 1; i < players.Length; i++)
            {
                lineup += "," + players[i].ID;
            }
            // For example, IDs a, b and c, checked, with counts 1 and 0 give "a,b,c~True~1~0"; the
            // bool formats as True or False.
            lineup += string.Format("~{0}~{1}~{2}", isChecked, requiredCount, someCount);
            return lineup;
        }

        public static bool UnderBudget(int budget, params Player[] playerList)
        {
            int curSalary;

            curSalary = 0;
            // A duplicate player fails the check before any salaries are summed.
            if (Lineup.HasDuplicatePlayer(playerList)) return false;
            for (int i = 0; i < playerList.Length; i++)
            {
                curSalary += playerList[i].Salary;
            }
            // The budget is an exclusive limit: with a budget of 50000, a total of 50000 fails and
            // 49900 passes.
            if (curSalary >= budget) return false;
            return true;
        }

        public static bool HasDuplicatePlayer(Player[] playerList)
        {
            List<string> players;

            // Players match by ID alone, so two Player objects with the same ID count as
            // duplicates.
            players = new List<string>();
            for (int i = 0; i < playerList.Length; i++)
            {
                if (players.Contains(playerList[i].ID))
                {
                    return true;
                }
                else
                {
                    players.Add(playerList[i].ID);
                }
            }
            return false;
        }
    }
}
