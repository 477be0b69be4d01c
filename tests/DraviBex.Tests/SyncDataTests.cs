/*
 * Checks three parts of the sync data: a recurrence line read into a Recurrency and written back
 * unchanged, the saved pairing of Outlook and Google IDs with their update times, and whether a
 * calendar item falls inside the days set before and after today. The state test works on files
 * under a new folder that is set through environment variables.
 */
using System;
using System.Collections.Generic;
using DraviBex.Common;
using Xunit;

namespace DraviBex.Tests
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, so the process-wide environment
    /// variables set by TestFolder cannot change under another test.
    /// </summary>
    [Collection("DraviBex folder")]
    public class SyncDataTests
    {
        /// <summary>
        /// Each expected string joins the parsed parts in the order built below; for example
        /// BYDAY=-1FR comes back as repeat object FR with instance 5, and a missing INTERVAL reads
        /// as 1.
        /// </summary>
        [Theory]
        [InlineData("RRULE:FREQ=WEEKLY;INTERVAL=2;BYDAY=MO,WE;UNTIL=20270131T235959Z", "weekly 2 MO,WE 0 months: days: count 0 until 2027-01-31 23:59:59Z")]
        [InlineData("RRULE:FREQ=MONTHLY;BYDAY=-1FR;COUNT=6", "monthly 1 FR 5 months: days: count 6 until -")]
        [InlineData("RRULE:FREQ=YEARLY;BYMONTH=6;BYMONTHDAY=8;COUNT=5", "yearly 1  0 months:6 days:8 count 5 until -")]
        public void RecurrenceLineIsReadAndWrittenBack(string line, string expected)
        {
            Recurrency read = new Recurrency().Get(line, new DateTime(2026, 6, 8, 10, 0, 0, DateTimeKind.Utc));

            // An Until at or before the cutoff date counts as unset and prints as a dash; a set
            // one is shown in UTC in the sortable "u" format.
            string until = read.Until > new DateTime(1972, 6, 8) ? read.Until.ToUniversalTime().ToString("u") : "-";
            Assert.Equal(expected, read.Frequency.ToLower() + " " + read.Interval + " " + read.RepeatObject + " " + read.Instance + " months:" + string.Join(",", read.ByMonth) +
                " days:" + string.Join(",", read.ByMonthDay) + " count " + read.Count + " until " + until);
            Assert.False(read.NoEndDate);
            Assert.Equal(line, read.Original);
            Assert.Equal(line, new Recurrency().Get(read));
        }

        [Fact]
        public void SyncStateIsSavedLoadedFoundFromBothSidesAndDeletedByEitherID()
        {
            TestFolder.New();
            // The two times differ by one tick and carry different kinds, so the checks below fail
            // on any rounding or any loss of kind in saving and loading.
            DateTime outlookTime = new DateTime(638000000000000001, DateTimeKind.Local);
            DateTime googleTime = new DateTime(638000000000000002, DateTimeKind.Utc);
            SyncronizeState state = new SyncronizeState(SyncronizeState.SyncronizeStateType.OutllookToGoogele, Settings.Folder);
            state.Add("o1", new DateTime(2020, 1, 1), "g1", new DateTime(2020, 1, 1), "created", "item 1");
            state.Add("o2", outlookTime, "g2", googleTime, "created", "item 2");
            // Update replaces o1's 2020 times, so both pairs end with the same times and the loop
            // can check each pair against the same two values.
            state.Update("o1", outlookTime, "g1", googleTime);
            state.WriteSerilizationState();

            SyncronizeState loaded = new SyncronizeState(SyncronizeState.SyncronizeStateType.OutllookToGoogele, Settings.Folder);
            List<SyncronizeState> pairs = loaded.GetSyncStates();
            Assert.Equal(2, pairs.Count);
            foreach (SyncronizeState pair in pairs)
            {
                Assert.Equal(outlookTime.Ticks, pair.OutlookUpdate.Ticks);
                Assert.Equal(DateTimeKind.Local, pair.OutlookUpdate.Kind);
                Assert.Equal(googleTime.Ticks, pair.GoogleUpdate.Ticks);
                Assert.Equal(DateTimeKind.Utc, pair.GoogleUpdate.Kind);
            }
            Assert.Equal("g2", loaded.GetGoogleID("o2"));
            Assert.Equal("o1", loaded.GetOutlookID("g1"));
            // Lookup goes by side: g1 is a Google ID, so searching it as an Outlook ID finds
            // nothing.
            Assert.Null(loaded.GetGoogleID("g1"));
            Assert.Empty(new SyncronizeState(SyncronizeState.SyncronizeStateType.OutlookToGoogleContacts, Settings.Folder).GetSyncStates());

            loaded.Delete("o1");
            loaded.Delete("g2");
            loaded.WriteSerilizationState();
            Assert.Empty(new SyncronizeState(SyncronizeState.SyncronizeStateType.OutllookToGoogele, Settings.Folder).GetSyncStates());
        }

        /// <summary>
        /// With a window of -10 to 20 days, an item starting 10.02 days back still ends inside it
        /// an hour later, while one starting 10.1 days back does not; a weekly series from day -40
        /// ends at day -12 with 5 runs but reaches day -5 with 6.
        /// </summary>
        [Theory]
        [InlineData(-10.1, 0, false)]
        [InlineData(-10.02, 0, true)]
        [InlineData(20.02, 0, false)]
        [InlineData(-40, 5, false)]
        [InlineData(-40, 6, true)]
        public void ItemIsSynchronizedWhileItLiesInTheWindow(double startDays, int weeklyCount, bool expected)
        {
            Settings settings = new Settings();
            settings.Set(Key.SynchronizeCalStartDays, "-10");
            settings.Set(Key.SynchronizeCalEndDays, "20");
            CalendarItem item = new CalendarItem();
            item.StartUTC = DateTime.UtcNow.AddDays(startDays);
            item.EndUTC = item.StartUTC.AddHours(1);
            if (weeklyCount > 0) item.Recurrences.Add(new Recurrency().Get("RRULE:FREQ=WEEKLY;COUNT=" + weeklyCount, item.StartUTC));

            Assert.Equal(expected, item.ToSynchronize(settings));
        }
    }
}
