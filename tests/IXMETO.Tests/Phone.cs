using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using Android.App;
using Android.OS;

namespace IXMETO.Tests
{
    /// <summary>
    /// Starts the app as the phone does: a fresh storage root, the data site served, the launcher
    /// activity on this thread; then taps and reads the screens through the Forms views.
    /// </summary>
    public abstract class PhoneTest : IDisposable
    {
        static Process site;
        static bool started;

        protected readonly string Storage = Path.Combine(Path.GetTempPath(), "ixmeto-" + Guid.NewGuid().ToString("N"));

        protected PhoneTest()
        {
            System.Environment.SetEnvironmentVariable("ANDROID_STORAGE", Storage);
            ServeSite();
        }

        public void Dispose()
        {
            Android.BillingClient.Api.BillingClient.RevokeAll();
            if (Directory.Exists(Storage))
            {
                Directory.Delete(Storage, true);
            }
        }

        /// <summary>The site's own command, when nothing listens on its port yet.</summary>
        static void ServeSite()
        {
            if (site != null || Listening())
            {
                return;
            }
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "IXMETO.sln")))
            {
                root = Path.GetDirectoryName(root);
            }
            site = Process.Start(new ProcessStartInfo("python3", "-m http.server 8765 --bind 127.0.0.1 --directory stubs/site")
            {
                WorkingDirectory = root,
                RedirectStandardError = true,
                RedirectStandardOutput = true
            });
            // Its request log is drained, so that a full pipe never stops the server.
            site.BeginErrorReadLine();
            site.BeginOutputReadLine();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => site.Kill();
            for (int i = 0; i < 100 && !Listening(); i++)
            {
                System.Threading.Thread.Sleep(50);
            }
        }

        static bool Listening()
        {
            try
            {
                using (new TcpClient("127.0.0.1", 8765))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>A new start of the app's process: its settings are read again.</summary>
        protected void Start()
        {
            if (started)
            {
                typeof(AppSettings).GetMethod("LoadSettings", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            }
            started = true;
            Android.App.Activity.Launch(typeof(IXMETO.Droid.MainActivity).Assembly);
            Settle();
        }

        protected static void Settle()
        {
            Looper.MainLooper.RunUntilIdle();
        }

        protected static Xamarin.Forms.Page Current
        {
            get { return Device.Screen.CurrentPage; }
        }

        protected static AlertDialog Dialog
        {
            get { return AlertDialog.Open; }
        }

        /// <summary>What the phone shows now, as the Device prints it.</summary>
        protected static Device.Screen Screen
        {
            get { return Device.Screen.Read(); }
        }

        /// <summary>Taps (toggles, types into) the first item with this text, then lets the app settle.</summary>
        protected static void Tap(string text, string typed = null)
        {
            Screen.Act(text, typed);
            Settle();
        }

        /// <summary>The phone's back button.</summary>
        protected static void Back()
        {
            Xamarin.Forms.Application.Current.MainPage.SendBackButtonPressed();
            Settle();
        }

        /// <summary>Clicks a button of the open dialog.</summary>
        protected static void Click(string button)
        {
            Dialog.Click(button);
            Settle();
        }

        /// <summary>The texts of the screen's items, in order.</summary>
        protected static string[] Items
        {
            get { return Screen.Items.Select(item => item.Text).ToArray(); }
        }

        /// <summary>On Select Players: ADD in the group'th position group, check the first count players, SAVE.</summary>
        protected static void Choose(int group, int count)
        {
            Screen.Items.Where(item => item.Text == "ADD").ElementAt(group).Act(null);
            Settle();
            for (int i = 0; i < count; i++)
            {
                Tap("[ ]");
            }
            Tap("SAVE");
        }

        /// <summary>Checks box k of the Select row: 0 All, 1 Top, 2 Random.</summary>
        protected static void Select(int k)
        {
            Device.Screen screen = Screen;
            string row = screen.Lines.First(l => l.StartsWith("Select:"));
            screen.Items[int.Parse(Regex.Matches(row, @"\[(\d+)\] \[.\]")[k].Groups[1].Value) - 1].Act(null);
            Settle();
        }

        /// <summary>Acts on the first item whose text starts so, e.g. a picker "{0} of ...".</summary>
        protected static void Pick(string start, string choice)
        {
            Screen.Items.First(item => item.Text.StartsWith(start)).Act(choice);
            Settle();
        }

        protected void OpenSlate(string site, string league, string slate)
        {
            Start();
            Click("OK");
            TapSlate(site, league, slate);
        }

        /// <summary>From Select Fantasy Site: the site, the league, then the slate (DraftKings' in local time).</summary>
        protected static void TapSlate(string site, string league, string slate)
        {
            Tap(site);
            Tap(league);
            Tap(site == "DraftKings" ? Utils.ConvertDKGameEstToLocalTime(slate) : slate);
        }

        /// <summary>Settings: slider k (uniqueness, minimum salary, pool size) set to value, SAVE.</summary>
        protected static void SetSlider(int k, int value)
        {
            Tap("Settings");
            Screen.Items.Where(i => Regex.IsMatch(i.Text, @"^<\d+>$")).ElementAt(k).Act(value.ToString());
            Tap("SAVE");
        }

        protected static string Status
        {
            get { return Screen.Lines.First(l => l.Contains(" lineups found") || l.Contains(" found...") || l.Contains(" staged lineups")); }
        }

        protected static int[] Salaries
        {
            get { return Screen.Lines.Where(l => l.EndsWith("[x]") || l.EndsWith("[ ]")).Select(l => int.Parse(Regex.Match(l, @"\$(\d+)").Groups[1].Value)).ToArray(); }
        }

        /// <summary>Every player of the DraftKings NFL main slate, chosen on a Basic account.</summary>
        protected void ChooseAll()
        {
            OpenSlate("DraftKings", "NFL", "02/05 1:00pm NFL Main");
            ChooseEveryPlayer();
        }

        /// <summary>On Select Players of the DraftKings NFL main slate: every player of each position.</summary>
        protected static void ChooseEveryPlayer()
        {
            int[] counts = { 3, 4, 5, 3, 12, 3 };
            for (int group = 0; group < counts.Length; group++)
            {
                Choose(group, counts[group]);
            }
        }

        /// <summary>Starts the app, closes the release notice and opens the site's league list.</summary>
        protected void OpenSite(string site)
        {
            Start();
            Click("OK");
            Tap(site);
        }
    }
}
