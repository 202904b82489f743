/*
 * Holds a league's name, colour and two Y/N-style flag strings, exposing the feed flag as a bool.
 */
using System;

namespace IXMETO
{
    public class League
    {
        public string Name { get; set; }
        public string LeagueColor { get; set; }
        public string HasFeed { get; set; }
        public string IsActive { get; set; }

        public League(string Name, string LeagueColor, string HasFeed, string IsActive)
        {
            this.Name = Name;
            this.LeagueColor = LeagueColor;
            this.HasFeed = HasFeed;
            this.IsActive = IsActive;
        }
        public bool IsFeedAvailable
        {
            // Ordinal, case-sensitive match, so only "Y" gives true; a null HasFeed throws
            // NullReferenceException.
            get { return this.HasFeed.Equals("Y"); }
        }
    }
}
