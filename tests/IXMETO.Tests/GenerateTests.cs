/*
 * Checks the GENERATE page after players are chosen: the run's status line, the salary order of
 * the list, the Top and Random selectors, the Exposure page, the Basic staging limit, runs that
 * find none or few lineups, and stopping a run midway. Counts are typed into an entry, which the
 * screen shows between underscores, and checked lineups are counted as lines ending in [x].
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.BillingClient.Api;
using Android.OS;
using Xunit;

namespace IXMETO.Tests
{
    /// <summary>GENERATE: the optimizer run, its list, and the rules each sport family's lineups keep.</summary>
    public class GenerateTests : PhoneTest
    {
        [Fact]
        public void GenerateListsTheKeptLineupsBySalaryAndTheListSelectsAllTopRandomAndExposure()
        {
            ChooseAll();
            Tap("GENERATE");

            Assert.Equal("Generate Lineups", Current.Title);
            int found = Salaries.Length;
            Assert.True(found > 5);
            // Right after a run, every found lineup is checked.
            Assert.Equal($"{found} lineups found, {found} checked", Status);
            // Salaries are listed from highest to lowest, and all lie within 40000 to 50000.
            Assert.Equal(Salaries.OrderByDescending(s => s), Salaries);
            Assert.All(Salaries, s => Assert.InRange(s, 40000, 50000));

            Select(2);      // Random
            // The Random count entry shows 10, and typing 3 checks three lineups.
            Pick("_10_", "3");
            Assert.Equal($"{found} lineups found, 3 checked", Status);
            Assert.Equal(3, Screen.Lines.Count(l => l.EndsWith("[x]")));
            // A cleared count changes nothing.
            Pick("_3_", "");
            Assert.Equal($"{found} lineups found, 3 checked", Status);

            Select(1);      // Top
            // On Top the entry shows the found count. 200 is more than were found, so the entry
            // falls back to that count and all lineups stay checked.
            Pick("_" + found + "_", "200");
            Assert.Contains("_" + found + "_", Items);
            Assert.Equal($"{found} lineups found, {found} checked", Status);
            Pick("_" + found + "_", "2");
            Assert.Equal($"{found} lineups found, 2 checked", Status);
            Assert.Equal(2, Screen.Lines.Count(l => l.EndsWith("[x]")));
            Pick("_2_", "");
            Assert.Equal($"{found} lineups found, 2 checked", Status);

            Tap("EXPOSURE");
            Assert.Equal("Exposure", Current.Title);
            Assert.Contains("2 out of 2 lineups selected", Screen.Lines);
            // Unchecking a player of one lineup only (lineups differ in 40% of players) unchecks that lineup.
            Device.Screen exposure = Screen;
            string row = exposure.Lines.First(l => l.Contains("(1/1 lineups)"));
            // The row's item number is read from its trailing "[n] [x]" and acted on directly to
            // toggle that checkbox. Acting by the text [x] alone would hit the first checked row
            // instead.
            exposure.Items[int.Parse(Regex.Match(row, @"\[(\d+)\] \[x\]$").Groups[1].Value) - 1].Act(null);
            Settle();
            Assert.Contains("1 out of 2 lineups selected", Screen.Lines);
            Tap("SAVE");
            Assert.Equal("Generate Lineups", Current.Title);
            // Saving carries the exposure choice back to the list, leaving one lineup checked.
            Assert.Equal($"{found} lineups found, 1 checked", Status);
        }

        [Fact]
        public void StageOnABasicAccountCutsTheChoiceToTheTopFive()
        {
            ChooseAll();
            Tap("GENERATE");
            int[] top = Salaries.Take(5).ToArray();

            // A Basic account is refused more than five. After OK the first five stay checked, and
            // a second STAGE stages those in salary order.
            Tap("STAGE");
            Assert.StartsWith("You are allowed to stage only the first 5 lineups", Dialog.Message);
            Click("OK");
            Assert.Equal(5, Screen.Lines.Count(l => l.EndsWith("[x]")));
            Tap("STAGE");
            Assert.Equal("Staged Lineups", Current.Title);
            Assert.Equal(top, Salaries);
        }

        [Fact]
        public void AFullRunThatKeepsNoneSaysSo()
        {
            ChooseAll();
            // With the second slider at 100 the whole run keeps no lineup, and both the status
            // line and a dialog report zero.
            SetSlider(1, 100);
            Tap("GENERATE");

            Assert.Equal("0 lineups found, 0 checked", Status);
            Assert.StartsWith("0 lineups found.", Dialog.Message);
        }

        [Fact]
        public void RandomForMoreLineupsThanWereFoundChecksAndCountsThemAll()
        {
            ChooseAll();
            // The first slider at 100 leaves between one and nine lineups, fewer than Random's 10,
            // so every found lineup is checked.
            SetSlider(0, 100);
            Tap("GENERATE");
            int found = Salaries.Length;
            Assert.InRange(found, 1, 9);

            Select(2);      // Random, for 10
            Assert.Equal($"{found} lineups found, {found} checked", Status);
        }

        [Fact]
        public void StopEndsTheRunWithTheLineupsFoundSoFar()
        {
            BillingClient.Grant("premium_upgrade");
            OpenSlate("DraftKings", "NFL", "02/05 1:00pm NFL Main");
            SetSlider(0, 0);
            // GENERATE is acted on through the screen, and the main looper runs only until the
            // status shows a count starting at 1 or more followed by "...", with a limit of 30000.
            // STOP is then tapped while the run is still going.
            Screen.Act("GENERATE");
            Assert.True(Looper.MainLooper.RunUntil(() => Screen.Lines.Any(l => Regex.IsMatch(l, @"[1-9]\d* found\.\.\.")), 30000));
            Tap("STOP");

            // Stopping opens no dialog, removes the STOP item, and lists the lineups found so far.
            Assert.Null(Dialog);
            Assert.DoesNotContain("STOP", Items);
            Assert.InRange(Salaries.Length, 1, 499);
        }
    }
}
