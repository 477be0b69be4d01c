using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using DraviBex.Common;
using DraviBex.GoogleSignIn;
using DraviBex.Stubs;
using DraviBexHost;
using DraviBexOutlook2013;
using DraviBexOutlook2013.Properties;
using Microsoft.Office.Tools.Ribbon;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace DraviBex.Tests
{
    /// <summary>
    /// The add-in started once in the host, as Outlook starts it once in a process (Globals takes one add-in only): on its
    /// own folder, signed in, configured for both syncs, its language stored, with the license server stand-in refusing the check.
    /// </summary>
    public sealed class AddInFixture : IDisposable
    {
        public const string Account = "anna@example.org";
        public readonly string Folder = TestFolder.New();
        public readonly Settings Settings = new Settings();
        public readonly AddInHost Host;

        /// <summary>
        /// Settings are written to the file before the host starts, so the add-in reads a signed-in
        /// account, both syncs enabled and English when it starts; the license URL points at a free
        /// local port where LicenseServer.Start then listens.
        /// </summary>
        public AddInFixture()
        {
            SignIn.Store(Account);
            int port = LicenseTests.FreePort();
            Settings.Read();
            Settings.Data.GoogleAccount = Account;
            Settings.Set(Key.LicenseServerUrl, "http://127.0.0.1:" + port + "/check");
            Settings.Set(Key.SynchronizeCalEnable, "True");
            Settings.Set(Key.SynchronizeConEnable, "True");
            Settings.Set(Key.GoogleCalendarFromOutlook, Account);
            Settings.Set(Key.GoogleContactLabelFromOutlook, "No Label");
            Settings.Set(Key.Language, "en");
            Settings.Write();

            HttpListener licenseServer = LicenseServer.Start(port);
            // The UI culture is en-US only while the host starts, since the stub LanguageSettings
            // reports the current UI culture's LCID as Outlook's UI language; finally restores the
            // old culture and stops the server even if the start or the wait fails.
            CultureInfo culture = CultureInfo.CurrentUICulture;
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            try
            {
                Host = new AddInHost(Path.Combine(Folder, "outlook.json"));
                // Waits up to about a minute, rereading the settings file on each poll, until the
                // add-in has stored Feature16 as "False"; only then is the license server stopped.
                Assert.True(AddInTests.Wait(() => { Settings.Read(); return Settings.GetString(Key.Feature16, "") == "False"; }), "no license check");
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
                licenseServer.Stop();
            }
        }

        public void Dispose()
        {
            // xUnit disposes a class fixture once, after every test of the class has run, so the
            // host is shut down a single time.
            Host.Shutdown();
        }
    }

    [Collection("DraviBex folder")]
    public class AddInTests : IClassFixture<AddInFixture>
    {
        private readonly AddInFixture addIn;
        private readonly Settings settings;

        public AddInTests(AddInFixture addIn)
        {
            this.addIn = addIn;
            settings = addIn.Settings;
            // xUnit builds a new test instance per test while the fixture is shared, so each
            // instance points the test folder back at the fixture's folder.
            TestFolder.Use(addIn.Folder);
        }

        /// <summary>
        /// Polls done every 100 ms for at most 600 tries, about 60 seconds, and returns its last
        /// result instead of throwing, so callers wrap it in Assert.True with their own message; a
        /// condition that turns true during the final sleep still counts.
        /// </summary>
        internal static bool Wait(Func<bool> done)
        {
            for (int i = 0; i < 600 && !done(); i++) Thread.Sleep(100);
            return done();
        }

        private RibbonButton Button(string name)
        {
            // Flattens tabs, groups and items and keeps only the buttons; Single throws when no
            // button, or more than one, has the name.
            return addIn.Host.Tabs.SelectMany(tab => tab.Groups).SelectMany(group => group.Items).OfType<RibbonButton>().Single(button => button.Name == name);
        }

        /// <summary>Clicks Synchronize and waits for the sync's end; returns how many windows were closed meanwhile.</summary>
        private int Synchronize()
        {
            RibbonButton state = Button("btnState");
            // Clearing the image first makes the wait below see the ok image set by this sync, not
            // one left from an earlier sync.
            state.Image = null;
            int windows = Modal.Answer(Button("btnSync").PerformClick).Count;
            Assert.True(Wait(() => state.Image == Resources.ok), "no OK image: " + state.Label);
            // Rereads the file so the assertions see what the add-in wrote during the sync.
            settings.Read();
            return windows;
        }

        [Fact]
        public void AddInStartsAsFreeVersionAndSynchronizeRunsBothSyncs()
        {
            // Items are made through the Outlook Application the host hands out, so the add-in's
            // sync sees them.
            Outlook.Application outlook = (Outlook.Application)addIn.Host.GetService(typeof(Outlook.Application));
            Outlook.AppointmentItem appointment = (Outlook.AppointmentItem)outlook.CreateItem(Outlook.OlItemType.olAppointmentItem);
            appointment.Subject = "Dentist";
            appointment.Start = DateTime.Today.AddDays(2).AddHours(9);
            appointment.End = appointment.Start.AddHours(1);
            appointment.Save();
            Outlook.ContactItem contact = (Outlook.ContactItem)outlook.CreateItem(Outlook.OlItemType.olContactItem);
            contact.FirstName = "Bert";
            contact.LastName = "Muster";
            contact.Save();

            Synchronize();
            // After its first sync the add-in has stored these limits: 250 items for each sync,
            // and calendar day offsets of -30 and 180.
            Assert.Equal("250", settings.GetString(Key.SynchronizeCalNumber, ""));
            Assert.Equal("-30", settings.GetString(Key.SynchronizeCalStartDays, ""));
            Assert.Equal("180", settings.GetString(Key.SynchronizeCalEndDays, ""));
            Assert.Equal("250", settings.GetString(Key.SynchronizeConNumber, ""));
            // The label is English because the fixture stored "en" as the language and started the
            // host under en-US.
            Assert.Equal("State", Button("btnState").Label);
            string google = File.ReadAllText(Path.Combine(addIn.Folder, "google", AddInFixture.Account + ".json"));
            Assert.Contains("Dentist", google);
            Assert.Contains("Muster", google);
        }

        [Fact]
        public void SynchronizeWithoutAccountShowsTheConfigurationErrorWhenTheWizardIsCancelled()
        {
            // The add-in's own Settings object from its Ribbon_Bar ribbon, not the fixture's copy,
            // so clearing the account in memory takes effect without writing the file.
            Settings addInSettings = addIn.Host.Ribbons.OfType<Ribbon_Bar>().Single().Settings;
            RibbonButton state = Button("btnState");
            state.Image = null;
            addInSettings.Data.GoogleAccount = "";
            try
            {
                // Inside, the wait pumps Windows messages with DoEvents until the warning image
                // appears, while the window that opens is answered with btnCancel.
                var windows = Modal.Answer(() =>
                {
                    Button("btnSync").PerformClick();
                    Wait(() => { System.Windows.Forms.Application.DoEvents(); return state.Image == Resources.warning; });
                }, "btnCancel");
                // Exactly one window is reported, and its text begins with the configuration
                // error.
                Assert.StartsWith("Error in Configuration - Synchronization stopped", Assert.Single(windows));
                Assert.Equal("State", state.Label);
            }
            finally
            {
                // Restores the account in memory and on file so later tests of the shared add-in
                // are signed in again.
                addInSettings.Data.GoogleAccount = AddInFixture.Account;
                addInSettings.Write();
            }
        }

        [Fact]
        public void AboutBoxRequestsTheLicenseKeyByMail()
        {
            // Answering the About box with btnRequestLicense yields a single mail, addressed to
            // support and carrying the License value stored in the settings as App ID.
            string mail = Assert.Single(Modal.Answer(Button("btnAbout").PerformClick, "btnRequestLicense"));
            Assert.Contains("To: support@dravibex.example", mail);
            Assert.Contains("App ID: " + settings.GetString(Key.License, "-"), mail);
        }

        [Fact]
        public void ActivateNowInTheWizardRequestsTheUnlockByMail()
        {
            // The wizard is answered with btnRequest, btnActivateNow and btnNext in turn; the one
            // mail it yields must carry the stored License value as App ID.
            string mail = Assert.Single(Modal.Answer(Button("btnConfig").PerformClick, "btnRequest", "btnActivateNow", "btnNext"));
            Assert.Contains("App ID: " + settings.GetString(Key.License, "-") + " freischalten", mail);
        }

        [Fact]
        public void FeedbackPromptShowsAtTheCountTenAndTheCountGoesOn()
        {
            // The counter is set through the add-in's Settings, so the next sync reads 10: that
            // sync shows one window, the feedback prompt, and counts on to 11, while the sync
            // after it shows none and counts to 12.
            addIn.Host.Ribbons.OfType<Ribbon_Bar>().Single().Settings.Set("FeedbackForm", "10");
            Assert.Equal(1, Synchronize());
            Assert.Equal("11", settings.GetString("FeedbackForm", ""));
            Assert.Equal(0, Synchronize());
            Assert.Equal("12", settings.GetString("FeedbackForm", ""));
        }
    }
}
