/*
 * Covers the Staged Lineups screen of the DraftKings NFL main slate: staging generated lineups
 * into the slate's GENERATED file, the read limit of a Basic account, dropping checked lineups,
 * and saving an upload file. Each test chooses players, generates and stages through StageTopFive,
 * then reads the screen's Status and Salaries lines and the GENERATED file, which holds one line
 * per staged lineup. Staging the same lineups twice must not grow the file, and dropping the last
 * lineup deletes it.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.BillingClient.Api;
using Xunit;

namespace IXMETO.Tests
{
    /// <summary>Staged Lineups: merged into the slate's GENERATED file, dropped, saved for upload.</summary>
    public class StagedTests : PhoneTest
    {
        string Generated
        {
            // Staged lineups of the main slate, kept in the data folder rather than the Download
            // folder used for upload files.
            get { return Path.Combine(Utils.GetDataFolder(false), "DraftKings", "NFL", "GENERATED_02_05_0100pm_NFL_Main.csv"); }
        }

        /// <summary>GENERATE with every player chosen, then STAGE the top five.</summary>
        void StageTopFive()
        {
            // The first STAGE opens a dialog; after OK, the second STAGE lands on Staged Lineups.
            Tap("GENERATE");
            Tap("STAGE");
            Click("OK");
            Tap("STAGE");
        }

        [Fact]
        public void StagedLineupsMergeWithoutDuplicatesAndOpenFromSelectPlayers()
        {
            ChooseAll();
            Assert.DoesNotContain("STAGED", Items);
            StageTopFive();
            Assert.Equal("Staged Lineups", Current.Title);
            Assert.Equal(5, File.ReadAllLines(Generated).Length);

            // Back to the same slate through its league, named in local time, to generate and
            // stage again.
            Tap("NFL");
            Tap(Utils.ConvertDKGameEstToLocalTime("02/05 1:00pm NFL Main"));
            StageTopFive();
            // The same five lineups are staged again, and both the list and the file still hold
            // five, so the copies were merged away.
            Assert.Equal(5, Salaries.Length);
            Assert.Equal(5, File.ReadAllLines(Generated).Length);

            Tap("NFL");
            Tap(Utils.ConvertDKGameEstToLocalTime("02/05 1:00pm NFL Main"));
            Tap("STAGED");
            Assert.Equal("Staged Lineups", Current.Title);
            Assert.Equal("5 staged lineups, 5 checked", Status);

            // Select(2) checks the Random box, and a picker value of 0 leaves nothing checked.
            Select(2);      // Random
            Pick("_5_", "0");
            Assert.Equal("5 staged lineups, 0 checked", Status);
            Select(1);      // Top
            Pick("_5_", "");
            Assert.Equal("5 staged lineups, 5 checked", Status);
        }

        [Fact]
        public void ABasicAccountReadsAtMostFiveStagedLineups()
        {
            BillingClient.Grant("premium_upgrade");
            OpenSlate("DraftKings", "NFL", "02/05 1:00pm NFL Main");
            Tap("GENERATE");
            // The count is read before staging; with premium it goes past the five lineups a Basic
            // account reads.
            int found = Salaries.Length;
            Tap("STAGE");
            Assert.Equal(found, Salaries.Length);
            Assert.True(found > 5);

            // After the revoke, the restart runs on a Basic account.
            BillingClient.RevokeAll();
            Start();
            TapSlate("DraftKings", "NFL", "02/05 1:00pm NFL Main");
            Tap("STAGED");
            Assert.Equal(5, Salaries.Length);

            // Staging more keeps the stored lineups that a Basic account does not read.
            Back();
            // Back on Select Players the earlier choice is added to, not replaced, before staging
            // again.
            ChooseEveryPlayer();
            StageTopFive();
            // The file is not cut down to five; it keeps at least the lineups staged with premium.
            Assert.True(File.ReadAllLines(Generated).Length >= found);
        }

        [Fact]
        public void DropAsksFirstKeepsTheRestAndDroppingAllDeletesTheFile()
        {
            ChooseAll();
            StageTopFive();
            Tap("[x]");     // All: none checked
            // Screen is read anew on each line, so the second ElementAt(3) counts over the boxes
            // still unchecked after the first and checks a different lineup, giving two checked.
            Screen.Items.Where(i => i.Text == "[ ]").ElementAt(3).Act(null);
            Screen.Items.Where(i => i.Text == "[ ]").ElementAt(3).Act(null);
            Settle();
            Assert.Equal("5 staged lineups, 2 checked", Status);

            // No keeps every lineup; Yes then removes the two checked ones from both the list and
            // the file.
            Tap("DROP");
            Assert.Equal("Drop selected lineups?", Dialog.Message);
            Click("No");
            Assert.Equal(5, Salaries.Length);
            Tap("DROP");
            Click("Yes");
            Assert.Equal(3, Salaries.Length);
            Assert.Equal(3, File.ReadAllLines(Generated).Length);

            // Nothing is checked now, so EXPOSURE and DROP take no taps.
            Assert.DoesNotContain("EXPOSURE", Items);
            Tap("[ ]");     // All
            // EXPOSURE is offered once something is checked, and its SAVE returns with the checks
            // kept.
            Tap("EXPOSURE");
            Assert.Equal("Exposure", Current.Title);
            Tap("SAVE");
            Assert.Equal("3 staged lineups, 3 checked", Status);
            // Dropping every lineup deletes the GENERATED file and moves to Generate Lineups, and
            // the STAGED button is gone from Select Players along with the file.
            Tap("DROP");
            Click("Yes");
            Assert.Equal("Generate Lineups", Current.Title);
            Assert.False(File.Exists(Generated));
            Back();
            Assert.Equal("Select Players", Current.Title);
            Assert.DoesNotContain("STAGED", Items);
        }

        [Fact]
        public void SaveWritesTheUploadFileAndOffersTheGuideAndRatingOnce()
        {
            ChooseAll();
            StageTopFive();
            Tap("SAVE");

            // The dialog names the file as it was written.
            Assert.StartsWith("5 lineups saved to Internal Storage -> Download -> IXMETO -> DraftKings -> NFL -> ", Dialog.Message);
            // The written file's name is read from the dialog, then the file is opened in the
            // Download folder (GetDataFolder(true)).
            string saved = Regex.Match(Dialog.Message, @"-> (IXMETO_\S+\.csv)").Groups[1].Value;
            string[] lines = File.ReadAllLines(Path.Combine(Utils.GetDataFolder(true), "DraftKings", "NFL", saved));
            Assert.Equal("QB,RB,RB,WR,WR,WR,TE,FLEX,DST", lines[0]);
            // A header of the nine roster slots plus one line for each staged lineup: 1 + 5 = 6.
            Assert.Equal(6, lines.Length);
            // Each lineup line has eight "Name (id)," entries followed by the defense.
            Assert.Matches(@"^([A-Za-z ]+ \(\d+\),){8}[A-Z]+ Defense \(\d+\)$", lines[1]);

            // RATE is offered until the user has rated; once RATE writes UserRated=True, later
            // saves show only SHOW ME and OK.
            Assert.Equal(new[] { "RATE", "SHOW ME", "OK" }, Dialog.Buttons.Select(b => b.Text));
            Click("SHOW ME");
            Assert.Equal("http://localhost:8765/IXMETO/DraftKings/Guide.html", Activity.StartedUris.Last());
            Tap("SAVE");
            Click("RATE");
            Assert.Contains("UserRated=True", File.ReadAllLines(Path.Combine(Utils.GetDataFolder(false), "Settings.txt")));
            Tap("SAVE");
            Assert.Equal(new[] { "SHOW ME", "OK" }, Dialog.Buttons.Select(b => b.Text));
        }
    }
}
