/*
 * Runtime half of the Outlook explorer ribbon: it relabels the buttons from a text-resource
 * lookup, changes the state button's label and icon on request, and turns button clicks into the
 * OnSyncNow, OnSyncConfiguration and OnAboutBox events declared beside the layout. Sync clicks
 * also drive a counter persisted in Settings that now and then offers a feedback page, so Settings
 * has to be assigned before the sync button is used. The remaining buttons open the help page in
 * the default browser or open the add-in's log file.
 */
using DraviBexOutlook2013.Properties;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Text;

namespace DraviBexOutlook2013
{
    public partial class Ribbon_Bar
    {
        private void Ribbon_Bar_Load(object sender, Microsoft.Office.Tools.Ribbon.RibbonUIEventArgs e)
        {
        }

        public void SetState(string state)
        {
            btnState.Label = state;
        }

        /// <summary>
        /// Maps a numeric state code to an icon: 1 ok, 2 warning, 3 error, 5 up, 6 down, 7 both
        /// ways; anything else, including 4 or 0, falls back to the plain cloud.
        /// </summary>
        public void SetImage(int image)
        {
            switch(image)
            {
                case 1: // OK
                    btnState.Image = Resources.ok;
                    break;

                case 2: // WARNING
                    btnState.Image = Resources.warning;
                    break;

                case 3: // ERROR
                    btnState.Image = Resources.error;
                    break;

                case 5: // SYNC_UP
                    btnState.Image = Resources.cloud_up;
                    break;

                case 6: // SYNC_DOWN
                    btnState.Image = Resources.cloud_down;
                    break;

                case 7: // SYNC_UPDOWN
                    btnState.Image = Resources.cloud_sync;
                    break;

                default:
                    btnState.Image = Resources.cloud;
                    break;
            }
        }

        public DraviBex.Common.Settings Settings = null;

        /// <summary>
        /// Each button's ScreenTip reuses its label text and its SuperTip reuses its description
        /// text; until this runs, the feedback strings stay empty.
        /// </summary>
        public void SetLanguage(DraviBex.Common.TextResources textResources)
        {
            // Buttons...
            this.btnSync.Description = textResources.GetTextResource("Ribbon_btnSync_Description");
            this.btnSync.Label = textResources.GetTextResource("Ribbon_btnSync_Label");
            this.btnSync.ScreenTip = textResources.GetTextResource("Ribbon_btnSync_Label");
            this.btnSync.SuperTip = textResources.GetTextResource("Ribbon_btnSync_Description");

            this.btnState.Description = textResources.GetTextResource("Ribbon_btnState_Description");
            this.btnState.Label = textResources.GetTextResource("Ribbon_btnState_Label");
            this.btnState.ScreenTip = textResources.GetTextResource("Ribbon_btnState_Label");
            this.btnState.SuperTip = textResources.GetTextResource("Ribbon_btnState_Description");
            
            this.btnConfig.Description = textResources.GetTextResource("Ribbon_btnConfig_Description");
            this.btnConfig.Label = textResources.GetTextResource("Ribbon_btnConfig_Label");
            this.btnConfig.ScreenTip = textResources.GetTextResource("Ribbon_btnConfig_Label");
            this.btnConfig.SuperTip = textResources.GetTextResource("Ribbon_btnConfig_Description");
            
            this.btnWeb.Description = textResources.GetTextResource("Ribbon_btnWeb_Description");
            this.btnWeb.Label = textResources.GetTextResource("Ribbon_btnWeb_Label");
            this.btnWeb.ScreenTip = textResources.GetTextResource("Ribbon_btnWeb_Label");
            this.btnWeb.SuperTip = textResources.GetTextResource("Ribbon_btnWeb_Description");
            
            this.btnAbout.Description = textResources.GetTextResource("Ribbon_btnAbout_Description");
            this.btnAbout.Label = textResources.GetTextResource("Ribbon_btnAbout_Label");
            this.btnAbout.ScreenTip = textResources.GetTextResource("Ribbon_btnAbout_Label");
            this.btnAbout.SuperTip = textResources.GetTextResource("Ribbon_btnAbout_Description");

            // Feedback...
            _Feedback_Label = textResources.GetTextResource("Ribbon_Feedback_Label");
            _Feedback_Description = textResources.GetTextResource("Ribbon_Feedback_Description");
        }

        private void btnSync_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            // Raises the event only when something has subscribed; the feedback check below runs
            // either way.
            if (OnSyncNow != null) OnSyncNow();

            ShowFeedbackLink();
        }

        private void btnConfig_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            if (OnSyncConfiguration != null) OnSyncConfiguration();
        }


        private void btnAbout_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            if (OnAboutBox != null) OnAboutBox();
        }

        private void btnWeb_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            Process.Start("https://www.dravibex-home.example/dravibex/");
        }

        private void btnState_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            // Builds the path to DraviBex.log in the user's roaming application-data folder, which
            // Process.Start then opens with the program the shell associates with that file type.
            string fn = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\DraviBex\\DraviBex.log";
            Process.Start(fn);
        }

        private void ShowFeedbackLink()
        {
            // Show Feedback link?
            bool hidden = false;
            // Feature16 acts as an opt-out flag: when the stored text is not a valid boolean,
            // TryParse leaves hidden false and the prompt logic still runs.
            bool.TryParse(Settings.GetString(DraviBex.Common.Key.Feature16, false.ToString()), out hidden);
            if (hidden) return;

            string key = "FeedbackForm";
            int i = 0;

            // A missing or non-numeric counter parses as 0. The prompt fires when the stored count
            // is 10, 50, 90 and so on, which is the 11th sync click and every 40th after that; for
            // example, a stored 10 shows the box and is saved back as 11.
            if ((int.TryParse(Settings.GetString(key, ""), out i)) && ((i % 40) == 10))
            {
                // MessageBox.Show takes the text first and the caption second, so the feedback
                // label becomes the message body and the description the window title.
                var confirmResult = System.Windows.Forms.MessageBox.Show(_Feedback_Label, _Feedback_Description, System.Windows.Forms.MessageBoxButtons.OKCancel);
                if (confirmResult == System.Windows.Forms.DialogResult.OK)
                    Process.Start("https://www.dravibex-home.example/dravibex/#feedback");
            }
            // The counter is incremented and written back on every call that gets past the
            // opt-out, whether or not the box was shown or accepted.
            i++;
            Settings.Set(key, i.ToString());
            Settings.Write();
        }
        private string _Feedback_Label = string.Empty;
        private string _Feedback_Description = string.Empty;
    }
}
