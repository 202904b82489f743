/*
 * Describes one slate: its remote and local file names, title, game style, and an expiration time
 * parsed from fixed-position text. The local name defaults to the file name part of the remote
 * path. Sort orders slates by expiration time and fits the Comparison delegate shape for list
 * sorting.
 */
using System;
using System.IO;

namespace IXMETO
{
    public class Slate
    {
        public string RemoteFilename;
        public string LocalFilename;
        public string Title;
        public DateTime ExpirationDate;
        public string GameStyle;

        public Slate(string sourceFilename, string localFilename, string title, string expirationDate, string gameStyle)
        {
            this.RemoteFilename = sourceFilename;
            this.LocalFilename = localFilename;
            this.Title = title;
            this.ExpirationDate = ParseExpirationDate(expirationDate);
            this.GameStyle = gameStyle;

            // A null or empty local name falls back to the remote file name; for example,
            // "data/main.csv" becomes "main.csv".
            if (string.IsNullOrEmpty(LocalFilename))
            {
                LocalFilename = Path.GetFileName(RemoteFilename);
            }
        }

        public string toString()
        {
            return Title;
        }

        /// <summary>
        /// Earlier expirations sort first, and equal times return 0.
        /// </summary>
        public static int Sort(Slate game1, Slate game2)
        {
            try
            {
                if (game1.ExpirationDate > game2.ExpirationDate)
                    return 1;
                else if (game1.ExpirationDate < game2.ExpirationDate)
                    return -1;
                else
                    return 0;
            }
            catch
            {
                // Any exception, such as one from a null slate, reports the first argument as the
                // greater.
                return 1;
            }
        }

        /// <summary>
        /// Expects fixed positions "MM/dd/yyyy hh:mm" with optional AM/PM, e.g. "03/14/2021 07:30
        /// PM" gives 19:30. 12 PM stays 12, and 12 AM becomes 0.
        /// </summary>
        private DateTime ParseExpirationDate(string expirationDate)
        {
            int hour;

            // The hour sits at index 11. Input too short for the fixed positions, or with
            // non-digits there, throws before any date is built.
            hour = Int32.Parse(expirationDate.Substring(11,2));
            if (expirationDate.Contains("PM") && hour > 0 && hour < 12)
            {
                hour += 12;
            }
            else if (expirationDate.Contains("AM") && hour == 12)
            {
                hour = 0;
            }
            // The month comes from index 0, the day from 3, the year from 6 and the minutes from
            // 14. Seconds are always 0, and DateTime's constructor throws for an impossible date
            // such as month 13.
            return new DateTime(Int32.Parse(expirationDate.Substring(6, 4)), Int32.Parse(expirationDate.Substring(0, 2)), Int32.Parse(expirationDate.Substring(3, 2)), hour, Int32.Parse(expirationDate.Substring(14, 2)), 0);
        }
    }
}
