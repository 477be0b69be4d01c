/*
 * Wizard page where the user picks which Google calendar receives Outlook appointments and which
 * Google calendars are synchronized into Outlook. The caller first fills the public fields: the
 * calendar list, the stored IDs, and the version and enable flags. It then calls Set to fill the
 * drop-down and the checked list, and later calls Get to turn the on-screen choice back into
 * calendar IDs in those same fields. Both controls show calendar summaries rather than IDs, so Get
 * maps the text back to IDs by matching Summary against GoogleCalendars. The easy-configuration
 * check box decides whether the checked list is used at all.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using DraviBex.Common;
using DraviBex.GoogleHandler;

namespace DraviBex.Forms
{
    public partial class frmWizard1_50_GoogleCalenders : Form
    {
        /// <summary>
        /// ID of the Google calendar that receives Outlook entries; Set reads it to choose the
        /// drop-down selection, and Get rewrites it.
        /// </summary>
        public string GoogleCalendarFromOutlook = string.Empty;
        /// <summary>
        /// IDs of the Google calendars synchronized into Outlook; Set uses them to pre-check list
        /// entries, and Get clears and refills the list.
        /// </summary>
        public List<string> GoogleCalendarsToOutlook = new List<string>();
        /// <summary>
        /// Calendars offered on this page; Set and Get look them up by Primary, ID or Summary.
        /// </summary>
        public List<GoogleCalendarInfo> GoogleCalendars = new List<GoogleCalendarInfo>();
        public Boolean FullVersion = false;
        /// <summary>
        /// When true, a single calendar serves both directions; the CheckStateChanged handler keeps
        /// it equal to the check box.
        /// </summary>
        public Boolean EasyConfigurationGoogleCalendars = true;
        public Boolean SynchronizeCalEnable = true;
        public Settings Settings = new Settings();
        private List<string> ListContactGroups = new List<string>();
        private TextResources _TextResources = null;

        /// <summary>
        /// The text resources are stored before InitializeComponent so that the Load handler can
        /// localize the captions.
        /// </summary>
        public frmWizard1_50_GoogleCalenders(TextResources textResources)
        {
            _TextResources = textResources;
            InitializeComponent();
        }

        /// <summary>
        /// Replaces the designer's placeholder captions with localized text, using keys built from
        /// the page name and an index.
        /// </summary>
        private void frmWizard1_50_GoogleCalenders_Load(object sender, EventArgs e)
        {
            label1.Text = _TextResources.GetTextResource("frmWizard1_50_Text1");
            label3.Text = _TextResources.GetTextResource("frmWizard1_50_Text2");
            label4.Text = _TextResources.GetTextResource("frmWizard1_50_Text3");
            label2.Text = _TextResources.GetTextResource("frmWizard1_50_Text4");
            lblLink2Helppage.Text = _TextResources.GetTextResource("frmWizard1_50_Text5");
            chkEasyConfigurationGoogleCalendar.Text = _TextResources.GetTextResource("frmWizard1_50_Text6");
        }

        /// <summary>
        /// Rebuilds both controls from GoogleCalendars and the stored IDs, selects the drop-down
        /// entry and sets which controls are enabled. The step variable records the last stage
        /// reached, so a caught exception is logged with that stage; it is not rethrown, and the
        /// controls may stay partly filled.
        /// </summary>
        public void Set()
        {
            Int32 step = 0;
            Int32 counter = 0;
            cmbGoogleCalendarFromOutlook.Items.Clear();
            cmbGoogleCalendarsToOutlook.Items.Clear();
            try
            {
                Boolean isChecked = false;
                GoogleCalendarInfo primarayCalendar = null;

                // In the full version with calendar sync enabled, the primary calendar is added
                // first, whatever its access role, so it sits at the top of both controls.
                if (FullVersion & SynchronizeCalEnable)
                {
                    step = 10;
                    primarayCalendar = GoogleCalendars.Find(p => p.Primary == true);
                    if (primarayCalendar != null)
                    {
                        cmbGoogleCalendarFromOutlook.Items.Add(primarayCalendar.Summary);

                        isChecked = GoogleCalendarsToOutlook.Find(p => p == primarayCalendar.ID) != null;
                        // Checked-list entries have the form "Summary(AccessRole)", for example
                        // "Work(owner)"; Get strips everything from the last "(" to recover the
                        // summary.
                        cmbGoogleCalendarsToOutlook.Items.Add(primarayCalendar.Summary + "(" + primarayCalendar.AccessRole + ")", isChecked);

                        // The counter tallies pre-checked entries so that a default can be applied
                        // further down if none were checked.
                        if (isChecked)
                            counter++;
                    }
                }

                //Load calendars:

                step = 30;
                if (GoogleCalendars != null)
                    foreach (GoogleCalendarInfo calendar in GoogleCalendars)
                    {
                        // Calendars without an ID are skipped, because selections are stored by
                        // ID.
                        if (string.IsNullOrEmpty(calendar.ID))
                            continue;

                        step = 40;
                        // Only calendars with access role owner or writer, compared without case
                        // or surrounding spaces, are offered as the target for Outlook entries;
                        // the Contains check stops the primary calendar from appearing twice.
                        if (calendar.AccessRole.Trim().ToLower() == "owner" || calendar.AccessRole.Trim().ToLower() == "writer")
                            if (!cmbGoogleCalendarFromOutlook.Items.Contains(calendar.Summary))
                                cmbGoogleCalendarFromOutlook.Items.Add(calendar.Summary);

                        step = 41;
                        isChecked = GoogleCalendarsToOutlook.Find(p => p == calendar.ID) != null;
                        string cal = calendar.Summary + "(" + calendar.AccessRole + ")";
                        // This also keeps the primary calendar, already added above, from being
                        // listed or counted a second time.
                        if (!cmbGoogleCalendarsToOutlook.Items.Contains(cal))
                        {
                            cmbGoogleCalendarsToOutlook.Items.Add(calendar.Summary + "(" + calendar.AccessRole + ")", isChecked);
                            if (isChecked)
                                counter++;
                        }
                        Logging.Add(null, "frmWizard1_50::Set()", "Google calendar found.", "Calendar: '" + calendar.Summary + "' Checked: " + isChecked.ToString() + " AccessRole: '" + calendar.AccessRole + "' ID: " + calendar.ID, MessageType.Information);
                    }

                step = 50;
                GoogleCalendarInfo selectedFromOutlook = null;
                // The stored ID is resolved to a calendar because the drop-down is selected by
                // Summary.
                if (!string.IsNullOrEmpty(GoogleCalendarFromOutlook))
                    selectedFromOutlook = GoogleCalendars.Find(p => p.ID == GoogleCalendarFromOutlook);

                step = 70;
                // The selection order is: stored calendar, then primary calendar, then the first
                // item. If the stored calendar is not in the drop-down, for example because it is
                // a reader calendar, the drop-down is left without a selection.
                if (cmbGoogleCalendarFromOutlook.Items.Count > 0)
                    if (selectedFromOutlook != null)
                    {
                        step = 90;
                        if (cmbGoogleCalendarFromOutlook.Items.Contains(selectedFromOutlook.Summary))
                            cmbGoogleCalendarFromOutlook.SelectedItem = selectedFromOutlook.Summary;
                    }
                    else if (primarayCalendar != null)
                    {
                        step = 110;
                        if (cmbGoogleCalendarFromOutlook.Items.Contains(primarayCalendar.Summary))
                            cmbGoogleCalendarFromOutlook.SelectedItem = primarayCalendar.Summary;
                    }
                    else
                    {
                        step = 130;
                        cmbGoogleCalendarFromOutlook.SelectedIndex = 0;
                    }

                step = 150;
                // If nothing was pre-checked, the first entry is checked so that at least one
                // calendar is chosen; this is the primary calendar when it was added first.
                if (counter == 0)
                    if (cmbGoogleCalendarsToOutlook.Items.Count > 0)
                        cmbGoogleCalendarsToOutlook.SetItemChecked(0, true);

                // The checked list can be edited only in the full version, with sync enabled and
                // easy configuration off.
                chkEasyConfigurationGoogleCalendar.Enabled = FullVersion & SynchronizeCalEnable;
                chkEasyConfigurationGoogleCalendar.Checked = EasyConfigurationGoogleCalendars;
                cmbGoogleCalendarFromOutlook.Enabled = FullVersion & SynchronizeCalEnable;
                cmbGoogleCalendarsToOutlook.Enabled = FullVersion & !EasyConfigurationGoogleCalendars & SynchronizeCalEnable;
            }
            catch(Exception ex)
            {
                Logging.Add(ex, "frmWizard1_50::Set()", "Error(" + step.ToString() + ") in setting calendar.", string.Empty, MessageType.Error);

            }
        }

        /// <summary>
        /// Writes the on-screen choice back into GoogleCalendarFromOutlook and
        /// GoogleCalendarsToOutlook, resetting both first. In the lite version the controls are
        /// ignored and only the defaults at the end apply.
        /// </summary>
        public void Get()
        {
            GoogleCalendarsToOutlook.Clear();
            GoogleCalendarFromOutlook = string.Empty;

            if (FullVersion)
            {
                //TO Google:
                string calendarFromOutlook = string.Empty;
                if (cmbGoogleCalendarFromOutlook.SelectedItem != null)
                    calendarFromOutlook = cmbGoogleCalendarFromOutlook.SelectedItem.ToString();
                GoogleCalendarInfo calendar = null;

                if (!string.IsNullOrEmpty(calendarFromOutlook))
                    calendar = GoogleCalendars.Find(p => p.Summary == calendarFromOutlook);

                if (calendar != null)
                {
                    GoogleCalendarFromOutlook = calendar.ID;
                }

                // With easy configuration on, the calendar that receives Outlook entries is also
                // the only calendar synchronized to Outlook.
                if (EasyConfigurationGoogleCalendars)
                {
                    if (calendar != null)
                        GoogleCalendarsToOutlook.Add(calendar.ID);
                }
                else
                {
                    if (cmbGoogleCalendarsToOutlook.CheckedItems.Count > 0)
                    {
                        foreach (object calendarName in cmbGoogleCalendarsToOutlook.CheckedItems)
                        {
                            if (calendarName != null)
                            {
                                string calendarText = calendarName.ToString();
                                // Strips the access-role suffix: for "Work(owner)",
                                // LastIndexOf("(") returns 4, giving "Work". Using the last "("
                                // keeps any parentheses inside the summary.
                                String calendarWithoutAccessRole = calendarText.Substring(0, calendarText.LastIndexOf("("));

                                GoogleCalendarInfo calendarInfo = GoogleCalendars.Find(p => p.Summary == calendarWithoutAccessRole);
                                // Two entries with the same summary resolve to the same calendar,
                                // so the Contains check stops its ID being added twice.
                                if (calendarInfo != null)
                                    if (!GoogleCalendarsToOutlook.Contains(calendarInfo.ID))
                                        GoogleCalendarsToOutlook.Add(calendarInfo.ID);
                            }
                        }
                    }
                }
            }

            //To outlook:
            GoogleCalendarInfo c = GoogleCalendars.Find(p => p.Primary == true);
            // The default calendar is the primary one, or else the first calendar the user owns or
            // can write to.
            if (c == null)
                c = GoogleCalendars.Find(p => p.AccessRole.ToLower() == "owner" || p.AccessRole.ToLower() == "writer");

            // If the form yielded no target, as in the lite version or when no summary matched,
            // the default is used; in easy mode it is also synchronized to Outlook.
            if (string.IsNullOrEmpty(GoogleCalendarFromOutlook))
                if (c != null)
                {
                    GoogleCalendarFromOutlook = c.ID;
                    if (EasyConfigurationGoogleCalendars)
                        if (!GoogleCalendarsToOutlook.Contains(c.ID))
                            GoogleCalendarsToOutlook.Add(c.ID);
                }

            //One calendar needed:
            if (GoogleCalendarsToOutlook.Count == 0)
                if (c != null)
                    GoogleCalendarsToOutlook.Add(c.ID);
        }

        /// <summary>
        /// Applies the same enable rule as the end of Set, so toggling the box immediately locks or
        /// unlocks the checked list.
        /// </summary>
        private void chkEasyConfigurationGoogleCalendar_CheckStateChanged(object sender, EventArgs e)
        {
            EasyConfigurationGoogleCalendars = chkEasyConfigurationGoogleCalendar.Checked;
            cmbGoogleCalendarsToOutlook.Enabled = FullVersion & !EasyConfigurationGoogleCalendars & SynchronizeCalEnable;
        }

        private void lblLink2Helppage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string url = "https://www.sync-help.example/dravibex-konfiguration-lite-version/#step_1_50";
            // The full version opens a different help section than the lite version; Process.Start
            // hands the address to the shell.
            if (this.FullVersion)
                url = "https://www.sync-help.example/dravibex-konfiguration-vollversion/#step_1_50";
            Process.Start(url);
        }
    }
}
