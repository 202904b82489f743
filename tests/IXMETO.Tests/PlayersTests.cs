/*
 * Drives the Select Players and Player List screens of the DraftKings NFL main slate through the
 * PhoneTest helpers, each test on its own fresh storage root. A choice is checked three ways: on
 * screen, in the slate's Selected file, and after a second Start, which reloads the settings and
 * reads that file back. The Selected file holds one line per position group, with comma-separated
 * ids and a leading '*' when the players are locked. Billing grants decide whether news opens
 * Account or the news dialog, and the base Dispose revokes them after each test.
 */
using System.IO;
using System.Linq;
using Android.BillingClient.Api;
using Xunit;

namespace IXMETO.Tests
{
    /// <summary>Choosing players on Select Players: the ADD list, locks, news, refresh, GENERATE's check.</summary>
    public class PlayersTests : PhoneTest
    {
        const string Main = "02/05 1:00pm NFL Main";

        /// <summary>
        /// The slate's saved choice, in the app's data folder (GetDataFolder(false)) rather than
        /// the Download folder.
        /// </summary>
        string SelectedFile
        {
            get { return Path.Combine(Utils.GetDataFolder(false), "DraftKings", "NFL", "Selected_02_05_0100pm_NFL_Main.csv"); }
        }

        /// <summary>The player rows of the Player List, by name, in order.</summary>
        static string[] Rows
        {
            // Player List rows carry a "(tap)" marker, and the second field after splitting on two
            // spaces is taken as the name, so sorting compares names only.
            get { return Screen.Lines.Where(l => l.Contains("(tap)")).Select(l => l.Split("  ")[1]).ToArray(); }
        }

        [Fact]
        public void TheAddListSortsClearsAndSavesTheChoiceWhichTheSlateReadsBack()
        {
            OpenSlate("DraftKings", "NFL", Main);
            Tap("ADD");
            Assert.Equal("Player List", Current.Title);
            Tap("NAME");
            // After NAME, the rows as shown must already equal their own ascending order.
            Assert.Equal(Rows.OrderBy(n => n).ToArray(), Rows);
            // Each Tap("[ ]") checks the first box still unchecked, so two taps check the top two
            // rows.
            Tap("[ ]");
            Tap("[ ]");
            Assert.Contains(Screen.Lines, l => l.StartsWith("2 QB selected"));
            Tap("CLEAR");
            Assert.Contains(Screen.Lines, l => l.StartsWith("0 QB selected"));
            Assert.DoesNotContain("[x]", Items);
            Tap("SAVE");
            Assert.Equal("Select Players", Current.Title);

            // A choice for RB only, with QB left empty.
            Screen.Items.Where(i => i.Text == "ADD").ElementAt(1).Act(null);
            Settle();
            string[] rbs = Rows.Take(2).ToArray();
            Tap("SAVE");
            Choose(1, 2);
            Assert.Contains(Screen.Lines, l => l.Contains(rbs[0]) && l.Contains(rbs[1]));
            // Six lines, one per position group in screen order: only the RB line has ids, and the
            // other five are empty.
            Assert.Equal(new[] { "", "10004,10005", "", "", "", "" }, File.ReadAllLines(SelectedFile));

            // Start reloads the settings, so the names shown after this come from the saved file.
            Start();
            TapSlate("DraftKings", "NFL", Main);
            Assert.Contains(Screen.Lines, l => l.Contains(rbs[0]) && l.Contains(rbs[1]));
        }

        [Fact]
        public void LocksFollowTheOrderAndModeAndShowOnSelectPlayers()
        {
            OpenSlate("DraftKings", "NFL", Main);
            Choose(1, 2);
            Tap("LOCK");
            Assert.Equal("Lock Players", Current.Title);
            // Setting the lock count picker to 1 puts the '^' mark on the top row.
            Pick("{0} of", "1");
            Assert.StartsWith("^Mason Turner", Screen.Lines.First(l => l.Contains("Mason Turner")));
            // The up arrow moves the player up the order, and the '^' mark follows the top
            // position.
            Tap("<up_arrow.png>");
            Assert.StartsWith("^Nolan Dalton", Screen.Lines.First(l => l.Contains("RB ")));
            // A pull to refresh brings back the saved order, and the lock stays on the top one only.
            Screen.Refresh();
            Settle();
            Assert.StartsWith("^Mason Turner", Screen.Lines.First(l => l.Contains("RB ")));
            Assert.Single(Screen.Lines, l => l.StartsWith("^"));
            // Moving Nolan Dalton up again, then setting the mode to all, locks both players in
            // the new order.
            Tap("<up_arrow.png>");
            Pick("{1+} of", "all");
            Tap("SAVE");

            Assert.Equal("Select Players", Current.Title);
            Assert.Contains(Screen.Lines, l => l.Contains("*Nolan Dalton") && l.Contains("| Mason Turner"));
            Assert.Contains("*Lock all of these players", Screen.Lines);
            // The RB line is now '*' followed by the ids in lock order, the reverse of the
            // unlocked 10004,10005.
            Assert.Equal("*10005,10004", File.ReadAllLines(SelectedFile)[1]);
        }

        [Fact]
        public void NewsOpensAccountForANonSubscriberAndTheNewsForASubscriber()
        {
            // With only the premium grant, the news icon on Player List leads to Account.
            BillingClient.Grant("premium_upgrade");
            OpenSlate("DraftKings", "NFL", Main);
            Tap("ADD");
            Tap("<news.png>");
            Assert.Equal("Account", Current.Title);

            // No revoke comes in between, so premium stays granted while the NFL subscription is
            // added.
            BillingClient.Grant("playerstats_nfl_subscription");
            Start();
            TapSlate("DraftKings", "NFL", Main);
            Choose(0, 3);
            Tap("NEWS");
            Assert.Equal("BREAKING PLAYER NEWS", Dialog.Title);
            Assert.Contains("Kyle Ellis will miss the game with an ankle injury.", Dialog.Message);
            Assert.Contains("[O-Ankle]", Dialog.Message);
            Assert.DoesNotContain("Jordan Vaughn", Dialog.Message);
        }

        [Fact]
        public void PullToRefreshDownloadsThePlayersAgainAndKeepsTheChoice()
        {
            OpenSlate("DraftKings", "NFL", Main);
            Choose(0, 2);
            string players = Path.Combine(Utils.GetDataFolder(false), "DraftKings", "NFL", "DraftKings_02_05_0100pm_NFL_Main.csv");
            // The downloaded player file is removed, so it can only be back if the refresh fetches
            // it again from the local data site.
            File.Delete(players);

            Screen.Refresh();
            Settle();

            Assert.True(File.Exists(players));
            // The two QBs chosen before the refresh are still listed in their group.
            Assert.Contains(Screen.Lines, l => l.Contains("Jordan Vaughn") && l.Contains("| Kyle Ellis"));
        }

        [Fact]
        public void GenerateOnABasicAccountNamesThePositionsShortOfPlayersAndStays()
        {
            OpenSlate("DraftKings", "NFL", Main);
            Tap("GENERATE");
            // With nothing chosen, every position group is named as missing, in screen order.
            Assert.StartsWith("You are missing selections for QB, RB, WR, TE, FLEX, DST.", Dialog.Message);
            Click("OK");

            // Worked case: one QB, one RB, three WR, one TE, one FLEX and one DST. The roster has
            // two RB slots, so RB is the only position reported as short.
            Choose(0, 1);
            Choose(1, 1);
            Choose(2, 3);
            Choose(3, 1);
            Choose(4, 1);
            Choose(5, 1);
            Tap("GENERATE");
            Assert.StartsWith("You do not have enough selections for RB.", Dialog.Message);
            Click("OK");
            // The warning leaves the user on Select Players.
            Assert.Equal("Select Players", Current.Title);
        }
    }
}
