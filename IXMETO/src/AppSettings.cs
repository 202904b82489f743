/*
 * Keeps the app's tunable options as static properties. The static constructor reads them once
 * from a name=value settings file, and Save writes them back. Both directions use reflection over
 * the public static properties, so a new bool or int property is saved and loaded with no extra
 * code. When no settings file exists yet, LoadSettings fills in fixed defaults instead.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace IXMETO
{
    public static class AppSettings
    {
        public static int LineupUniqueness { set; get; }
        public static int MinimumLineupTotalSalary { set; get; }
        public static bool ShowSingleGameSlates { set; get; }
        public static bool StackLineupEnabled { set; get; }
        public static int MaxAutoSelectPlayerPoolSize { set; get; }
        public static bool DebugModeEnabled { set; get; }
        public static int SelectTopCount { set; get; }
        public static int SelectRandomCount { set; get; }
        public static bool UserRated { set; get; }
        public static int BulletinBoardNotice { set; get; }
        public static int RequiredMode { set; get; }

        static AppSettings()
        {
            LoadSettings();
        }

        /// <summary>
        /// Writes one Name=Value line per property using ToString, so a bool is stored as True or
        /// False, which Convert.ToBoolean reads back. The directory is created first because
        /// File.WriteAllLines does not create missing folders.
        /// </summary>
        public static void Save()
        {
            string settingsFile = System.IO.Path.Combine(Utils.GetDataFolder(false), Settings.settings_file);

            List<String> lines = new List<String>();
            foreach(PropertyInfo property in typeof(AppSettings).GetProperties())
            {
                lines.Add(property.Name + "=" + property.GetValue(null).ToString());
            }
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(settingsFile));
            System.IO.File.WriteAllLines(settingsFile, lines);
        }

        private static void LoadSettings()
        {
            string settingsFile = System.IO.Path.Combine(Utils.GetDataFolder(false), Settings.settings_file);
            if (System.IO.File.Exists(settingsFile))
            {
                {
                    string[] records = System.IO.File.ReadAllLines(settingsFile);
                    foreach (string record in records)
                    {
                        string[] fields = record.Split('=');
                        // An unknown name, e.g. one that an earlier version wrote, returns null
                        // and its line is skipped.
                        PropertyInfo property = typeof(AppSettings).GetProperty(fields[0]);
                        if (property == null)
                        {
                            continue;
                        }
                        // Properties whose type is neither bool nor int are left unchanged. When
                        // the file exists, a property with no line in it keeps its type default (0
                        // or false), not the value set in the else branch below.
                        if(property.PropertyType == typeof(bool))
                        {
                            property.SetValue(null, Convert.ToBoolean(fields[1]));
                        }
						if (property.PropertyType == typeof(int))
						{
							property.SetValue(null, Convert.ToInt32(fields[1]));
						}
					}
                }
            }
            else
            {
                LineupUniqueness = 40;
                MinimumLineupTotalSalary = 80;
                ShowSingleGameSlates = true;
                StackLineupEnabled = false;
                MaxAutoSelectPlayerPoolSize = 20;
                DebugModeEnabled = false;
                SelectTopCount = 150;
                SelectRandomCount = 10;
                UserRated = false;
                BulletinBoardNotice = 0;
                RequiredMode = 1;
            }
        }
    }
}
