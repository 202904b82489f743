/*
 * Holds one player's stats, salary, team, game and news fields, and renders them as HTML fragments
 * for list labels. The detailed constructor parses numeric text and reduces the raw game
 * description to an opponent marker through parseGameInfo and GetContest. The copy constructor
 * rebinds an existing player to a given league without parsing anything again. Required and
 * RequiredMode start as false and 1; Lineup reads them to count locks. Rendering asks the app
 * whether the player's league has an active subscription, and that decides whether an injury tag
 * follows the name.
 */
using System;

namespace IXMETO
{
    public class Player
    {
        public string ID { get; set; }

        public string IDName { get; set; }

        public string Name { get; set; }

        public string Position { get; set; }

        public float FPPG { get; set; }
        public string FPPGString { get { return Utils.formatPoints(FPPG); } }
        public int Salary { get; set; }
        public string SalaryString { get { return Utils.formatSalary(Salary); } }
        public string GameInfo { get; set; }

        public string TeamName { get; set; }

        public float ProjectedPoints { get; set; }
        public string ProjectedPointsString { get { return Utils.formatPoints(ProjectedPoints); } }
        public string InjuryStatus { get; set; }

        public string InjuryType { get; set; }

        public string Headline { get; set; }

        public string News { get; set; }

        public string Analysis { get; set; }

        public string NewsLastUpdated { get; set; }

        public bool Required { get; set; }

        public int RequiredMode { get; set; }
        /// <summary>
        /// Its Name is used in the subscription checks, so it must be set before any text method
        /// runs.
        /// </summary>
        public League league;

        public Player(League league, string id)
        {
            this.league = league;
            this.ID = id;
            this.IDName = "";
            this.Name = "";
            this.Position = "";
            this.GameInfo = "";
            this.TeamName = "";
            this.InjuryStatus = "";
            this.InjuryType = "";
            this.Headline = "";
            this.News = "";
            this.Analysis = "";
            this.NewsLastUpdated = "";
            this.Required = false;
            // With mode 1, a player later marked Required counts toward Lineup's someCount; only
            // mode 0 counts as required.
            this.RequiredMode = 1;
        }

        public Player(League league,
                string id,
                string name,
                string idName,
                string position,
                string fppg,
                string salary,
                string gameInfo,
                string teamName,
                string projectedPoints,
                string injuryStatus,
                string injuryType,
                string headline,
                string news,
                string analysis,
                string newsLastUpdated) {
            this.league = league;
            this.Name = name;
            // TeamName is set before GetContest runs below, because GetContest compares it with
            // the parsed teams.
            this.TeamName = teamName;
            this.ID = id;
            this.IDName = idName;
            this.Position = position;
            // Convert.ToSingle and Int32.Parse follow the current culture and throw on malformed
            // text, which aborts construction.
            this.FPPG = Convert.ToSingle(fppg);
            this.Salary = Int32.Parse(salary);
            this.GameInfo = GetContest(gameInfo);
            this.ProjectedPoints = Convert.ToSingle(projectedPoints);
            this.InjuryStatus = injuryStatus;
            this.InjuryType = injuryType;
            this.Headline = headline;
            this.News = news;
            this.Analysis = analysis;
            this.NewsLastUpdated = newsLastUpdated;
            this.Required = false;
            this.RequiredMode = 1;
        }

        /// <summary>
        /// Copies every field from the given player except league, which comes from the argument.
        /// </summary>
        public Player(League league, Player player) {
            this.league = league;
            this.Name = player.Name;
            this.TeamName = player.TeamName;
            this.ID = player.ID;
            this.IDName = player.IDName;
            this.Position = player.Position;
            this.FPPG = player.FPPG;
            this.Salary = player.Salary;
            // The copied GameInfo is already the opponent string, so it is not parsed again.
            this.GameInfo = player.GameInfo;
            this.ProjectedPoints = player.ProjectedPoints;
            this.InjuryStatus = player.InjuryStatus;
            this.InjuryType = player.InjuryType;
            this.Headline = player.Headline;
            this.News = player.News;
            this.Analysis = player.Analysis;
            this.NewsLastUpdated = player.NewsLastUpdated;
            this.Required = player.Required;
            this.RequiredMode = player.RequiredMode;
        }

        /// <summary>
        /// Both branches build the same layout. The subscription difference arrives through
        /// toNameString, which adds the injury tag.
        /// </summary>
        public string toString(bool nonBreaking = false)
        {
            if (! Utils.GetApp().HasActiveSubscription(league.Name))
            {
                return toBasicString(nonBreaking);
            }
            else
            {
                return toSubscriptionString(nonBreaking);
            }
        }

        private string toBasicString(bool nonBreaking = false)
        {
            // The result is the name, two spaces, the position, three spaces, the team name with
            // its spaces replaced, the opponent marker such as "@XYZ", three spaces, then the
            // formatted salary.
            return String.Format(toNameString(nonBreaking) + "&nbsp;&nbsp;" +
                         Position + "&nbsp;&nbsp;&nbsp;" +
                         TeamName.Replace(" ", "&nbsp") + GameInfo + "&nbsp;&nbsp;&nbsp;" +
                         SalaryString);
        }

        private string toSubscriptionString(bool nonBreaking = false)
        {
            return String.Format(toNameString(nonBreaking) + "&nbsp;&nbsp;" +
                         Position + "&nbsp;&nbsp;&nbsp;" +
                         TeamName.Replace(" ", "&nbsp") + GameInfo + "&nbsp;&nbsp;&nbsp;" +
                         SalaryString);
        }

        /// <summary>
        /// With a subscription the injury tag is appended. Without one only the name is returned,
        /// with spaces turned into &amp;nbsp; when nonBreaking is set.
        /// </summary>
        public string toNameString(bool nonBreaking = false)
        {
            if (Utils.GetApp().HasActiveSubscription(league.Name))
            {
                return toSubscriptionNameString(nonBreaking);
            }
            else
            {
                if (nonBreaking)
                {
                    return Name.Replace(" ", "&nbsp;") ?? "";
                }
                else
                {
                    return Name ?? "";
                }
            }
        }

        /// <summary>
        /// Gives the same result as toNameString for the same arguments.
        /// </summary>
        public string toNonBreakingNameString(bool nonBreaking = false)
        {
            if (Utils.GetApp().HasActiveSubscription(league.Name))
            {
                if (nonBreaking)
                {
                    return Name.Replace(" ", "&nbsp;") + toInjuryStatusString();
                }
                else
                {
                    return Name + toInjuryStatusString();
                }
            }
            else
            {
                if (nonBreaking)
                {
                    return Name.Replace(" ", "&nbsp;") ?? "";
                }
                else
                {
                    return Name ?? "";
                }
            }
        }

        private string toSubscriptionNameString(bool nonBreaking = false)
        {
            if (nonBreaking)
            {
                return Name.Replace(" ", "&nbsp;") + toInjuryStatusString();
            }
            else
            {
                return Name + toInjuryStatusString();
            }
        }

        public string toHeadlineString()
        {
            if (!String.IsNullOrEmpty(this.Headline))
            {
                // A non-empty headline is wrapped in blue italics; a null or empty headline yields
                // an empty string.
                return "<font color=\"blue\"><i>" + this.Headline + "</i></font>";
            }
            return "";
        }

        public string toSalaryString()
        {
            return "<b>" + SalaryString + "</b>";
        }

        public string toProjectedPointsString()
        {
            return "<b>" + ProjectedPointsString + "</b>";
        }

        public string toInjuryStatusString()
        {
            if (String.IsNullOrEmpty(this.InjuryStatus)) return "";
            // For example, an InjuryStatus of "Out" gives -<font color="red">[Out]</font>.
            return "-<font color=\"red\">[" + this.InjuryStatus + "]</font>"; 
        }

        public string toFullInjuryStatusString()
        {
            // The check uses InjuryStatus, but the bracketed text is InjuryType, so a type with no
            // status is never shown.
            if (String.IsNullOrEmpty(this.InjuryStatus)) return "";
            return "<font color=\"red\">[" + this.InjuryType + "]</font>";
        }

        /// <summary>
        /// Splits a game description into two team names. With "ABC@XYZ 07:00PM", the left part
        /// "ABC" comes first and the first word after the @, "XYZ", comes second. A " vs "
        /// separator is turned into @ first, so "ABC vs XYZ" parses the same way. Null or empty
        /// input gives two empty strings.
        /// </summary>
        private string[] parseGameInfo(string gameInfoDetails)
        {
            string homeTeam = "";
            string roadTeam = "";

            if (!String.IsNullOrEmpty(gameInfoDetails))
            {
                if (gameInfoDetails.Contains("@") || gameInfoDetails.Contains(" vs "))
                {
                    string[] tmpStrArray;
                    if (gameInfoDetails.Contains("@"))
                    {
                        tmpStrArray = gameInfoDetails.Split('@');
                    }
                    else
                    {
                        gameInfoDetails = gameInfoDetails.Replace(" vs ", "@");
                        tmpStrArray = gameInfoDetails.Split('@');
                    }

                    if (tmpStrArray.Length > 1)
                    {
                        homeTeam = tmpStrArray[0];
                        // Only the first space-delimited word of the right side is kept, which
                        // drops any time text; with several @ signs, only the first two pieces are
                        // used.
                        roadTeam = tmpStrArray[1].Split(' ')[0];
                    }
                    else
                    {
                        homeTeam = this.GameInfo;
                    }
                }
                else
                {
                    homeTeam = this.GameInfo;
                }
            }

            return new string[] { homeTeam, roadTeam };
        }

        /// <summary>
        /// Turns the parsed teams into the marker shown beside the team name.
        /// </summary>
        private string GetContest(string gameInfoDetails)
        {
            string[] gameInfo;
            string homeTeam;
            string roadTeam;
            string opponentTeam = "";

            gameInfo = parseGameInfo(gameInfoDetails);
            homeTeam = gameInfo[0];
            roadTeam = gameInfo[1];

            // Without a team name, the marker is always empty.
            if (!string.IsNullOrEmpty(this.TeamName))
            {
                if (!string.IsNullOrEmpty(homeTeam) && !string.IsNullOrEmpty(roadTeam))
                {
                    // For example, with "ABC@XYZ", a TeamName of "XYZ" gives "vABC", while "ABC"
                    // or any other name gives "@XYZ".
                    if (this.TeamName.Equals(roadTeam))
                    {
                        opponentTeam = "v" + homeTeam;
                    }
                    else
                    {
                        opponentTeam = "@" + roadTeam;
                    }
                }
                else
                {
                    // When only one team is known, that team is shown bare, and it is blanked when
                    // it is the player's own team.
                    if (!String.IsNullOrEmpty(homeTeam))
                        opponentTeam = homeTeam;
                    else
                        opponentTeam = roadTeam;

                    //don't display matching opponent team name
                    if (this.TeamName.Equals(opponentTeam))
                        opponentTeam = "";
                }
            }

            return opponentTeam;
        }
    }
}
