/*
 * Summary page that builds one localized text describing the configured calendar and contact
 * synchronization in both directions. The caller fills the public fields with IDs, folder paths
 * and labels and then calls Set, which turns them into readable names and puts the result in the
 * summary label. Google calendar names are read from a JSON file in the user's application data
 * folder rather than passed in. Outlook folder names come from the display-name lists matched by
 * FullPath. A lookup that fails shows "-" or empty quotes instead.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DraviBex.Common;
using DraviBex.GoogleHandler;
using System.IO;

namespace DraviBex.Forms
{
    public partial class frmWizard1_90_Summary : Form
    {
        /// <summary>
        /// When either flag is false, a fixed bilingual sentence replaces that section of the
        /// summary.
        /// </summary>
        public Boolean SynchronizeCalEnable = true;
        public string OutlookCalendarFolderFromGoogle = string.Empty;
        public List<string> OutlookCalendarFoldersToGoogle = new List<string>();
        public string GoogleCalendarFromOutlook = string.Empty;
        public List<string> GoogleCalendarsToOutlook = new List<string>();

        public Boolean SynchronizeConEnable = true;
        public string OutlookContactFolderFromGoogle = string.Empty;
        public List<string> OutlookContactFoldersToGoogle = new List<string>();
        public string GoogleContactLabelFromOutlook = string.Empty;
        public List<string> GoogleContactLabelsToOutlook = new List<string>();

        /// <summary>
        /// These lists map an Outlook folder path to its display name, one for calendar folders and
        /// one for contact folders.
        /// </summary>
        public List<DisplaynameWithFullPath> ListDisplaynameWithFullPathOutlookCalendar = new List<DisplaynameWithFullPath>();
        public List<DisplaynameWithFullPath> ListDisplaynameWithFullPathOutlookContact = new List<DisplaynameWithFullPath>();

        private string newLine = Environment.NewLine;
        private TextResources _TextResources = null;

        /// <summary>
        /// Unlike the calendar page, the title is localized here in the constructor rather than in
        /// a Load handler.
        /// </summary>
        public frmWizard1_90_Summary(TextResources textResources)
        {
            _TextResources = textResources;
            InitializeComponent();
            label1.Text = _TextResources.GetTextResource("frmWizard1_90_Text9");
        }

        /// <summary>
        /// Builds the calendar section and then the contact section, separated by a blank line, and
        /// assigns the whole text to lblSummary.
        /// </summary>
        public void Set()
        {
            //get google calendar:
            string summary = string.Empty;

            if (SynchronizeCalEnable)
            {
                List<GoogleCalendarInfo> listGoogleCalendars = new List<GoogleCalendarInfo>();
                // The calendar list comes from GoogleCalendars.json in the DraviBex folder under
                // the application data folder; if the file is absent the list stays empty and no
                // Google calendar names are shown.
                string googlecalendarsFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\DraviBex\\GoogleCalendars.json";
                if (File.Exists(googlecalendarsFile))
                    listGoogleCalendars = DeSerializeJson.DeserializeJson<List<GoogleCalendarInfo>>(googlecalendarsFile);

                //to outlook:
                string googleToOutlook = _TextResources.GetTextResource("frmWizard1_90_Text1") + " ";
                // With an empty list the Google names are left out, but the sentence still gets
                // its Outlook folder part.
                if (listGoogleCalendars != null && listGoogleCalendars.Count > 0)
                    foreach (string calendar in GoogleCalendarsToOutlook)
                    {
                        GoogleCalendarInfo c = listGoogleCalendars.Find(p => p.ID == calendar);
                        if (c != null)
                            googleToOutlook += "'" + c.Summary + "', ";
                    }

                // An Outlook folder path with no matching entry is shown as '-'.
                DisplaynameWithFullPath option = ListDisplaynameWithFullPathOutlookCalendar.Find(p => p.FullPath == OutlookCalendarFolderFromGoogle);
                googleToOutlook += _TextResources.GetTextResource("frmWizard1_90_Text2") + " '" + (option != null ? option.Displayname : "-") + "' ";

                summary += googleToOutlook + newLine;


                //to Google
                string outlookToGoogle = _TextResources.GetTextResource("frmWizard1_90_Text3") + " ";
                foreach (string calendar in OutlookCalendarFoldersToGoogle)
                {
                    option = ListDisplaynameWithFullPathOutlookCalendar.Find(p => p.FullPath == calendar);
                    outlookToGoogle += "'" + (option != null ? option.Displayname : "-") + "' ";
                }

                string cal = string.Empty;
                if (listGoogleCalendars != null && listGoogleCalendars.Count > 0)
                {
                    // If the ID matches no calendar, cal stays empty and the text shows ''.
                    GoogleCalendarInfo c = listGoogleCalendars.Find(p => p.ID == GoogleCalendarFromOutlook);
                    if (c != null)
                        cal = c.Summary;
                }
                outlookToGoogle += _TextResources.GetTextResource("frmWizard1_90_Text4") + " '" + cal + "' ";

                summary += outlookToGoogle;
            }
            else
            {
                // Plain assignment is enough here, because summary is still empty at this point.
                summary = "Synchronisation Kalender deaktiviert. / Calendar sync deactivated.";
            }

            summary += newLine + newLine;

            //get google contacts:
            if (SynchronizeConEnable)
            {
                string googleToOutlook = _TextResources.GetTextResource("frmWizard1_90_Text5") + " ";
                
                // Contact labels are shown only by their last backslash-separated segment.
                foreach (string label in GoogleContactLabelsToOutlook)
                {
                    googleToOutlook += "'" + LastPart(label) + "' ";
                }

                string folder = "'-'";
                DisplaynameWithFullPath option = ListDisplaynameWithFullPathOutlookContact.Find(p => p.FullPath == OutlookContactFolderFromGoogle);
                if (option != null)
                {
                    folder = "'" + option.Displayname + "'";
                }
                
                googleToOutlook += _TextResources.GetTextResource("frmWizard1_90_Text6") + " " +  folder + " ";

                summary += googleToOutlook + newLine;
                

                string outlookToGoogle = _TextResources.GetTextResource("frmWizard1_90_Text7") + " ";
                foreach (string contactFolder in OutlookContactFoldersToGoogle)
                {
                    // Each unresolved contact folder is shown as '-', so the number of folders
                    // listed stays visible.
                    option = ListDisplaynameWithFullPathOutlookContact.Find(p => p.FullPath == contactFolder);
                    if (option != null)
                    {
                        outlookToGoogle += "'" + option.Displayname + "' ";
                    }
                    else
                        outlookToGoogle += "'-' ";
                }
                
                outlookToGoogle += _TextResources.GetTextResource("frmWizard1_90_Text8") + " '" + LastPart(GoogleContactLabelFromOutlook) + "' "  + newLine;

                summary += outlookToGoogle;
            }
            else
            {
                summary += "Synchronisation Kontakte deaktiviert. / Contacts sync deactivated.";
            }

            lblSummary.Text = summary;
        }

        /// <summary>
        /// Returns the text after the last backslash: for "Groups\Family", pos is 6 and the result
        /// is "Family". With no backslash, pos is -1 and the whole string is returned.
        /// </summary>
        private string LastPart(string folder)
        {
            Int32 pos = folder.LastIndexOf("\\");
            return folder.Substring(pos + 1);
        }
    }
}
