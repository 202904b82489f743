/*
 * Checks the screens from the site choice to Select Players against the local data site that
 * PhoneTest serves: the league list and its count, the slate list in local time with its single
 * game switch, a games download the site refuses, and the position groups and player lists of a
 * FanDuel slate. Each test reaches its screen through OpenSite, which starts the app and closes
 * the release notice first.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace IXMETO.Tests
{
    /// <summary>Picking a site, a league and a slate from the data site.</summary>
    public class SiteTests : PhoneTest
    {
        [Fact]
        public void ASiteListsItsActiveLeaguesFirstUnderTheCount()
        {
            OpenSite("DraftKings");

            Assert.Equal("Select League", Current.Title);
            Assert.Contains("Select a league (7 leagues)", Screen.Lines);
            // The inactive league is listed last, and cannot be tapped.
            Assert.Equal(new[] { "NFL", "NBA", "MLB", "NHL", "EPL", "PGA", "LOL" }, Items.SkipWhile(t => t != "NFL").Take(7));
            // The last screen line outside the menu is the inactive league, shown as text only.
            Assert.Equal("CFL", Screen.Lines.Last(l => !l.StartsWith("menu")));
            Assert.DoesNotContain("CFL", Items);
        }

        [Fact]
        public void ALeagueListsItsUnexpiredSlatesInLocalTimeAndTheSingleGameSwitchIsSaved()
        {
            OpenSite("DraftKings");
            Tap("NFL");

            // DraftKings slate names are compared after the same local time conversion the app
            // applies, and single game slates carry a leading '*'.
            string main = Utils.ConvertDKGameEstToLocalTime("02/05 1:00pm NFL Main");
            string showdown = Utils.ConvertDKGameEstToLocalTime("*02/06 8:15pm NFL BUF@MIA");
            Assert.Equal("Select Slate", Current.Title);
            Assert.Equal(new[] { main, Utils.ConvertDKGameEstToLocalTime("02/05 4:25pm NFL Late"), showdown },
                Items.SkipWhile(t => t != main).TakeWhile(t => t.Contains("NFL")));
            // The expired slate is not offered.
            Assert.DoesNotContain(Items, t => t.Contains("NFL Old"));
            Assert.Contains("*Single game style", Screen.Lines);

            // Tapping the switch turns single game slates off, hides them at once and writes the
            // choice to Settings.txt.
            Tap("(on)");
            Assert.DoesNotContain(showdown, Items);
            Assert.DoesNotContain("*Single game style", Screen.Lines);
            Assert.Contains("ShowSingleGameSlates=False", File.ReadAllLines(Path.Combine(Utils.GetDataFolder(false), "Settings.txt")));

            Tap("(off)");
            Assert.Contains(showdown, Items);
        }

        [Fact]
        public void ADownloadThatTheSiteRefusesStillReportsBack()
        {
            OpenSite("DraftKings");
            string done = null;

            // The site has no games file for the inactive league.
            Utils.DownloadGamesFile("DraftKings", "CFL", league => done = league);
            // The callback is waited for by settling the main looper; it still receives the league
            // name, and no games file is written.
            Settle();
            Assert.Equal("CFL", done);
            Assert.False(File.Exists(Path.Combine(Utils.GetDataFolder(false), "DraftKings", "CFL", "Games.csv")));
        }

        [Fact]
        public void ASlateOpensSelectPlayersWithAGroupForEachPosition()
        {
            OpenSite("FanDuel");
            Tap("NFL");
            Tap("NFL Main Sun Feb 5");

            Assert.Equal("Select Players", Current.Title);
            Assert.True(File.Exists(Path.Combine(Utils.GetDataFolder(false), "FanDuel", "NFL", "FanDuel_NFL_Main_Feb05.csv")));
            // Group headers are the items right before each ADD; FanDuel names its defense group D
            // while the roster line says DEF.
            Assert.Equal(new[] { "QB", "RB", "WR", "TE", "FLEX", "D" }, Items.Where((t, i) => i + 1 < Items.Length && Items[i + 1] == "ADD"));
            Assert.Contains("QB, RB, RB, WR, WR, WR, TE, FLEX, DEF  $60000", Screen.Lines);
            // The app's sport object holds the downloaded players by position: 3 QBs, and 12
            // players for FLEX.
            Assert.Equal(3, Utils.GetApp().getSport("FanDuel", "NFL").getAllPlayerList("QB").Count);
            Assert.Equal(12, Utils.GetApp().getSport("FanDuel", "NFL").getAllPlayerList("FLEX").Count);
        }
    }
}
