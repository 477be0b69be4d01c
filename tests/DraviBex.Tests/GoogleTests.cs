/*
 * Drives GoogleCalendar and GoogleContactPeopleApi against the JSON file kept for the account in
 * the test folder. The tests check create, read, update and delete, and how the clients react to
 * edits made straight in that file. A test stores the sign-in with SignIn.Store and then connects.
 * AddToDataFile and the text replacements change the file between calls, as another client would,
 * and later calls must see those changes.
 */
using System;
using System.IO;
using System.Linq;
using DraviBex.Common;
using DraviBex.GoogleHandler;
using DraviBex.GoogleSignIn;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DraviBex.Tests
{
    [Collection("DraviBex folder")]
    public class GoogleTests
    {
        private const string Account = "someone@example.org";
        private readonly Settings settings = new Settings();
        /// <summary>
        /// The account's file that the connected clients read and write:
        /// folder\google\&lt;account&gt;.json.
        /// </summary>
        private readonly string dataFile;

        public GoogleTests()
        {
            string folder = TestFolder.New();
            dataFile = Path.Combine(folder, "google", Account + ".json");
            settings.Data.GoogleAccount = Account;
        }

        /// <summary>Adds an entry to a list in the account's data file, as another Google client would.</summary>
        private void AddToDataFile(string list, object entry)
        {
            // Parses the whole file, appends the entry to the named top-level array and writes it
            // all back; the cast fails if that list is missing or is not an array.
            JObject data = JObject.Parse(File.ReadAllText(dataFile));
            ((JArray)data[list]).Add(JObject.FromObject(entry));
            File.WriteAllText(dataFile, data.ToString());
        }

        private static CalendarItem Item(string title, DateTime startUTC, int reminder = 0)
        {
            // Every event lasts one hour from its start; the reminder is 0 when none is given.
            return new CalendarItem { Title = title, StartUTC = startUTC, EndUTC = startUTC.AddHours(1), Reminder = reminder };
        }

        [Fact]
        public void EventIsCreatedListedInItsWindowUpdatedAndDeleted()
        {
            Assert.False(new GoogleCalendar(settings).Connect());   // not signed in: fails at once, no browser
            SignIn.Store(Account);
            GoogleCalendar calendar = new GoogleCalendar(settings);
            Assert.True(calendar.Connect());

            // The event two days ahead is listed, while the one 400 days later is created but must
            // not be, so GetAllCalendarItems covers only a limited window ahead.
            DateTime start = DateTime.UtcNow.Date.AddDays(2).AddHours(9);
            CalendarItem created = calendar.CreateCalendarItem(Item("Dentist", start, 15));
            CalendarItem outside = calendar.CreateCalendarItem(Item("Far away", start.AddDays(400)));
            Assert.NotNull(outside);
            Assert.Equal(new[] { created.ID }, calendar.GetAllCalendarItems().Select(i => i.ID));
            Assert.Equal(15, calendar.GetCalendarItem(created.ID).Reminder);

            DateTime? updated = calendar.UpdateCalenderItem(created.ID, Item("Dentist, moved", start.AddHours(2)));
            // Update returns the new update time, which must be later than the creation time.
            Assert.True(updated > created.LastUpdated);
            CalendarItem read = calendar.GetCalendarItem(created.ID);
            Assert.Equal("Dentist, moved", read.Title);
            Assert.Equal(start.AddHours(2), read.StartUTC);
            // Item was called without a reminder, so the update replaced the earlier 15 with 0.
            Assert.Equal(0, read.Reminder);
            // Switches the event's reminder to the calendar default by editing the file text; the
            // read must then take the reminder from the calendar and not from the event.
            File.WriteAllText(dataFile, File.ReadAllText(dataFile).Replace("\"UseDefault\": false", "\"UseDefault\": true"));
            Assert.Equal(30, calendar.GetCalendarItem(created.ID).Reminder);    // the calendar's default reminder (a new account's: 30)

            Assert.True(calendar.DeleteCalendarItem(created.ID));
            Assert.Null(calendar.GetCalendarItem(created.ID));
            Assert.Empty(calendar.GetAllCalendarItems());
            // Deletion marks the event "cancelled" in the file instead of removing it, and reads
            // then treat it as absent.
            Assert.Contains("\"cancelled\"", File.ReadAllText(dataFile));
        }

        [Fact]
        public void AllEventsAreDeletedBeyondTheFirstPage()
        {
            SignIn.Store(Account);
            GoogleCalendar calendar = new GoogleCalendar(settings);
            calendar.Connect();
            calendar.CreateCalendarItem(Item("Daily", DateTime.UtcNow.Date.AddDays(1).AddHours(9)));
            JObject data = JObject.Parse(File.ReadAllText(dataFile));
            JArray events = (JArray)data["Events"][Account];
            for (int i = 1; i < 260; i++)    // more than Google's page of 250 events
            {
                // Each copy keeps the first event's fields with a new Id: 1 original plus 259
                // copies gives 260 events.
                JToken copy = events[0].DeepClone();
                copy["Id"] = "copy" + i;
                events.Add(copy);
            }
            File.WriteAllText(dataFile, data.ToString());

            calendar.DeleteAllCalendarEvents();
            // No event still "confirmed" means every event was deleted, including those past the
            // first page.
            Assert.DoesNotContain("\"confirmed\"", File.ReadAllText(dataFile));
        }

        [Fact]
        public void ReaderCalendarRefusesCreate()
        {
            SignIn.Store(Account);
            GoogleCalendar first = new GoogleCalendar(settings);
            Assert.True(first.Connect());
            first.GetAllCalendars();     // the account's data file comes to be
            // Adds a calendar with the reader role by hand, after the file exists.
            AddToDataFile("Calendars", new { Id = "holidays@group.example.org", Summary = "Holidays", AccessRole = "reader", TimeZone = "UTC" });

            // A new client, made after the edit, so its view includes the added calendar.
            GoogleCalendar calendar = new GoogleCalendar(settings);
            calendar.Connect();
            Assert.Equal(2, calendar.CalendarIsWriteProtected("holidays@group.example.org"));
            // Create into a write-protected calendar returns null and writes nothing to the file.
            Assert.Null(calendar.CreateCalendarItem(Item("Party", DateTime.UtcNow.AddDays(1)), "holidays@group.example.org"));
            Assert.DoesNotContain("Party", File.ReadAllText(dataFile));
        }

        [Fact]
        public void ContactIsCreatedReadUpdatedLabelledAndDeleted()
        {
            SignIn.Store(Account);
            GoogleContactPeopleApi contacts = new GoogleContactPeopleApi(settings);
            Assert.True(contacts.Connect());
            // A new account has no user groups; the group added next must be the only one.
            Assert.Empty(contacts.GetAllUserSpecificContactGroups());
            AddToDataFile("ContactGroups", new { ResourceName = "contactGroups/5a1b", Name = "Club", FormattedName = "Club", GroupType = "USER_CONTACT_GROUP" });

            ContactItem item = new ContactItem { FamilyName = "Muster", GivenName = "Anna", Birthday = new DateTime(1980, 5, 17) };
            item.Emails.Add(new CoIEmail("anna@example.org", CIRelationShip.Home));
            item.Phones.Add(new CoIPhoneNumber("+49 30 123456", CIRelationShip.Business1));
            item.Adresses.Add(new CIAdress(false, CIRelationShip.Home, "Hauptstr. 1", "Berlin", "BE", "10115", "Germany"));
            ContactItem created = contacts.Create(item);
            // New contacts get a resource name beginning with people/c.
            Assert.StartsWith("people/c", created.ID);

            ContactItem read = contacts.GetAllContactItems().Single();
            Assert.Equal(created.ID, read.ID);
            Assert.Equal("anna@example.org", read.Emails.Single().Email);
            Assert.Equal(CIRelationShip.Home, read.Emails.Single().RelationShip);
            Assert.Equal(CIRelationShip.Business1, read.Phones.Single().RelationShip);
            Assert.Equal("Berlin", read.Adresses.Single().City);
            Assert.Equal("10115", read.Adresses.Single().Postcode);
            Assert.Equal(new DateTime(1980, 5, 17), read.Birthday);

            read.GivenName = "Anne";
            // The comparison is >= because the returned time may equal the read one, as no pause
            // comes before the update.
            Assert.True(contacts.Update(read.ID, read) >= read.LastUpdated);
            ContactItem updated = contacts.GetContactItemByResourceName(read.ID);
            Assert.Equal("Anne", updated.GivenName);
            // Region was not touched by the update and must survive it.
            Assert.Equal("BE", updated.Adresses.Single().Region);

            // Groups come back as P pairs, with K holding the resource name and V the display
            // name.
            P label = contacts.GetAllUserSpecificContactGroups().Single();
            Assert.Equal("Club", label.V);
            contacts.ContactGroupModifyMember(label.K, read.ID);
            Assert.Equal("Anne", contacts.GetContactsByGroup(label.K).Single().GivenName);

            Assert.True(contacts.DeleteContactItem(read.ID));
            Assert.Empty(contacts.GetAllContactItems());
            // Deleting the contact also takes it out of the group.
            Assert.Empty(contacts.GetContactsByGroup(label.K));
            // A second delete of the same contact returns false.
            Assert.False(contacts.DeleteContactItem(read.ID));
        }
    }
}
