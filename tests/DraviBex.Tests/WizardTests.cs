/*
 * Drives the configuration wizard through its buttons on a form shown without a modal loop, then
 * checks the saved settings: Finish writes the account, calendar and label, Cancel leaves the file
 * as it was, a bad address keeps page 10 open, and Set on page 10 removes the token. Page 16's day
 * boxes are also tested on their own. xUnit builds a new instance for each test, so each test gets
 * its own folder and stored sign-in before any wizard is made.
 */
using DraviBex.Common;
using DraviBex.Forms;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace DraviBex.Tests
{
    /// <summary>
    /// The configuration wizard on the Outlook and Google stand-ins, shown without a modal loop and driven by its buttons.
    /// </summary>
    [Collection("DraviBex folder")]
    public class WizardTests
    {
        const string Account = "anna.berg@example.org";

        /// <summary>
        /// The field initializer runs before the constructor, so the environment variables already
        /// point at the new folder when the sign-in is stored.
        /// </summary>
        string folder = TestFolder.New();

        public WizardTests()
        {
            DraviBex.GoogleSignIn.SignIn.Store(Account);
        }

        frmWizard1 NewWizard(Settings settings)
        {
            // Reading first lets the wizard start from what the settings file already holds; Show,
            // unlike ShowDialog, returns at once so the test can go on clicking.
            settings.Read();
            frmWizard1 wizard = new frmWizard1(new Microsoft.Office.Interop.Outlook.Application(Path.Combine(folder, "outlook.json")), settings);
            wizard.Show();
            return wizard;
        }

        static Control Find(Control form, string name)
        {
            // Searches nested controls too and takes the first match; a missing name throws
            // IndexOutOfRangeException rather than giving null.
            return form.Controls.Find(name, true)[0];
        }

        /// <summary>Enters the address on page 10 and presses Next there (page 0 before it).</summary>
        static void EnterAccount(frmWizard1 wizard, string account)
        {
            ((Button)Find(wizard, "btnNext")).PerformClick();
            Find(wizard, "txtGoogleAccount").Text = account;
            ((Button)Find(wizard, "btnNext")).PerformClick();
        }

        /// <summary>Pumps the message loop while page 15 checks the access in the background.</summary>
        static void WaitForAccessCheck(frmWizard1 wizard)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Next stays disabled while the check runs; DoEvents lets the form handle the check's
            // results, and the loop gives up after 30 seconds so the assert below reports it.
            while (!Find(wizard, "btnNext").Enabled && watch.Elapsed < TimeSpan.FromSeconds(30))
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            Assert.True(Find(wizard, "btnNext").Enabled, "page 15's access check did not end");
        }

        [Fact]
        public void FinishWritesAccountCalendarAndLabel()
        {
            frmWizard1 wizard = NewWizard(new Settings());
            EnterAccount(wizard, Account);
            WaitForAccessCheck(wizard);
            // The counter only bounds the loop: Next is clicked at most five times from page 15
            // before the assert fails.
            for (int page = 15; !Find(wizard, "btnFinish").Visible; page++)
            {
                Assert.True(page < 20, "the summary page was not reached");
                ((Button)Find(wizard, "btnNext")).PerformClick();
            }
            Assert.Contains("'" + Account + "'", Find(wizard, "lblSummary").Text);
            ((Button)Find(wizard, "btnFinish")).PerformClick();

            // A fresh Settings read from disk shows that the values were written to the file, not
            // just held in memory.
            Settings read = new Settings();
            read.Read();
            Assert.Equal(0, wizard.Result);
            Assert.Equal(Account, read.Data.GoogleAccount);
            Assert.Equal(Account, read.GetString(Key.GoogleCalendarFromOutlook, string.Empty));
            Assert.Equal("No Label", read.GetString(Key.GoogleContactLabelFromOutlook, string.Empty));
            Assert.Equal(new[] { Account }, read.Data.ConfigData.FindAll(p => p.K == Key.GoogleCalendarsToOutlook).ConvertAll(p => p.V));
        }

        [Fact]
        public void CancelLeavesTheSettingsFile()
        {
            Settings settings = new Settings();
            settings.Data.GoogleAccount = "old@example.org";
            settings.Write();
            string file = Settings.Folder + "Settings.json";
            string before = File.ReadAllText(file);
            frmWizard1 wizard = NewWizard(settings);

            EnterAccount(wizard, Account);
            WaitForAccessCheck(wizard);
            ((Button)Find(wizard, "btnCancel")).PerformClick();

            // Both the file text and the settings object passed to the wizard keep the old
            // account.
            Assert.Equal(before, File.ReadAllText(file));
            Assert.Equal("old@example.org", settings.Data.GoogleAccount);
        }

        [Fact]
        public void AddressThatIsNoEmailStaysOnPage10()
        {
            frmWizard1 wizard = NewWizard(new Settings());
            // Modal.Answer runs the entry and gives back a collection, which must hold exactly one
            // item for a text that is not an address.
            Assert.Single(Modal.Answer(() => EnterAccount(wizard, "anna.berg at example")));

            Assert.True(Find(wizard, "frmWizard1_10_Google").Visible);
            Assert.False(Find(wizard, "frmWizard1_15_GoogleAuth").Visible);
            wizard.Close();
        }

        [Fact]
        public void DayBoxesOnPage16TakeNewNumbersWithoutErrorsWhileTyping()
        {
            frmWizard1_16 page = new frmWizard1_16(new TextResources("en"));
            page.Show();
            page.Set();
            TextBox startDays = (TextBox)Find(page, "txtCalStartDays"), endDays = (TextBox)Find(page, "txtCalEndDays");

            // each text as the boxes show it, key by key, after the old number was deleted
            Assert.Empty(Modal.Answer(() =>
            {
                // The empty and lone minus texts appear between keystrokes and must not add
                // anything to the collection that Answer gives back.
                foreach (string text in new[] { "", "-", "-6", "-60" }) startDays.Text = text;
                foreach (string text in new[] { "", "9", "90" }) endDays.Text = text;
            }));
            page.Get();
            Assert.Equal(-60, page.SynchronizeCalStartDays);
            Assert.Equal(90, page.SynchronizeCalEndDays);
            page.Close();
        }

        [Fact]
        public void SetOnPage10RemovesTheTokenAndPage15ReportsNoAccess()
        {
            string tokenFolder = new DraviBex.GoogleHandler.GoogleBasics().UserTokenFolder;
            // The token stored by the constructor must be there first, or the check below would
            // pass without Set doing anything.
            Assert.NotEmpty(Directory.GetFiles(tokenFolder));
            frmWizard1 wizard = NewWizard(new Settings());
            ((Button)Find(wizard, "btnNext")).PerformClick();
            Find(wizard, "txtGoogleAccount").Text = Account;
            ((Button)Find(wizard, "btnGoogleAccountSet")).PerformClick();
            WaitForAccessCheck(wizard);

            // Passes whether Set deleted the folder or only emptied it.
            Assert.False(Directory.Exists(tokenFolder) && Directory.GetFiles(tokenFolder).Length > 0);
            // Either language's text is accepted, since the wizard's language is not fixed here.
            Assert.Matches("Calendar: no access|Kalender: kein Zugriff", Find(wizard, "lblGoogleAccount").Text);
            wizard.Close();
        }
    }
}
