/*
 * Runs a seven-step configuration wizard whose pages are separate forms embedded in one panel and
 * shown one at a time. The constructor loads the current settings into the pages. ShowPage pushes
 * page 10's account and calendar/contact choices into later pages before each one is shown, and
 * Next pulls edited values back with Get. The contact-label and calendar pages are skipped when
 * their sync is off, and page 15 keeps Next disabled until its Google access check delivers the
 * calendars and labels to those pages. Only Finish copies page values into Settings and writes
 * them.
 */
using DraviBex.Common;
using DraviBex.GoogleHandler;
using DraviBex.Outlook2013;
using Microsoft.Office.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace DraviBex.Forms
{
    public class frmWizard1 : Form
    {
        Panel pnlPage;
        Button btnBack;
        Button btnNext;
        Button btnFinish;
        Button btnCancel;

        /// <summary>
        /// Stays 0 unless page 10 reports a user close, which copies its result here; Finish and
        /// Cancel leave it unchanged.
        /// </summary>
        public int Result = 0;

        Outlook.Application _Application = null;
        Settings _Settings = null;
        TextResources _TextResources = null;
        /// <summary>
        /// Read once from Key.Feature16 (default false) and copied to every page except the summary
        /// before any page is shown.
        /// </summary>
        bool FullVersion = false;

        frmWizard1_00_Welcome page00;
        frmWizard1_10_Google page10;
        frmWizard1_15_GoogleAuth page15;
        frmWizard1_16 page16;
        frmWizard1_45_GoogleContactGroups page45;
        frmWizard1_50_GoogleCalenders page50;
        frmWizard1_90_Summary page90;
        /// <summary>
        /// The order of this list is the navigation order: NextIndex steps through it.
        /// </summary>
        List<Form> pages = new List<Form>();
        /// <summary>
        /// Index into pages of the page on screen. Next, Back and the Google access callback read
        /// it to know where the user is.
        /// </summary>
        int pageIndex = 0;

        public frmWizard1(Outlook.Application application, Settings settings)
        {
            _Application = application;
            _Settings = settings;
            _TextResources = GetTextResources(application);
            FullVersion = _Settings.GetBool(Key.Feature16, false);

            InitializeComponent();
            this.Text = _TextResources.GetTextResource("frmWizard1_Caption");
            this.btnBack.Text = _TextResources.GetTextResource("frmWizard1_Back");
            this.btnNext.Text = _TextResources.GetTextResource("frmWizard1_Next");
            this.btnFinish.Text = _TextResources.GetTextResource("frmWizard1_Finish");
            this.btnCancel.Text = _TextResources.GetTextResource("frmWizard1_Cancel");

            page00 = new frmWizard1_00_Welcome(_TextResources);
            page10 = new frmWizard1_10_Google(_TextResources, application);
            page15 = new frmWizard1_15_GoogleAuth(_TextResources);
            page16 = new frmWizard1_16(_TextResources);
            page45 = new frmWizard1_45_GoogleContactGroups(_TextResources);
            page50 = new frmWizard1_50_GoogleCalenders(_TextResources);
            page90 = new frmWizard1_90_Summary(_TextResources);
            pages.AddRange(new Form[] { page00, page10, page15, page16, page45, page50, page90 });
            // Each page becomes a borderless child at the panel's origin. TopLevel must be false
            // first, because Windows Forms refuses to add a top-level form to a Controls
            // collection.
            foreach (Form page in pages)
            {
                page.TopLevel = false;
                page.FormBorderStyle = FormBorderStyle.None;
                page.Location = new System.Drawing.Point(0, 0);
                this.pnlPage.Controls.Add(page);
            }

            page00.FullVersion = FullVersion;

            page10.Settings = _Settings;
            page10.FullVersion = FullVersion;
            page10.GoogleAccount = _Settings.Data.GoogleAccount;
            page10.GoogleSyncAtStartup = _Settings.GetBool(Key.GoogleSyncAtStartup, false);
            // Page 10 can advance the wizard itself through the same Next path as the button, and
            // can end the whole wizard with a result of its own.
            page10.OnNextWindow += new frmWizard1_10_Google.OnNextWindowEventHandler(Next);
            page10.OnWindowClosedByUser += new frmWizard1_10_Google.WindowClosedByUserEventHandler(page10_OnWindowClosedByUser);

            page15.FullVersion = FullVersion;
            page15.OnCheckGoogleAccess += new frmWizard1_15_GoogleAuth.OnCheckGoogleAccessEventHandler(page15_OnCheckGoogleAccess);

            page16.FullVersion = FullVersion;
            page16.SynchronizeGoogle2Outlook = _Settings.GetBool(Key.SynchronizeGoogle2Outlook, true);
            page16.SynchronizeOutlook2Google = _Settings.GetBool(Key.SynchronizeOutlook2Google, true);
            page16.GoogleSyncAtTimeInterval = _Settings.GetBool(Key.GoogleSyncAtTimeInterval, false);
            page16.SynchronizeCalNumber = _Settings.GetInt(Key.SynchronizeCalNumber, 250);
            page16.SynchronizeCalStartDays = _Settings.GetInt(Key.SynchronizeCalStartDays, -30);
            page16.SynchronizeCalEndDays = _Settings.GetInt(Key.SynchronizeCalEndDays, 180);
            page16.SynchronizeConNumber = _Settings.GetInt(Key.SynchronizeConNumber, 250);

            page45.Settings = _Settings;
            page45.FullVersion = FullVersion;
            page45.GoogleContactLabelFromOutlook = _Settings.GetString(Key.GoogleContactLabelFromOutlook, string.Empty);
            // Multi-valued settings arrive as lists that GetValues builds from repeated key/value
            // pairs.
            page45.GoogleContactLabelsToOutlook = GetValues(Key.GoogleContactLabelsToOutlook);
            page45.EasyConfigurationGoogleContact = _Settings.GetBool(Key.EasyConfigurationGoogleContact, true);

            page50.Settings = _Settings;
            page50.FullVersion = FullVersion;
            page50.GoogleCalendarFromOutlook = _Settings.GetString(Key.GoogleCalendarFromOutlook, string.Empty);
            page50.GoogleCalendarsToOutlook = GetValues(Key.GoogleCalendarsToOutlook);
            page50.EasyConfigurationGoogleCalendars = _Settings.GetBool(Key.EasyConfigurationGoogleCalendars, true);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The welcome page is shown once the form loads. ShowPage hides the other embedded
            // pages, disables Back and shows Next.
            ShowPage(0);
        }

        internal static TextResources GetTextResources(Outlook.Application application)
        {
            // UI language ID 1031 (German) selects the "de" texts; every other Outlook UI
            // language, such as 1033, gets "en".
            return new TextResources(application.LanguageSettings.get_LanguageID(MsoAppLanguageID.msoLanguageIDUI) == 1031 ? "de" : "en");
        }

        /// <summary>
        /// Collects, in stored order, the value of every ConfigData pair whose key matches. A key
        /// with no pairs gives an empty list, not null.
        /// </summary>
        List<string> GetValues(string key)
        {
            List<string> values = new List<string>();
            foreach (P p in _Settings.Data.ConfigData.FindAll(p => p.K == key))
                values.Add(p.V);
            return values;
        }

        /// <summary>
        /// Replaces a multi-valued key: all existing pairs for it are removed, then one pair per
        /// value is appended at the end of ConfigData. An empty list therefore deletes the key, and
        /// duplicate values are kept as separate pairs.
        /// </summary>
        void SetValues(string key, List<string> values)
        {
            _Settings.Data.ConfigData.RemoveAll(p => p.K == key);
            foreach (string value in values)
                _Settings.Data.ConfigData.Add(new P(key, value));
        }

        /// <summary>
        /// Before showing a page, this refreshes it from page 10's current account and sync choices
        /// (for the summary, through SetSummary). Going back to page 10 and changing them is
        /// therefore reflected on later pages.
        /// </summary>
        void ShowPage(int index)
        {
            Form page = pages[index];
            pageIndex = index;

            if (page == page10)
            {
                page10.Set();
            }
            else if (page == page15)
            {
                page15.GoogleAccount = page10.GoogleAccount;
                page15.SyncCal = page10.SyncCal;
                page15.SyncCon = page10.SyncCon;
            }
            else if (page == page16)
            {
                page16.SynchronizeCalEnable = page10.SyncCal;
                page16.SynchronizeConEnable = page10.SyncCon;
                page16.Set();
                if (!FullVersion) page16.EnableControls();
            }
            else if (page == page45)
            {
                page45.SynchronizeConEnable = page10.SyncCon;
                page45.Set();
            }
            else if (page == page50)
            {
                page50.SynchronizeCalEnable = page10.SyncCal;
                page50.Set();
            }
            else if (page == page90)
            {
                SetSummary();
                page90.Set();
            }

            // Every other page is hidden, not just the previous one, so exactly one page is
            // visible whatever route led here.
            foreach (Form p in pages)
                if (p != page) p.Hide();
            page.Show();

            btnBack.Enabled = index > 0;
            // Next and Finish share one spot on the form, and exactly one of them is visible. Next
            // starts disabled on page 15 and is re-enabled by the access callback.
            btnNext.Visible = page != page90;
            btnNext.Enabled = page != page15;
            btnFinish.Visible = page == page90;

            // The check is started on every visit to page 15, including a return via Back from
            // page 16.
            if (page == page15) page15.CheckGoogleAccount();
        }

        /// <summary>
        /// Moves by step (+1 or -1) and keeps moving while it lands on the contact-label page with
        /// contact sync off, or on the calendar page with calendar sync off. Example: from page 16
        /// (index 3) with contacts off and calendars on, +1 gives 4, which is skipped, then 5; with
        /// both off it reaches 6, the summary. There is no bounds check. The end pages are never
        /// skipped, Back is disabled on index 0, and Next is hidden on the summary.
        /// </summary>
        int NextIndex(int index, int step)
        {
            index += step;
            while ((pages[index] == page45 && !page10.SyncCon) || (pages[index] == page50 && !page10.SyncCal))
                index += step;
            return index;
        }

        /// <summary>
        /// Fills the summary from the saved Outlook folder settings and the choices on pages 10, 45
        /// and 50, then rebuilds the per-store folder lists.
        /// </summary>
        void SetSummary()
        {
            OutlookCalendar outlookCalendar = new OutlookCalendar(_Application, _Settings);
            OutlookContact outlookContact = new OutlookContact(_Application);

            string calendarFolder = _Settings.GetString(Key.OutlookCalendarFolderFromGoogle, string.Empty);
            // An empty or missing saved folder falls back to Outlook's default calendar folder,
            // and an empty folder list falls back to a one-item list of that folder. Contacts use
            // the default contacts folder in both directions.
            if (string.IsNullOrEmpty(calendarFolder)) calendarFolder = outlookCalendar.GetCalendarDefaultFolder();
            List<string> calendarFolders = GetValues(Key.OutlookCalendarFoldersToGoogle);
            if (calendarFolders.Count == 0) calendarFolders.Add(outlookCalendar.GetCalendarDefaultFolder());
            string contactFolder = outlookContact.GetContactDefaultFolder();

            page90.SynchronizeCalEnable = page10.SyncCal;
            page90.GoogleCalendarFromOutlook = page50.GoogleCalendarFromOutlook;
            page90.GoogleCalendarsToOutlook = page50.GoogleCalendarsToOutlook;
            page90.OutlookCalendarFolderFromGoogle = calendarFolder;
            page90.OutlookCalendarFoldersToGoogle = calendarFolders;
            page90.SynchronizeConEnable = page10.SyncCon;
            page90.GoogleContactLabelFromOutlook = page45.GoogleContactLabelFromOutlook;
            page90.GoogleContactLabelsToOutlook = page45.GoogleContactLabelsToOutlook;
            page90.OutlookContactFolderFromGoogle = contactFolder;
            page90.OutlookContactFoldersToGoogle = new List<string>() { contactFolder };

            // Cleared first because SetSummary runs on every visit to the summary; otherwise going
            // Back and then Next again would duplicate every entry.
            page90.ListDisplaynameWithFullPathOutlookCalendar.Clear();
            page90.ListDisplaynameWithFullPathOutlookContact.Clear();
            OutlookBasics outlookBasics = new OutlookBasics(_Application);
            foreach (string store in outlookBasics.GetStores())
            {
                List<string> folders = outlookCalendar.GetCalendarFolders(store);
                // A store whose folder lookup returns null is skipped for that folder type.
                if (folders != null)
                    foreach (string folder in folders)
                        page90.ListDisplaynameWithFullPathOutlookCalendar.Add(new DisplaynameWithFullPath() { Displayname = Displayname(folder, store), FullPath = folder });
                folders = outlookContact.GetContactFolders(store);
                if (folders != null)
                    foreach (string folder in folders)
                        page90.ListDisplaynameWithFullPathOutlookContact.Add(new DisplaynameWithFullPath() { Displayname = Displayname(folder, store), FullPath = folder });
            }
        }

        string Displayname(string fullPath, string store)
        {
            // Takes the text after the last backslash and appends the store in parentheses:
            // "\\Mailbox\Calendar" with store "Mailbox" gives "Calendar (Mailbox)". With no
            // backslash, LastIndexOf returns -1, so the whole path is kept.
            return fullPath.Substring(fullPath.LastIndexOf("\\") + 1) + " (" + store + ")";
        }

        /// <summary>
        /// Treats page 15's access result as a bit mask: bit 1 reads the Google calendars and bit 2
        /// the contact groups, so 3 reads both and 2 leaves the calendar list empty. A failed
        /// connection, a null calendar result or an exception leaves a list empty, or as filled as
        /// it got. The lists are handed over in every case.
        /// </summary>
        void page15_OnCheckGoogleAccess(int access)
        {
            List<GoogleCalendarInfo> calendars = new List<GoogleCalendarInfo>();
            List<P> labels = new List<P>();
            try
            {
                if ((access & 1) == 1)
                {
                    GoogleCalendar googleCalendar = new GoogleCalendar(_Settings);
                    if (googleCalendar.Connect(page15.GoogleAccount))
                        calendars = googleCalendar.GetAllCalendars() ?? calendars;
                    // The calendar list is saved as GoogleCalendars.json in the settings folder
                    // whenever bit 1 is set, even when it is empty. CreateDirectory does nothing
                    // if the folder already exists.
                    Directory.CreateDirectory(Settings.Folder);
                    File.WriteAllText(Settings.Folder + "GoogleCalendars.json", new DeSerializeJson().SerializeJsonString(calendars));
                }
                if ((access & 2) == 2)
                {
                    GoogleContactPeopleApi googleContacts = new GoogleContactPeopleApi(_Settings);
                    if (googleContacts.Connect(page15.GoogleAccount))
                        labels = googleContacts.GetAllUserSpecificContactGroups();
                }
            }
            catch (Exception ex)
            {
                Logging.Add(ex, "frmWizard1::page15_OnCheckGoogleAccess()", "Error reading Google calendars and contact labels.", MessageType.Error);
            }

            try
            {
                // BeginInvoke queues the update on the thread that owns the form, where pages and
                // buttons may be touched. It throws if the form's window handle no longer exists,
                // and the catch logs that as a warning.
                this.BeginInvoke((MethodInvoker)(() =>
                {
                    page50.GoogleCalendars = calendars;
                    page45.GoogleContactLabels = labels;
                    // Next is re-enabled only if the user is still on page 15; on any other page
                    // ShowPage has already set it.
                    if (pages[pageIndex] == page15) btnNext.Enabled = true;
                }));
            }
            catch (Exception ex)
            {
                Logging.Add(ex, "frmWizard1::page15_OnCheckGoogleAccess()", "Wizard closed before the Google access check ended.", MessageType.Warning);
            }
        }

        /// <summary>
        /// Copies page 10's result into Result and closes without the copy and write that Finish
        /// performs.
        /// </summary>
        void page10_OnWindowClosedByUser(int result)
        {
            Result = result;
            this.Close();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            Next();
        }

        /// <summary>
        /// Pulls the current page's edits into its properties before moving on. Page 10 blocks the
        /// move while its account is empty, and pages without a Get (welcome, access check) simply
        /// advance.
        /// </summary>
        void Next()
        {
            Form page = pages[pageIndex];
            if (page == page10)
            {
                page10.Get();
                if (string.IsNullOrEmpty(page10.GoogleAccount)) return;
            }
            else if (page == page16) page16.Get();
            else if (page == page45) page45.Get();
            else if (page == page50) page50.Get();

            ShowPage(NextIndex(pageIndex, 1));
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // Back does not call Get, so edits on the page being left are read only when Next is
            // pressed there.
            ShowPage(NextIndex(pageIndex, -1));
        }

        /// <summary>
        /// Copies every page's values into Settings: booleans and numbers are stored as their
        /// ToString text (for example "True"), and the label and calendar lists go through
        /// SetValues. It then writes the settings, logs the account and flushes the log before
        /// closing.
        /// </summary>
        private void btnFinish_Click(object sender, EventArgs e)
        {
            _Settings.Data.GoogleAccount = page10.GoogleAccount;
            _Settings.Set(Key.GoogleSyncAtStartup, page10.GoogleSyncAtStartup.ToString());
            _Settings.Set(Key.SynchronizeCalEnable, page10.SyncCal.ToString());
            _Settings.Set(Key.SynchronizeConEnable, page10.SyncCon.ToString());

            _Settings.Set(Key.SynchronizeGoogle2Outlook, page16.SynchronizeGoogle2Outlook.ToString());
            _Settings.Set(Key.SynchronizeOutlook2Google, page16.SynchronizeOutlook2Google.ToString());
            _Settings.Set(Key.GoogleSyncAtTimeInterval, page16.GoogleSyncAtTimeInterval.ToString());
            _Settings.Set(Key.SynchronizeCalNumber, page16.SynchronizeCalNumber.ToString());
            _Settings.Set(Key.SynchronizeCalStartDays, page16.SynchronizeCalStartDays.ToString());
            _Settings.Set(Key.SynchronizeCalEndDays, page16.SynchronizeCalEndDays.ToString());
            _Settings.Set(Key.SynchronizeConNumber, page16.SynchronizeConNumber.ToString());

            _Settings.Set(Key.GoogleContactLabelFromOutlook, page45.GoogleContactLabelFromOutlook);
            SetValues(Key.GoogleContactLabelsToOutlook, page45.GoogleContactLabelsToOutlook);
            _Settings.Set(Key.EasyConfigurationGoogleContact, page45.EasyConfigurationGoogleContact.ToString());

            _Settings.Set(Key.GoogleCalendarFromOutlook, page50.GoogleCalendarFromOutlook);
            SetValues(Key.GoogleCalendarsToOutlook, page50.GoogleCalendarsToOutlook);
            _Settings.Set(Key.EasyConfigurationGoogleCalendars, page50.EasyConfigurationGoogleCalendars.ToString());

            _Settings.Write();
            Logging.Add(null, "frmWizard1::btnFinish_Click()", "Configuration saved.", "Account: " + _Settings.Data.GoogleAccount, MessageType.Information);
            Logging.WriteLogFile();

            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closes without copying page values or writing settings.
            this.Close();
        }

        private void InitializeComponent()
        {
            this.pnlPage = new System.Windows.Forms.Panel();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnFinish = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // pnlPage
            // 
            this.pnlPage.Location = new System.Drawing.Point(0, 0);
            this.pnlPage.Name = "pnlPage";
            this.pnlPage.Size = new System.Drawing.Size(380, 310);
            this.pnlPage.TabIndex = 0;
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(110, 318);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(85, 23);
            this.btnBack.TabIndex = 1;
            this.btnBack.Text = "-Zurück";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnNext
            // 
            this.btnNext.Location = new System.Drawing.Point(200, 318);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(85, 23);
            this.btnNext.TabIndex = 2;
            this.btnNext.Text = "-Weiter";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnFinish
            // 
            this.btnFinish.Location = new System.Drawing.Point(200, 318);
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.Size = new System.Drawing.Size(85, 23);
            this.btnFinish.TabIndex = 3;
            this.btnFinish.Text = "-Fertigstellen";
            this.btnFinish.UseVisualStyleBackColor = true;
            this.btnFinish.Visible = false;
            this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(290, 318);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(85, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "-Abbrechen";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // frmWizard1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(380, 350);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnFinish);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.pnlPage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmWizard1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "-DraviBex Konfiguration";
            this.ResumeLayout(false);
        }
    }
}
