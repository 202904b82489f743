/*
 * Tallies players per team name and collects distinct game descriptions as players are added.
 * Callers can then read the largest per-team count, the number of distinct games and the number of
 * teams.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace IXMETO
{
    public class Teams
    {
        private Dictionary<string, int> teamList = new Dictionary<string, int>();
        private List<string> gameList = new List<string>();

        public void Add(Player player)
        {
            if (teamList.ContainsKey(player.TeamName))
            {
                teamList[player.TeamName]++;
            }
            else
            {
                teamList.Add(player.TeamName, 1);
            }
            // Games are kept distinct by their exact GameInfo string.
            if (!gameList.Contains(player.GameInfo))
            {
                gameList.Add(player.GameInfo);
            }
        }

        public int GetMaxTeamPlayerCount()
        {
            var max = 0;
            // For example, three players from one team and two from another give 3; with no
            // players the result is 0.
            teamList.ForEach(kvp =>
            {
                if (kvp.Value > max)
                    max = kvp.Value;
            });
            return max;
        }
        public int GetNumGames()
        {
            return gameList.Count;
        }
        public int GetCount()
        {
            return teamList.Count;
        }
    }
}
