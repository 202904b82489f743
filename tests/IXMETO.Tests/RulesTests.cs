/*
 * Tests the IXMETO rules that run without the phone: parsing and ordering slate expiry, converting
 * DraftKings Eastern times to local time, finding duplicate lineups, filling lineup blocks of 500,
 * and building the player pools of FilterActivePlayers and GetAutoFillPlayerList. Two small
 * helpers build players and lineups with neutral defaults, so each test sets only the fields it
 * ranks or compares on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXMETO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IXMETO.Tests
{
    /// <summary>
    /// Rules that need no platform: slates, DraftKings times, lineup duplicates and blocks, and
    /// the auto-fill player pool.
    /// </summary>
    public class RulesTests
    {
        /// <summary>
        /// Defaults: salary 5000, no FPPG, no projection, no injury, and null as the first
        /// constructor argument.
        /// </summary>
        static Player P(string id, int salary = 5000, float fppg = 0, float proj = 0, string injury = "")
        {
            return new Player(null, id) { Salary = salary, FPPG = fppg, ProjectedPoints = proj, InjuryStatus = injury };
        }

        static Lineup L(params string[] ids)
        {
            // Each id becomes a default player, so lineups differ only by their ids.
            return new Lineup(ids.Select(id => P(id)).ToArray());
        }

        [Fact]
        public void SlateParsesExpiryAndSortsEarliestFirst()
        {
            // With an empty local filename the slate takes the last segment of its URL; a given
            // one is kept.
            var evening = new Slate("http://site/x/DK_Main.csv", "", "Main", "03/14/2031 07:30 PM", "R");
            var noon = new Slate("http://site/x/DK_Early.csv", "Early.csv", "Early", "03/14/2031 12:05 PM", "S");

            Assert.Equal(new DateTime(2031, 3, 14, 19, 30, 0), evening.ExpirationDate);
            Assert.Equal(new DateTime(2031, 3, 14, 12, 5, 0), noon.ExpirationDate);
            Assert.Equal("DK_Main.csv", evening.LocalFilename);
            Assert.Equal("Early.csv", noon.LocalFilename);

            var slates = new List<Slate> { evening, noon };
            // Slate.Sort puts the earlier expiry first, so the noon slate comes before the evening
            // one of the same day.
            slates.Sort(Slate.Sort);
            Assert.Same(noon, slates[0]);
        }

        [Fact]
        public void DraftKingsEasternTimeBecomesLocalInBothForms()
        {
            DateTime now = DateTime.Now;
            // The code's own rule: Eastern daylight time from the second Sunday in March to the first
            // Sunday in November, by today's date.
            int march = 8 + (7 - (int)new DateTime(now.Year, 3, 1).DayOfWeek) % 7, november = 1 + (7 - (int)new DateTime(now.Year, 11, 1).DayOfWeek) % 7;
            // Offset 4 hours in daylight time, 5 otherwise. Worked: if the month's first day is a
            // Sunday, DayOfWeek is 0 and (7 - 0) % 7 = 0, so the second Sunday is day 8; if it is
            // a Monday, (7 - 1) % 7 = 6 gives day 14.
            int offset = (now.Month > 3 && now.Month < 11) || (now.Month == 3 && now.Day >= march) || (now.Month == 11 && now.Day < november) ? 4 : 5;
            // In December the expected year is the next one.
            int year = now.Year + (now.Month == 12 ? 1 : 0);
            // The slate's Eastern 7:05pm is pinned to that offset and turned into the machine's
            // local time.
            DateTime local = new DateTimeOffset(year, 2, 5, 19, 5, 0, TimeSpan.FromHours(-offset)).LocalDateTime;
            // 12-hour form: hour 19 becomes 7, and hour 12 stays 12 with pm.
            int hour12 = local.Hour > 12 ? local.Hour - 12 : local.Hour;
            string ampm = local.Hour >= 12 ? "pm" : "am";

            // The display form keeps the leading '*' and leaves month and day unpadded; with true
            // as the second argument, the underscored file name form pads month, day, hour and
            // minute to two digits.
            Assert.Equal($"*{local.Month}/{local.Day} {hour12}:{local.Minute:D2}{ampm} NFL Main",
                Utils.ConvertDKGameEstToLocalTime("*02/05 7:05pm NFL Main"));
            Assert.Equal($"IXMETO_{local.Month:D2}_{local.Day:D2}_{hour12:D2}{local.Minute:D2}{ampm}_NFL.csv",
                Utils.ConvertDKGameEstToLocalTime("IXMETO_02_05_0705pm_NFL.csv", true));
            // Text that does not carry a time comes back as it was.
            Assert.Equal("Showdown", Utils.ConvertDKGameEstToLocalTime("Showdown"));
        }

        [Fact]
        public void DuplicateLineupsMatchOnPlayersInAnyOrder()
        {
            var existing = new List<Lineup> { L("1", "2", "3") };
            Assert.True(Utils.IsDuplicateLineup(existing, L("3", "1", "2")));
            Assert.False(Utils.IsDuplicateLineup(existing, L("1", "2", "4")));

            var block = new Lineup[500];
            block[0] = existing[0];
            // new[] { 1 } counts the single stored lineup in slot 0, so the reordered copy matches
            // it.
            Assert.True(Utils.IsDuplicateLineup(block, new[] { 1 }, L("2", "3", "1")));
            // Only the counted part of the block is searched.
            Assert.False(Utils.IsDuplicateLineup(block, new[] { 0 }, L("2", "3", "1")));
        }

        [Fact]
        public void LoadLineupSkipsDuplicatesAndOpensANewBlockAfter500()
        {
            var blocks = new List<Lineup[]>();
            // The fill count of the current block lives in a one-element array that is passed to
            // every call.
            var count = new int[1];
            for (int i = 0; i < 499; i++)
            {
                Assert.True(Utils.LoadLineup(blocks, count, L("a" + i, "b" + i)));
            }
            // A reordered copy of an earlier lineup is rejected and not stored, so the next one is
            // still only the 500th and fills the first block.
            Assert.False(Utils.LoadLineup(blocks, count, L("b7", "a7")));
            Assert.True(Utils.LoadLineup(blocks, count, L("a499", "b499")));
            Assert.Single(blocks);

            // The 501st lineup no longer fits the full block and opens a second one; both totals
            // count 500 + 1.
            Assert.True(Utils.LoadLineup(blocks, count, L("x", "y")));
            Assert.Equal(2, blocks.Count);
            Assert.Equal(501, Utils.calcTotalLineupBlockSize(blocks, count));
            Assert.Equal(501, Utils.getLineupList(blocks, count).Count);
        }

        [Fact]
        public void ActivePlayersKeepTheChoiceFirstThenRankAndCap()
        {
            // Worked ranking: by projection, r (10) comes before s (2), and o is out; by FPPG, o
            // (30) comes before s (20), then r (5). The chosen c leads in both calls.
            Player chosen = P("c", salary: 3000, fppg: 1, proj: 1);
            Player outPlayer = P("o", salary: 9000, fppg: 30, proj: 30, injury: "O");
            Player rich = P("r", salary: 8000, fppg: 5, proj: 10);
            Player scorer = P("s", salary: 4000, fppg: 20, proj: 2);
            // In the second call c counts toward the cap of 3, which leaves room for o and s only,
            // and the out player is kept there.
            var sel = new List<Player> { chosen };
            var all = new List<Player> { chosen, outPlayer, rich, scorer };

            // A subscriber of a feed league: players out ('O') are dropped, ranked by projection.
            Assert.Equal(new[] { "c", "r", "s" }, Utils.FilterActivePlayers(sel, all, true, true, 0).Select(p => p.ID));
            // Otherwise ranked by FPPG, and capped.
            Assert.Equal(new[] { "c", "o", "s" }, Utils.FilterActivePlayers(sel, all, false, true, 3).Select(p => p.ID));
            // With no FPPG at all, by salary.
            var noStats = new List<Player> { P("a", 4000), P("b", 6000) };
            // With no FPPG anywhere, salary decides, highest first: 6000 before 4000. A last
            // argument of 0 returns every player here, as it does in the first call.
            Assert.Equal(new[] { "b", "a" }, Utils.FilterActivePlayers(new List<Player>(), noStats, false, false, 0).Select(p => p.ID));
        }

        [Fact]
        public void AutoFillOnlyWhenTheChoiceIsShortOfTheSlots()
        {
            var sel = new List<Player> { P("a", fppg: 1) };
            var all = new List<Player> { sel[0], P("b", fppg: 3), P("c", fppg: 2) };

            // One slot and one chosen player leaves nothing to fill, and the same list instance
            // comes back.
            Assert.Same(sel, Utils.GetAutoFillPlayerList(sel, all, 1, false, false, 20));
            // Two slots with one chosen: the pool is filled from all players by FPPG, b (3) before
            // c (2), and with 20 as the last argument all three come back.
            Assert.Equal(new[] { "a", "b", "c" }, Utils.GetAutoFillPlayerList(sel, all, 2, false, false, 20).Select(p => p.ID));
        }
    }
}
