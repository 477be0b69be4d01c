/*
 * Lets the user choose, in a wizard step, which Google contact label is set on contacts coming
 * from Outlook and which labels are synchronized to Outlook. The caller fills the public fields,
 * calls Set to fill and enable the controls, and calls Get when the user is done to write the
 * choices back into GoogleContactLabelFromOutlook and GoogleContactLabelsToOutlook. The
 * easy-configuration check box links the two: when it is checked, the label list is disabled and
 * Get stores the single chosen label for both directions. Without FullVersion, Get ignores the
 * controls and stores fixed values.
 */
using DraviBex.Common;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DraviBex.Forms
{
    public partial class frmWizard1_45_GoogleContactGroups : Form
    {
        public string GoogleContactLabelFromOutlook = string.Empty;
        public List<string> GoogleContactLabelsToOutlook = new List<string>();
        public List<P> GoogleContactLabels = new List<P>();

        /// <summary>
        /// These flags decide which controls Set enables and how Get reads them, so they must be
        /// assigned before Set is called.
        /// </summary>
        public bool FullVersion = false;
        public bool EasyConfigurationGoogleContact = true;
        public bool SynchronizeConEnable = true;

        public Settings Settings = new Settings();
        
        private List<string> ListContactGroups = new List<string>();
        private TextResources _TextResources = null;

        private int toolTipIndex = 0;
        private ToolTip toolTip1 = new ToolTip();

        public frmWizard1_45_GoogleContactGroups(TextResources textResources)
        {
            _TextResources = textResources;

            InitializeComponent();
        }

        /// <summary>
        /// Replaces the designer's placeholder texts with strings from the TextResources passed to
        /// the constructor.
        /// </summary>
        private void frmWizard1_45_GoogleContactGroups_Load(object sender, EventArgs e)
        {
            label1.Text = _TextResources.GetTextResource("frmWizard1_45_Text1");
            label3.Text = _TextResources.GetTextResource("frmWizard1_45_Text2");
            label4.Text = _TextResources.GetTextResource("frmWizard1_45_Text3");
            label2.Text = _TextResources.GetTextResource("frmWizard1_45_Text4");
            lblLink2Helppage.Text = _TextResources.GetTextResource("frmWizard1_45_Text5");
            chkEasyConfigurationContact.Text = _TextResources.GetTextResource("frmWizard1_45_Text6");
        }

        public void Set()
        {
            // Counts labels that are pre-checked from GoogleContactLabelsToOutlook, so a default
            // can be checked when none match.
            int counter = 0;

            cmbGoogleContactLabelFromOutlook.Items.Clear();
            cmbGoogleContactLabelsToOutlook.Items.Clear();

            // "No Label" is always the first combo box item; the fallback below relies on index 0
            // and Get stores the same string.
            cmbGoogleContactLabelFromOutlook.Items.Add("No Label");

            if (GoogleContactLabels != null)
            {
                foreach (P group in GoogleContactLabels)
                {
                    // Entries whose V is null or empty are left out of both controls.
                    if (String.IsNullOrEmpty(group.V)) continue;
                    
                    cmbGoogleContactLabelFromOutlook.Items.Add(group.V);
                    Logging.Add(null, "frmWizard1_45::Set()", "Google contact label found.", "Label:'" + group.V + "'(" + group.K + ")");

                    // An exact, case-sensitive match against the saved list; Find returns null for
                    // strings when nothing matches.
                    bool IsChecked = (GoogleContactLabelsToOutlook.Find(p => p == group.V)) != null;
                    
                    cmbGoogleContactLabelsToOutlook.Items.Add(group.V, IsChecked);
                    if (IsChecked) counter++;
                }
            }

            // Example: labels Family and Work with an empty saved list leave counter at 0, so
            // Family, the first item, is checked.
            if (counter == 0)
                if (cmbGoogleContactLabelsToOutlook.Items.Count > 0)
                    cmbGoogleContactLabelsToOutlook.SetItemChecked(0, true);

            if (!String.IsNullOrEmpty(GoogleContactLabelFromOutlook)) 
            {
                cmbGoogleContactLabelFromOutlook.SelectedItem = GoogleContactLabelFromOutlook;
            }

            // With nothing selected, for instance when no label was saved, the first item, "No
            // Label", is selected.
            if (cmbGoogleContactLabelFromOutlook.SelectedItem == null)
                if (cmbGoogleContactLabelFromOutlook.Items.Count > 0)
                    cmbGoogleContactLabelFromOutlook.SelectedIndex = 0;

            chkEasyConfigurationContact.Enabled = FullVersion & SynchronizeConEnable;
            chkEasyConfigurationContact.Checked = EasyConfigurationGoogleContact;

            cmbGoogleContactLabelFromOutlook.Enabled = FullVersion & SynchronizeConEnable;
            // The label list is editable only in the full version, with synchronization enabled
            // and easy configuration off; the check box handler repeats this rule.
            cmbGoogleContactLabelsToOutlook.Enabled = FullVersion & !EasyConfigurationGoogleContact & SynchronizeConEnable;
        }

        public void Get()
        {
            // Clearing first keeps repeated calls from adding duplicates.
            GoogleContactLabelsToOutlook.Clear();

            if (FullVersion)
            {
                if (cmbGoogleContactLabelFromOutlook.SelectedItem != null)
                {
                    GoogleContactLabelFromOutlook = cmbGoogleContactLabelFromOutlook.SelectedItem.ToString();
                }
                else GoogleContactLabelFromOutlook = "No Label";

                // Example: with easy configuration on and Work selected, the result is Work and
                // [Work]; with it off, the list takes every checked item instead.
                if (chkEasyConfigurationContact.Checked)
                {
                    GoogleContactLabelsToOutlook.Add(GoogleContactLabelFromOutlook);
                }
                else
                {
                    if (cmbGoogleContactLabelsToOutlook.CheckedItems.Count > 0)
                    {
                        foreach (object l in cmbGoogleContactLabelsToOutlook.CheckedItems)
                        {
                            if (l != null)
                            {
                                GoogleContactLabelsToOutlook.Add(l.ToString());
                            }
                        }
                    }
                }
            }
            else
            {
                // Outside the full version the stored result is always "No Label" and the single
                // entry "All Labels".
                GoogleContactLabelFromOutlook = "No Label";
                GoogleContactLabelsToOutlook.Add("All Labels");
            }

            Logging.WriteLogFile();
        }

        private void lblLink2Helppage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            String helpPageLink = "https://www.sync-help.example/dravibex-konfiguration-lite-version/#step_1_45";

            // The full version gets its own help page; the link is opened through the shell.
            if (FullVersion == true)
                helpPageLink = "https://www.sync-help.example/dravibex-konfiguration-vollversion/#step_1_45";

            System.Diagnostics.Process.Start(helpPageLink);
        }

        private void chkEasyConfigurationContact_CheckStateChanged(object sender, EventArgs e)
        {
            // Keeps the field in step with the check box, so a later Set call keeps the user's
            // last choice.
            EasyConfigurationGoogleContact = chkEasyConfigurationContact.Checked;
            cmbGoogleContactLabelsToOutlook.Enabled = FullVersion & !EasyConfigurationGoogleContact & SynchronizeConEnable;
        }

        private void cmbGoogleContactGroupsToOutlook_MouseMove(object sender, MouseEventArgs e)
        {
            // The tooltip is updated only when the pointer reaches a different item, not on every
            // mouse move; an index of -1 means no item is under the pointer.
            if (toolTipIndex != cmbGoogleContactLabelsToOutlook.IndexFromPoint(e.Location))
            {
                toolTipIndex = cmbGoogleContactLabelsToOutlook.IndexFromPoint(cmbGoogleContactLabelsToOutlook.PointToClient(Control.MousePosition));
                if (toolTipIndex > -1)
                {
                    // The tooltip text is the first ListContactGroups entry that ends with the
                    // hovered item's text.
                    String s = ListContactGroups.Find(p => p.EndsWith(cmbGoogleContactLabelsToOutlook.Items[toolTipIndex].ToString()));
                    if (!String.IsNullOrEmpty(s))
                    {
                        toolTip1.SetToolTip(cmbGoogleContactLabelsToOutlook, s);
                    }
                }
            }
        }

        private void cmbGoogleContactGroupFromOutlook_SelectedIndexChanged(object sender, EventArgs e)
        {
            String s = ListContactGroups.Find(p => p.EndsWith(cmbGoogleContactLabelFromOutlook.SelectedItem.ToString()));
            if (!String.IsNullOrEmpty(s))
            {
                toolTip1.SetToolTip(cmbGoogleContactLabelFromOutlook, s);
            }
        }
    }
}
