/*
 * Drives the app through the simulated screen to check its settings, the Account page and store
 * purchases, Premium behaviour, and the help page with its breadcrumbs. Each test starts or opens
 * the app, taps items by their shown text, and asserts on screen lines, saved files, the app
 * object, and the billing and ad classes. Purchases are granted to the billing client before the
 * start that reads them.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using Android.BillingClient.Api;
using Android.Gms.Ads;
using Xunit;

namespace IXMETO.Tests
{
    /// <summary>Settings, the Account page and the store, Premium, Help and the breadcrumbs.</summary>
    public class AccountTests : PhoneTest
    {
        /// <summary>
        /// The log sits in the folder that GetDataFolder gives for true, while Settings.txt below
        /// is read from the folder it gives for false.
        /// </summary>
        string Log
        {
            get { return Path.Combine(Utils.GetDataFolder(true), "IXMETO.log"); }
        }

        [Fact]
        public void SettingsAreSavedReadBackOnANewStartAndDebugModeKeepsTheLog()
        {
            Start();
            Click("OK");
            Tap("Settings");
            // The first two items are skipped. The three sliders print as <value> with no
            // decimals, and the two switch cells print as their text with (on) or (off), as the
            // screen renders them.
            Assert.Equal(new[] { "<40>", "<80>", "<20>", "Stack Lineup (off)", "Debug Mode (off)" }, Items.Skip(2).ToArray());
            // Typing 55 into the first slider sets its value through an invariant-culture parse.
            Screen.Items.First(i => i.Text == "<40>").Act("55");
            Tap("Stack Lineup (off)");
            Tap("Debug Mode (off)");
            Tap("SAVE");
            string[] saved = File.ReadAllLines(Path.Combine(Utils.GetDataFolder(false), "Settings.txt"));
            Assert.Contains("LineupUniqueness=55", saved);
            Assert.Contains("DebugModeEnabled=True", saved);

            Tap("Account");
            // With Debug Mode on, opening Account writes the store's product lookup into the log.
            Assert.Contains("InAppProducts.RetrieveAllProducts", File.ReadAllText(Log));

            // A line that names no setting, as an earlier version may have written, is passed over.
            File.AppendAllLines(Path.Combine(Utils.GetDataFolder(false), "Settings.txt"), new[] { "RetiredSetting=1" });
            // The second start reads the file back, extra line included, and must still restore 55
            // and both switches on.
            Start();
            Assert.Contains("App.OnStart", File.ReadAllText(Log));
            Tap("Settings");
            Assert.Equal(new[] { "<55>", "<80>", "<20>", "Stack Lineup (on)", "Debug Mode (on)" }, Items.Skip(2).ToArray());
            Tap("Debug Mode (on)");
            Tap("SAVE");
            // Turning Debug Mode off and saving deletes the log file.
            Assert.False(File.Exists(Log));
        }

        [Fact]
        public void TheUnpaidStoreRefusesTheUpgradeAndTheFeedsAndAnOwnedFeedIsCancelledInTheStore()
        {
            Start();
            Click("OK");
            Tap("Account");
            // The account line is matched only by its start and end, so the text between them may
            // vary.
            Assert.Contains(Screen.Lines, l => l.StartsWith("Account Type:") && l.EndsWith("Basic"));
            Assert.Contains("* Only $4.99", Screen.Lines);
            // With nothing granted, the upgrade tap leaves the account Basic, both on screen and
            // in the app.
            Tap("UPGRADE TO PREMIUM");
            Assert.Contains(Screen.Lines, l => l.StartsWith("Account Type:") && l.EndsWith("Basic"));
            Assert.Equal(AccountType.Basic, Utils.GetApp().getAccountType());

            BillingClient.Grant("premium_upgrade");
            BillingClient.Grant("playerstats_nba_subscription");
            // After the grants, a new start comes before the Account page is read again.
            Start();
            Tap("Account");
            Assert.Contains(Screen.Lines, l => l.StartsWith("Account Type:") && l.EndsWith("Premium"));
            // [3] is the NFL switch's item number. The NFL feed was not granted, so tapping it is
            // refused and the switch stays off.
            Assert.Contains("NFL  [3] (off)  $1.99/month", Screen.Lines);
            Tap("(off)");
            Assert.Contains("NFL  [3] (off)  $1.99/month", Screen.Lines);
            Assert.False(Utils.GetApp().HasActiveSubscription("NFL"));

            // The granted NBA feed shows (on). Turning it off only opens a dialog that points to
            // Google Play, and the switch stays on.
            Tap("(on)");
            Assert.StartsWith("You must goto Google Play -> Account -> Subscriptions", Dialog.Message);
            Click("OK");
            Assert.Contains("NBA  [4] (on)  $1.99/month", Screen.Lines);
        }

        [Fact]
        public void PremiumShowsNoAdsNorUpgradeAndAutoSelectsEmptyPositions()
        {
            BillingClient.Grant("premium_upgrade");
            OpenSlate("DraftKings", "NFL", "02/05 1:00pm NFL Main");

            Assert.Empty(AdView.Requests);
            Assert.DoesNotContain("Upgrade", Items);
            Assert.Contains("Auto-select 20 players or Click ADD to choose", Items);
            Tap("GENERATE");
            Assert.Equal("Generate Lineups", Current.Title);
            Assert.True(Salaries.Length > 5);
            Tap("STAGE");
            // Unlike on Basic, staging opens no dialog that cuts the choice to five lineups.
            Assert.Null(Dialog);
            Assert.Equal("Staged Lineups", Current.Title);
        }

        [Fact]
        public void HelpShowsTheHelpPageAndTheBreadcrumbsLeadBackToSiteAndLeague()
        {
            Start();
            Click("OK");
            Tap("Help");
            // The help page is a web view on the help URL. That URL is also fetched over the
            // network, so this test needs a connection.
            Assert.Contains("web: " + Settings.HelpLinkURL, Screen.Lines);
            Assert.Contains("IXMETO Help", new HttpClient().GetStringAsync(Settings.HelpLinkURL).Result);

            Back();
            TapSlate("DraftKings", "NFL", "02/05 1:00pm NFL Main");
            // The site, league and slate items act as breadcrumbs. The slate is matched by its
            // time converted to local time, as the app shows it.
            Tap("DK");
            Assert.Equal("Select League", Current.Title);
            Tap("NFL");
            Tap(Utils.ConvertDKGameEstToLocalTime("02/05 1:00pm NFL Main"));
            Tap("NFL");
            Assert.Equal("Select Slate", Current.Title);
            // The ImageButton prints as <button>, and tapping it leads back to site selection.
            Tap("<button>");
            Assert.Equal("Select Fantasy Site", Current.Title);
        }
    }
}
