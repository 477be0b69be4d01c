/*
 * Runs ContactSyncronize between an Outlook.Application kept in a JSON file and
 * GoogleContactPeopleApi on the account's data file, both in a fresh test folder, then checks the
 * contacts found on each side. xUnit builds a new instance for each test, so every test gets its
 * own folder, signed-in account, settings and connections from the constructor. Tests make or
 * change contacts on either side, call Sync, and compare the results. State joins both sides' IDs
 * and update times to show whether a sync changed anything.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using DraviBex.Common;
using DraviBex.GoogleHandler;
using DraviBex.GoogleSignIn;
using DraviBex.Outlook2013;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace DraviBex.Tests
{
    /// <summary>
    /// ContactSyncronize as ThisAddIn runs it on the Outlook and Google stand-ins, with a signed-in account.
    /// </summary>
    [Collection("DraviBex folder")]
    public class ContactSyncTests
    {
        private const string Account = "someone@example.org";
        private readonly Settings settings = new Settings();
        private readonly Outlook.Application outlook;
        private readonly OutlookContact outlookContacts;
        private readonly GoogleContactPeopleApi google;
        private readonly string folder;
        /// <summary>
        /// Stays -1 until OnSendState first reports, so a sync that never reports fails the check
        /// for 100.
        /// </summary>
        private int lastProgress = -1;

        public ContactSyncTests()
        {
            folder = TestFolder.New();
            // The sign-in is stored before Connect, because GoogleTests shows that Connect fails
            // for an account that is not signed in.
            SignIn.Store(Account);
            settings.Data.GoogleAccount = Account;
            outlook = new Outlook.Application(Path.Combine(folder, "Outlook.json"));
            outlookContacts = new OutlookContact(outlook);
            // The Google client shares the settings object that Sync hands to ContactSyncronize,
            // so both work on the same GoogleAccount.
            google = new GoogleContactPeopleApi(settings);
            google.Connect();
        }

        private void Sync()
        {
            ContactSyncronize sync = new ContactSyncronize(outlook, settings);
            // Progress in percent, using integer division: index 3 of 3 gives 300/3 = 100, and
            // Math.Max turns a maxIndex of 0 into 1, so index 0 of 0 gives 0 instead of a division
            // by zero.
            sync.OnSendState += (type, index, maxIndex) => lastProgress = index * 100 / Math.Max(maxIndex, 1);
            sync.SyncronizeContactsOutlook2Google();
        }

        /// <summary>"Meier, Anna" made in Outlook (two e-mails, phones, an address, a birthday), "Schulz, Bernd" made at Google (a birthday).</summary>
        private void MakeOneOnEachSide()
        {
            Outlook.ContactItem anna = (Outlook.ContactItem)outlook.CreateItem(Outlook.OlItemType.olContactItem);
            anna.LastName = "Meier";
            anna.FirstName = "Anna";
            anna.Email1Address = "anna@home.example";
            anna.Email2Address = "anna@work.example";
            anna.MobileTelephoneNumber = "0170 1234";
            anna.BusinessTelephoneNumber = "030 5678";
            anna.HomeAddressStreet = "Hauptstr. 1";
            anna.HomeAddressCity = "Berlin";
            anna.HomeAddressPostalCode = "10115";
            anna.HomeAddressCountry = "Germany";
            anna.Birthday = new DateTime(1980, 5, 17);
            anna.Save();
            // Made directly through the Google client, so this contact has a Google ID but no
            // Outlook counterpart before the first sync.
            google.Create(new ContactItem { FamilyName = "Schulz", GivenName = "Bernd", Birthday = new DateTime(1975, 3, 9), Emails = { new CoIEmail("bernd@example.org", CIRelationShip.Home) } });
        }

        /// <summary>
        /// SingleOrDefault gives null when the name is absent and throws when it appears twice, so
        /// a sync that duplicates a contact fails here.
        /// </summary>
        private ContactItem InOutlook(string familyName) => outlookContacts.GetAllContactItems().SingleOrDefault(p => p.FamilyName == familyName);

        private ContactItem AtGoogle(string familyName) => google.GetAllContactItems().SingleOrDefault(p => p.FamilyName == familyName);

        /// <summary>
        /// Sorting makes the string independent of list order; any created, deleted or re-saved
        /// contact on either side changes it.
        /// </summary>
        private string State() => string.Join(";", outlookContacts.GetAllContactItems().Concat(google.GetAllContactItems())
            .Select(p => p.ID + p.LastUpdated.ToString("o")).OrderBy(p => p));

        [Fact]
        public void NewContactsOfBothSidesMeetOnceWithTheirDetailsAndASecondSyncChangesNothing()
        {
            MakeOneOnEachSide();
            Sync();

            // 100 means the last progress report reached the final index.
            Assert.Equal(100, lastProgress);
            Assert.Equal(2, outlookContacts.GetAllContactItems().Count);
            Assert.Equal(2, google.GetAllContactItems().Count);
            ContactItem anna = AtGoogle("Meier");
            Assert.Equal("Anna", anna.GivenName);
            Assert.Equal(new[] { "anna@home.example", "anna@work.example" }, anna.Emails.Select(p => p.Email).OrderBy(p => p));
            // Ordinal order compares character by character: the second characters '1' and '3' put
            // "0170 1234" before "030 5678".
            Assert.Equal(new[] { "0170 1234", "030 5678" }, anna.Phones.Select(p => p.PhoneNumber).OrderBy(p => p, StringComparer.Ordinal));
            Assert.Equal("Berlin", anna.Adresses.Single().City);
            Assert.Equal(new DateTime(1980, 5, 17), anna.Birthday);
            Assert.Equal("bernd@example.org", InOutlook("Schulz").Emails.Single().Email);

            string state = State();
            Thread.Sleep(1100); // times are kept to the second: a change now would show
            Sync();
            Assert.Equal(state, State());
        }

        [Fact]
        public void ChangesAndDeletesOfEachSideReachTheOther()
        {
            MakeOneOnEachSide();
            Sync();
            Thread.Sleep(1100); // times are kept to the second: the changes must come later than the sync

            // GetContactItem returns the Outlook item itself, so the change is made and saved
            // through Outlook and not through a ContactItem copy.
            Outlook.ContactItem anna = outlookContacts.GetContactItem(InOutlook("Meier").ID);
            anna.JobTitle = "Engineer";
            anna.Birthday = new DateTime(4501, 1, 1);   // Outlook's "none": the birthday is removed
            anna.Save();
            ContactItem bernd = AtGoogle("Schulz");
            bernd.Company = "Schulz GmbH";
            bernd.Birthday = null;
            // Changed through Update so that the Google update time moves past the last sync.
            google.Update(bernd.ID, bernd);
            Sync();
            Assert.Equal("Engineer", AtGoogle("Meier").JobPosition);
            // A birthday removed on one side must also be removed on the other.
            Assert.Null(AtGoogle("Meier").Birthday);
            Assert.Equal("Schulz GmbH", InOutlook("Schulz").Company);
            Assert.Null(InOutlook("Schulz").Birthday);

            // Each side deletes one contact before the same sync, and each deletion must be
            // carried across.
            outlookContacts.Delete(InOutlook("Meier").ID);
            google.DeleteContactItem(AtGoogle("Schulz").ID);
            Sync();
            Assert.Empty(outlookContacts.GetAllContactItems());
            Assert.Empty(google.GetAllContactItems());
            // With no pairs left, the sync state file holds an empty JSON array, so no entries
            // remain for the deleted pairs.
            Assert.Equal("[]", File.ReadAllText(Settings.Folder + "SyncStateContacts.json"));
        }

        [Fact]
        public void LabelsChosenDoNotLimitTheFreeVersion()
        {
            // The label rule belongs to the full version, which only the license server unlocks; refused, every contact counts.
            settings.Set(Key.GoogleContactLabelFromOutlook, "Club");
            settings.Data.ConfigData.Add(new P(Key.GoogleContactLabelsToOutlook, "Club"));
            // Reads the groups before the file is edited by hand; the text replacement below needs
            // a ContactGroups list already present in the file.
            google.GetAllContactGroups();
            // a user label "Club", made at Google
            string googleFile = Path.Combine(folder, "google", Account + ".json");
            // Inserts the group as the first list entry by replacing text; if the marker text were
            // not in the file, nothing would change and the label would not exist.
            File.WriteAllText(googleFile, File.ReadAllText(googleFile).Replace("\"ContactGroups\": [",
                "\"ContactGroups\": [ { \"ResourceName\": \"contactGroups/club\", \"Name\": \"Club\", \"FormattedName\": \"Club\", \"GroupType\": \"USER_CONTACT_GROUP\", \"MemberResourceNames\": [] },"));
            MakeOneOnEachSide();
            ContactItem clara = google.Create(new ContactItem { FamilyName = "Vogel", GivenName = "Clara" });
            google.ContactGroupModifyMember("contactGroups/club", clara.ID);

            Sync();

            // The label keeps only its own member, so the sync added none of the other contacts to
            // it.
            Assert.Equal(new[] { "Vogel" }, google.GetContactsByGroup("contactGroups/club").Select(p => p.FamilyName));
            // All three contacts reach Outlook despite the chosen label.
            Assert.Equal(new[] { "Meier", "Schulz", "Vogel" }, outlookContacts.GetAllContactItems().Select(p => p.FamilyName).OrderBy(p => p));
        }
    }
}
