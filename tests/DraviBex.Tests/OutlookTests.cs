/*
 * Checks OutlookCalendar, OutlookContact and OutlookBasics against an Outlook.Application that
 * keeps its data in a JSON file in a fresh test folder. Several tests write with one Application
 * and read back with another built on the same file, so the checks cover what was actually saved.
 * Calendar tests cover appointments, weekly series, ended series and subfolder lookup. Contact
 * tests cover which Outlook slot each e-mail, phone and address lands in. Folder paths take the
 * form \\Outlook\Calendar.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DraviBex.Common;
using DraviBex.Outlook2013;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace DraviBex.Tests
{
    [Collection("DraviBex folder")]
    public class OutlookTests
    {
        private static List<CalendarItem> ReadCalendar(string dataFile)
        {
            // A new Application on the same file, so only saved data is seen; the test expects
            // HasError to be 0.
            ReturnValue read = new OutlookCalendar(new Outlook.Application(dataFile), new Settings()).GetAllCalendarItems();
            Assert.Equal(0, read.HasError);
            return (List<CalendarItem>)read.Value;
        }

        [Fact]
        public void AppointmentIsCreatedReadUpdatedAndMovedToTrash()
        {
            string dataFile = Path.Combine(TestFolder.New(), "Outlook.json");
            OutlookCalendar calendar = new OutlookCalendar(new Outlook.Application(dataFile), new Settings());
            DateTime start = DateTime.UtcNow.Date.AddDays(2).AddHours(9);
            CalendarItem item = new CalendarItem() { Title = "Dentist", StartUTC = start, EndUTC = start.AddHours(1), Reminder = 10 };

            CalendarItem created = (CalendarItem)calendar.CreatingCalendarItem(item).Value;

            CalendarItem read = Assert.Single(ReadCalendar(dataFile));
            Assert.Equal(created.ID, read.ID);
            Assert.Equal("Dentist", read.Title);
            Assert.Equal(start, read.StartUTC);
            Assert.Equal(start.AddHours(1), read.EndUTC);
            Assert.Equal(10, read.Reminder);
            // New appointments land in the default calendar of the store named Outlook.
            Assert.Equal("\\\\Outlook\\Calendar", read.FolderOrCalendarID);

            // Times are kept to the second, so the pause makes the modification time after the
            // update differ from the creation time.
            Thread.Sleep(1100);
            item.Title = "Dentist, later";
            item.StartUTC = start.AddHours(2);
            item.EndUTC = start.AddHours(3);
            // UpdateItem returns the new modification time, which a later read must report
            // unchanged.
            DateTime modified = calendar.UpdateItem(read.ID, item);
            Assert.True(modified > read.LastUpdated);
            read = Assert.Single(ReadCalendar(dataFile));
            Assert.Equal("Dentist, later", read.Title);
            Assert.Equal(start.AddHours(2), read.StartUTC);
            Assert.Equal(modified, read.LastUpdated);

            Assert.True(calendar.MoveToTrashFolderCalendarItem(read.ID));
            Assert.Empty(ReadCalendar(dataFile));
            calendar = new OutlookCalendar(new Outlook.Application(dataFile), new Settings());
            // The item is gone from the calendar list, but a new client still finds it by ID, now
            // in Deleted Items.
            Assert.Equal("\\\\Outlook\\Deleted Items", calendar.GetCalendarItem(read.ID).Parent.FullFolderPath);
        }

        [Fact]
        public void WeeklyAppointmentIsReadBackAsRecurrencyWithItsDays()
        {
            string dataFile = Path.Combine(TestFolder.New(), "Outlook.json");
            DateTime today = DateTime.UtcNow.Date;
            // Gives the next Monday after today: ((int)DayOfWeek + 6) % 7 counts days since
            // Monday, so on a Wednesday (3) it is 9 % 7 = 2 and 7 - 2 = 5 days ahead; on a Monday
            // it is 0, giving 7 days ahead.
            DateTime monday = today.AddDays(7 - ((int)today.DayOfWeek + 6) % 7).AddHours(12);
            CalendarItem item = new CalendarItem() { Title = "Yoga", StartUTC = monday, EndUTC = monday.AddHours(1) };
            // Mondays and Wednesdays every week, ending after 6 occurrences.
            item.Recurrences.Add(new Recurrency() { Frequency = "WEEKLY", RepeatObject = "MO,WE", Interval = 1, NoEndDate = false, Count = 6 });

            new OutlookCalendar(new Outlook.Application(dataFile), new Settings()).CreatingCalendarItem(item);

            CalendarItem read = Assert.Single(ReadCalendar(dataFile));
            Recurrency recurrency = Assert.Single(read.Recurrences);
            Assert.Equal("WEEKLY", recurrency.Frequency);
            Assert.Equal("MO,WE", recurrency.RepeatObject);
            Assert.Equal(1, recurrency.Interval);
            Assert.False(recurrency.NoEndDate);
            Assert.Equal(6, recurrency.Count);
            // The six occurrences fall on days 0, 2, 7, 9, 14 and 16 from the first Monday, so
            // Until is the date of day 16.
            Assert.Equal(monday.Date.AddDays(16), recurrency.Until);
            Assert.Equal(monday, read.StartUTC);
        }

        [Fact]
        public void EndedSeriesIsReadOnlyWhenAllItemsAreAsked()
        {
            string dataFile = Path.Combine(TestFolder.New(), "Outlook.json");
            // Starts 60 days ago with 3 daily occurrences, so the series ended long before today.
            DateTime start = DateTime.UtcNow.Date.AddDays(-60).AddHours(9);
            CalendarItem item = new CalendarItem() { Title = "Course", StartUTC = start, EndUTC = start.AddHours(1) };
            item.Recurrences.Add(new Recurrency() { Frequency = "DAILY", Interval = 1, NoEndDate = false, Count = 3 });
            OutlookCalendar calendar = new OutlookCalendar(new Outlook.Application(dataFile), new Settings());
            calendar.CreatingCalendarItem(item);

            // The plain call leaves the ended series out, while GetAllCalendarItems(true) returns
            // it.
            Assert.Empty((List<CalendarItem>)calendar.GetAllCalendarItems().Value);
            Assert.Equal("Course", Assert.Single((List<CalendarItem>)calendar.GetAllCalendarItems(true).Value).Title);
        }

        [Fact]
        public void ContactIsCreatedAndReadBackWithEachEntryInItsSlot()
        {
            string dataFile = Path.Combine(TestFolder.New(), "Outlook.json");
            ContactItem contact = new ContactItem() { GivenName = "Anna", FamilyName = "Berg", Company = "Acme", Birthday = new DateTime(1980, 5, 17) };
            contact.Emails.Add(new CoIEmail("anna@home.example", CIRelationShip.Home1));
            contact.Emails.Add(new CoIEmail("anna@acme.example", CIRelationShip.Work));
            contact.Phones.Add(new CoIPhoneNumber("0170 111", CIRelationShip.Mobile));
            contact.Phones.Add(new CoIPhoneNumber("030 222", CIRelationShip.Work));
            contact.Phones.Add(new CoIPhoneNumber("030 333", CIRelationShip.Home1));
            // Addresses without a relationship: on reading, the first comes back as Home1 and the
            // second as Work.
            contact.Adresses.Add(new CIAdress() { Street = "Lindenweg 1", Postcode = "10115", City = "Berlin", Country = "Germany" });
            contact.Adresses.Add(new CIAdress() { Street = "Hafenstr. 2", Postcode = "20457", City = "Hamburg", Country = "Germany" });

            ContactItem created = new OutlookContact(new Outlook.Application(dataFile)).CreateContactItem(contact);

            ContactItem read = Assert.Single(new OutlookContact(new Outlook.Application(dataFile)).GetAllContactItems());
            Assert.Equal(created.ID, read.ID);
            Assert.Equal("Berg Anna Acme 1980-05-17", read.FamilyName + " " + read.GivenName + " " + read.Company + " " + read.Birthday.Value.ToString("yyyy-MM-dd"));
            Assert.Equal(new[] { (CIRelationShip.Home1, "anna@home.example"), (CIRelationShip.Work, "anna@acme.example") },
                read.Emails.Select(p => (p.RelationShip, p.Email)));
            // Phones come back in slot order (work, home, mobile), not in the order they were
            // added.
            Assert.Equal(new[] { (CIRelationShip.Work, "030 222"), (CIRelationShip.Home1, "030 333"), (CIRelationShip.Mobile, "0170 111") },
                read.Phones.Select(p => (p.RelationShip, p.PhoneNumber)));
            Assert.Equal(new[] { (CIRelationShip.Home1, "Lindenweg 1 10115 Berlin Germany"), (CIRelationShip.Work, "Hafenstr. 2 20457 Hamburg Germany") },
                read.Adresses.Select(p => (p.RelationShip, p.Street + " " + p.Postcode + " " + p.City + " " + p.Country)));
        }

        [Fact]
        public void AddressGoesToTheSlotOfItsKindOnCreateAndUpdate()
        {
            OutlookContact contacts = new OutlookContact(new Outlook.Application(Path.Combine(TestFolder.New(), "Outlook.json")));
            ContactItem contact = new ContactItem() { GivenName = "Anna", FamilyName = "Berg" };
            // A Work1 address is read back as Work, and Home as Home1, which are the names of the
            // slots they are stored in.
            CIAdress work = new CIAdress(false, CIRelationShip.Work1, "Hafenstr. 2", "Hamburg", string.Empty, "20457", "Germany");
            CIAdress home = new CIAdress(false, CIRelationShip.Home, "Lindenweg 1", "Berlin", string.Empty, "10115", "Germany");

            contact.Adresses.Add(work);
            string id = contacts.CreateContactItem(contact).ID;
            Assert.Equal(new[] { (CIRelationShip.Work, "Hamburg") }, contacts.GetAllContactItems().Single().Adresses.Select(p => (p.RelationShip, p.City)));

            contact.Adresses[0] = home;
            // The update replaces the address, so only one remains: changing the kind clears the
            // old slot.
            contacts.Update(id, contact);
            Assert.Equal(new[] { (CIRelationShip.Home1, "Berlin") }, contacts.GetAllContactItems().Single().Adresses.Select(p => (p.RelationShip, p.City)));

            contact.Adresses[0] = work;
            contacts.Update(id, contact);
            Assert.Equal(new[] { (CIRelationShip.Work, "Hamburg") }, contacts.GetAllContactItems().Single().Adresses.Select(p => (p.RelationShip, p.City)));
        }

        [Fact]
        public void StoreIsFoundFromTheFullPathOfItsRootFolder()
        {
            OutlookBasics basics = new OutlookBasics(new Outlook.Application(Path.Combine(TestFolder.New(), "Outlook.json")));

            // A full path starts with two backslashes followed by the store name.
            Assert.Equal("Outlook", basics.GetStoreNameFromFullPath("\\\\Outlook"));
            Assert.Equal("Outlook", basics.GetStoreFromFullPath("\\\\Outlook").DisplayName);
        }

        [Fact]
        public void CalendarSubfolderIsFoundFromItsFullPath()
        {
            string dataFile = Path.Combine(TestFolder.New(), "Outlook.json");
            new Outlook.Application(dataFile).Session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderCalendar).Folders.Add("Team");
            OutlookCalendar calendar = new OutlookCalendar(new Outlook.Application(dataFile), new Settings());

            // The list holds the default calendar and its subfolder, parent first.
            Assert.Equal(new List<string>() { "\\\\Outlook\\Calendar", "\\\\Outlook\\Calendar\\Team" }, calendar.GetCalendarFolders("Outlook"));
            Outlook.Folder folder = calendar.GetCalendarFolder("\\\\Outlook\\Calendar\\Team");
            Assert.Equal("Team", folder.Name);
            // A path with no matching folder returns null.
            Assert.Null(calendar.GetCalendarFolder("\\\\Outlook\\Calendar\\Other"));
        }
    }
}
