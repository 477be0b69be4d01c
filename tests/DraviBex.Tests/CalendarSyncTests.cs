using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DraviBex.Common;
using DraviBex.GoogleHandler;
using DraviBex.GoogleSignIn;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace DraviBex.Tests
{
    /// <summary>
    /// CalendarSyncronize as ThisAddIn runs it (free version, default folders) on the Outlook and Google stand-ins.
    /// </summary>
    [Collection("DraviBex folder")]
    public class CalendarSyncTests
    {
        private const string Account = "someone@example.org";
        private readonly Settings settings = new Settings();
        private readonly Outlook.Application outlook;
        private readonly GoogleCalendar google;
        private readonly string outlookFile, googleFile;
        /// <summary>
        /// Two days ahead at 09:00 UTC; Meeting is put one day after it, so the two items never
        /// overlap.
        /// </summary>
        private readonly DateTime start = DateTime.UtcNow.Date.AddDays(2).AddHours(9);
        private readonly List<int> progress = new List<int>();

        public CalendarSyncTests()
        {
            string folder = TestFolder.New();
            SignIn.Store(Account);
            settings.Data.GoogleAccount = Account;
            settings.Set(Key.GoogleCalendarFromOutlook, Account);
            outlookFile = Path.Combine(folder, "Outlook.json");
            googleFile = Path.Combine(folder, "google", Account + ".json");
            outlook = new Outlook.Application(outlookFile);
            google = new GoogleCalendar(settings);
            google.Connect();
        }

        private void Sync()
        {
            CalendarSyncronize sync = new CalendarSyncronize(outlook, settings, TimeZoneInfo.Local);
            // Records the percentage for state type 12 and -1 for any other type; Math.Max guards
            // against a maxIndex of 0. Example: index 3 of maxIndex 4 gives 75, and index 0 of 0
            // gives 0.
            sync.OnSendState += (type, index, maxIndex) => progress.Add(type == 12 ? index * 100 / Math.Max(maxIndex, 1) : -1);
            sync.SynchronizeCalendarOutlook2Google();
        }

        /// <summary>An appointment "Dentist" made in Outlook and an event "Meeting" made in Google, then one sync.</summary>
        private void MakeOneOnEachSideAndSync()
        {
            Outlook.AppointmentItem dentist = (Outlook.AppointmentItem)outlook.CreateItem(Outlook.OlItemType.olAppointmentItem);
            dentist.Subject = "Dentist";
            dentist.StartUTC = start;
            dentist.EndUTC = start.AddHours(1);
            dentist.Save();
            google.CreateCalendarItem(new CalendarItem { Title = "Meeting", StartUTC = start.AddDays(1), EndUTC = start.AddDays(1).AddHours(1) });
            Sync();
        }

        private IEnumerable<Outlook.AppointmentItem> OutlookItems(Outlook.OlDefaultFolders folder = Outlook.OlDefaultFolders.olFolderCalendar)
        {
            // Reads the folder's items as appointments; Cast throws if an item of another type is
            // there.
            return outlook.Session.GetDefaultFolder(folder).Items.Cast<Outlook.AppointmentItem>();
        }

        private string[] OutlookTitles(Outlook.OlDefaultFolders folder = Outlook.OlDefaultFolders.olFolderCalendar)
        {
            return OutlookItems(folder).Select(p => p.Subject).OrderBy(p => p).ToArray();
        }

        /// <summary>
        /// Titles are sorted so comparisons do not depend on the order in which either side returns
        /// its items.
        /// </summary>
        private string[] GoogleTitles()
        {
            return google.GetAllCalendarItems(Account).Select(p => p.Title).OrderBy(p => p).ToArray();
        }

        [Fact]
        public void ItemsOfBothSidesMeetAndASecondSyncChangesNothing()
        {
            MakeOneOnEachSideAndSync();

            Assert.Equal(new[] { "Dentist", "Meeting" }, OutlookTitles());
            Assert.Equal(new[] { "Dentist", "Meeting" }, GoogleTitles());
            // The sync leaves its state file in the settings folder and writes the log file.
            Assert.True(File.Exists(Settings.Folder + "SyncStateCalendar.json"));
            Assert.True(File.Exists(Logging.LogFile));
            // Every value must lie between 0 and 100, so a -1 would fail: the runs may send only
            // state type 12, and the last report must be 100.
            Assert.All(progress, p => Assert.InRange(p, 0, 100));
            Assert.Equal(100, progress.Last());

            string before = File.ReadAllText(outlookFile) + File.ReadAllText(googleFile);
            Sync();
            Assert.Equal(before, File.ReadAllText(outlookFile) + File.ReadAllText(googleFile));
        }

        [Fact]
        public void ChangeOnEitherSideReachesTheOther()
        {
            MakeOneOnEachSideAndSync();
            Thread.Sleep(1100);     // Outlook keeps modification times to the second
            Outlook.AppointmentItem dentist = OutlookItems().Single(p => p.Subject == "Dentist");
            dentist.Subject = "Dentist, moved";
            dentist.Save();
            CalendarItem meeting = google.GetAllCalendarItems(Account).Single(p => p.Title == "Meeting");
            // Meeting is moved two hours later in Google; the assert below expects Outlook's copy
            // to start at start plus one day and two hours.
            meeting.StartUTC = meeting.StartUTC.AddHours(2);
            meeting.EndUTC = meeting.EndUTC.AddHours(2);
            google.UpdateCalenderItem(meeting.ID, meeting, Account);

            Sync();

            Assert.Equal(new[] { "Dentist, moved", "Meeting" }, GoogleTitles());
            Assert.Equal(start.AddDays(1).AddHours(2), OutlookItems().Single(p => p.Subject == "Meeting").StartUTC);
        }

        [Fact]
        public void DeleteOnEitherSideReachesTheOther()
        {
            MakeOneOnEachSideAndSync();
            OutlookItems().Single(p => p.Subject == "Dentist").Delete();
            google.DeleteCalendarItem(google.GetAllCalendarItems(Account).Single(p => p.Title == "Meeting").ID);

            Sync();

            Assert.Empty(GoogleTitles());
            Assert.Empty(OutlookTitles());
            // Outlook's Meeting, deleted by the sync, lands in Deleted Items beside the Dentist
            // deleted by the test.
            Assert.Equal(new[] { "Dentist", "Meeting" }, OutlookTitles(Outlook.OlDefaultFolders.olFolderDeletedItems));
        }

        [Fact]
        public void GoogleItemThatCantBeDeletedIsNotBroughtBack()
        {
            MakeOneOnEachSideAndSync();
            // the Google calendar becomes read-only, so Google refuses the delete
            File.WriteAllText(googleFile, File.ReadAllText(googleFile).Replace("\"AccessRole\": \"owner\"", "\"AccessRole\": \"reader\""));
            OutlookItems().Single(p => p.Subject == "Dentist").Delete();

            // Two runs: the first meets the refused delete, and the second shows the Google event
            // is still not copied back into Outlook.
            Sync();
            Sync();

            // Google keeps Dentist, yet Outlook holds only Meeting.
            Assert.Equal(new[] { "Dentist", "Meeting" }, GoogleTitles());
            Assert.Equal(new[] { "Meeting" }, OutlookTitles());
        }

        [Fact]
        public void AppointmentWithoutSubjectDoesNotStopTheOthers()
        {
            Outlook.AppointmentItem untitled = (Outlook.AppointmentItem)outlook.CreateItem(Outlook.OlItemType.olAppointmentItem);
            // A null Subject; the test asserts only that Meeting still arrives in Outlook, not
            // what becomes of this item.
            untitled.Subject = null;
            untitled.StartUTC = start;
            untitled.EndUTC = start.AddHours(1);
            untitled.Save();
            google.CreateCalendarItem(new CalendarItem { Title = "Meeting", StartUTC = start.AddDays(1), EndUTC = start.AddDays(1).AddHours(1) });

            Sync();

            Assert.Contains("Meeting", OutlookTitles());
        }

        [Theory]
        [InlineData(Key.SynchronizeOutlook2Google, new[] { "Dentist", "Meeting" }, new[] { "Meeting" })]
        [InlineData(Key.SynchronizeGoogle2Outlook, new[] { "Dentist" }, new[] { "Dentist", "Meeting" })]
        public void DirectionSwitchedOffIsNotSynced(string key, string[] outlookTitles, string[] googleTitles)
        {
            // The direction is switched off before the items are made: with Outlook2Google off,
            // Dentist stays only in Outlook, and with Google2Outlook off, Meeting stays only in
            // Google.
            settings.Set(key, "false");

            MakeOneOnEachSideAndSync();

            Assert.Equal(outlookTitles, OutlookTitles());
            Assert.Equal(googleTitles, GoogleTitles());
        }
    }
}
