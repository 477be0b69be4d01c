/*
 * Wizard page where the user enters the Google account, chooses what to synchronize and whether to
 * sync at Outlook startup, and can start the license upgrade. The caller fills the public fields
 * and calls Set to copy them into the controls; once the user is done, Get copies the control
 * state back into the same fields. Set takes the calendar and contacts flags from Settings, not
 * from the fields. In the lite version the sync group and startup checkbox are disabled. The page
 * reports back through two events: OnNextWindow after the token folder reset, and
 * OnWindowClosedByUser with a nonzero unlock result.
 */
using DraviBex.Common;
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace DraviBex.Forms
{
    public class frmWizard1_10_Google : Form
    {
        Microsoft.Office.Interop.Outlook.Application _Application = null;
        Label label1;
        LinkLabel lblLink2Helppage;
        CheckBox chkGoogleSyncAtStartup;
        TextBox txtGoogleAccount;
        Label label2;
        Label label3;
        private Button btnActivateNow;
        private LinkLabel linkLabel1;
        private Button btnGoogleAccountSet;
        private RadioButton rbSyncCalCon;
        private RadioButton rbSyncCon;
        private RadioButton rbSyncCal;
        private System.ComponentModel.IContainer components = null;
        private GroupBox gbSync;

        /// <summary>
        /// Raised only from btnGoogleAccountSet_Click, and only after the token folder was removed
        /// without an exception.
        /// </summary>
        public event OnNextWindowEventHandler OnNextWindow;
        public delegate void OnNextWindowEventHandler();

        /// <summary>
        /// Raised only when the unlock dialog ends with a nonzero Result, which is passed on
        /// unchanged.
        /// </summary>
        public event WindowClosedByUserEventHandler OnWindowClosedByUser;
        public delegate void WindowClosedByUserEventHandler(int result);


        /// <summary>
        /// Supplies the sync flags read in Set and the license and Feature16 values read by the
        /// upgrade button; the same instance is handed to the unlock dialog.
        /// </summary>
        public Settings Settings = new Settings();
        public bool FullVersion = false;
        public string GoogleAccount = string.Empty;
        public bool GoogleSyncAtStartup = false;

        TextResources _TextResources = null;
        public bool LicenseCheckSuccessful = false;
        frmUnlock form = null;

        public bool SyncCal = false;
        public bool SyncCon = false;


        public frmWizard1_10_Google(TextResources textResources, Microsoft.Office.Interop.Outlook.Application application)
        {
            _TextResources = textResources;
            _Application = application;
            InitializeComponent();
        }
        public void Set()
        {
            // The startup checkbox can be checked only in the full version; in the lite version it
            // is cleared and disabled, so Get then reads false.
            this.chkGoogleSyncAtStartup.Checked = GoogleSyncAtStartup && FullVersion;
            this.chkGoogleSyncAtStartup.Enabled = FullVersion;
            this.txtGoogleAccount.Text = GoogleAccount;

            // These overwrite any SyncCal or SyncCon value the caller stored in the fields before
            // calling Set.
            SyncCon = Settings.GetBool(Key.SynchronizeConEnable, false);
            SyncCal = Settings.GetBool(Key.SynchronizeCalEnable, false);

            // Because & binds tighter than ||, the combined option is chosen for the lite version
            // or when both flags agree. Example: full version with SyncCal=true and SyncCon=false
            // goes to the else branch and checks only rbSyncCal. Both false also maps to the
            // combined option.
            if (!FullVersion || SyncCal & SyncCon || !SyncCal & !SyncCon)
            {
                rbSyncCalCon.Checked = true;
                rbSyncCal.Checked = false;
                rbSyncCon.Checked = false;
            }
            else
            {
                rbSyncCalCon.Checked = false;
                rbSyncCal.Checked = SyncCal;
                rbSyncCon.Checked = SyncCon;
            }

            // Disabling the group in the lite version keeps the combined option fixed, matching
            // Get, which forces both flags on there.
            this.gbSync.Enabled = FullVersion;
        }
        public void Get()
        {
            // MailAddress throws on an empty string, so an empty box also shows the message and
            // leaves GoogleAccount empty.
            string email = txtGoogleAccount.Text.Trim();
            if (ValidateEmailAdress(email))
                GoogleAccount = email;
            else
            {
                System.Windows.Forms.MessageBox.Show(_TextResources.GetTextResource("frmWizard1_10_Text8") + ": '" + email + "'",
                    _TextResources.GetTextResource("frmWizard1_10_Text9"));
                // The rejected text is not kept; after Get the caller sees an empty GoogleAccount.
                GoogleAccount = string.Empty;
            }

            // The lite version syncs both calendar and contacts, whatever the radio buttons show.
            if (!FullVersion)
            {
                SyncCal = true;
                SyncCon = true;
            }
            else
            {
                if (rbSyncCalCon.Checked)
                {
                    SyncCal = true;
                    SyncCon = true;
                }
                else
                {
                    // The radio buttons inside gbSync exclude one another, so at most one of these
                    // flags ends up true.
                    SyncCal = rbSyncCal.Checked;
                    SyncCon = rbSyncCon.Checked;
                }
            }

            GoogleSyncAtStartup = chkGoogleSyncAtStartup.Checked;
        }


        private void lblLink2Helppage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string link = "https://www.sync-addin.example/dravibex-konfiguration-lite-version/#step_1_10";
            if (FullVersion) link = "https://www.sync-addin.example/dravibex-konfiguration-vollversion/#step_1_10";
            System.Diagnostics.Process.Start(link);
        }
        /// <summary>
        /// Returns true when the MailAddress constructor accepts the string and false on any
        /// exception; the parsed address itself is not used.
        /// </summary>
        bool ValidateEmailAdress(string email)
        {
            try
            {
                var addr = new System.Net.Mail.MailAddress(email);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Picks one of three paths from stored state. With no license key it shows a hint. With a
        /// key and a successful license check, it offers to open the upgrade page with the key
        /// appended as the AppKey query value. With a key but no successful check, it opens the
        /// unlock dialog unless Feature16 is already set.
        /// </summary>
        private void BtnActivateNow_Click(object sender, EventArgs e)
        {
            string license = Settings.GetString(Key.License, "");
            if (!string.IsNullOrEmpty(license))
            {
                if (LicenseCheckSuccessful)
                {
                    System.Windows.Forms.DialogResult diaResult = System.Windows.Forms.MessageBox.Show(
                    _TextResources.GetTextResource("frmWizard1_10_Text12") + ": '",
                    _TextResources.GetTextResource("frmWizard1_10_Text13"),
                    System.Windows.Forms.MessageBoxButtons.OKCancel);
                    if (diaResult == System.Windows.Forms.DialogResult.OK)
                    {
                        string url = _TextResources.GetTextResource("frmWizard1_10_Text6_Link") + "?AppKey=" + license;
                        System.Diagnostics.Process.Start(url);
                    }
                }
                else
                {
                    bool hasElements = Settings.GetBool(Key.Feature16, false);
                    if (!hasElements)
                    {
                        // Shown modally with this page's Settings and the Outlook application;
                        // Result is read before Dispose, and a zero result raises nothing.
                        form = new frmUnlock(Settings, _Application);
                        form.ShowDialog();
                        if (form.Result != 0) OnWindowClosedByUser?.Invoke(form.Result);
                        form.Dispose();
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("Dieses Add-In ist bereits aktiviert.");
                    }
                }
            }
            else
            {
                // Reached when Settings holds no license key or an empty one.
                System.Windows.Forms.MessageBox.Show(_TextResources.GetTextResource("frmWizard1_10_Text14"),
                    _TextResources.GetTextResource("frmWizard1_10_Text15"));
            }
        }

        private void LinkLabel1_Click(object sender, EventArgs e)
        {
            string link = _TextResources.GetTextResource("frmWizard1_10_Text7_Link");
            System.Diagnostics.Process.Start(link);
        }

        /// <summary>
        /// The control texts are filled on Load, not in the constructor, so they change only once
        /// the form is loaded.
        /// </summary>
        private void frmWizard1_10_Google_Load(object sender, EventArgs e)
        {
            this.label1.Text = _TextResources.GetTextResource("frmWizard1_10_Text1");
            this.lblLink2Helppage.Text = _TextResources.GetTextResource("frmWizard1_10_Text2"); //Help page
            this.chkGoogleSyncAtStartup.Text = _TextResources.GetTextResource("frmWizard1_10_Text3"); //synchronize at outlook startup
            this.label2.Text = _TextResources.GetTextResource("frmWizard1_10_Text4"); //Google account:
            this.label3.Text = _TextResources.GetTextResource("frmWizard1_10_Text5"); //If you proceed...
            this.btnActivateNow.Text = _TextResources.GetTextResource("frmWizard1_10_Text6");               //Activate now
            this.linkLabel1.Text = _TextResources.GetTextResource("frmWizard1_10_Text7");               //More info
        }

        /// <summary>
        /// Deletes the folder reported by GoogleBasics.UserTokenFolder together with its contents,
        /// then advances the wizard. A missing folder is not an error. If the delete throws, the
        /// error is logged and the method returns before raising OnNextWindow, so the page stays.
        /// </summary>
        private void btnGoogleAccountSet_Click(object sender, EventArgs e)
        {
            GoogleHandler.GoogleBasics google = new GoogleHandler.GoogleBasics();
            string folder = google.UserTokenFolder;
            try
            {
                if (System.IO.Directory.Exists(folder))
                {
                    System.IO.Directory.Delete(folder, true);
                }

                Logging.Add(null, "frmWizard1_10_Google::btnGoogleAccountSet_Click", "Reset google account.", MessageType.Information);
            }
            catch (Exception ex)
            {
                Logging.Add(ex, "frmWizard1_10_Google::btnGoogleAccountSet_Click", "Error reseting google account.", MessageType.Error);
                return;
            }
            OnNextWindow?.Invoke();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.lblLink2Helppage = new System.Windows.Forms.LinkLabel();
            this.chkGoogleSyncAtStartup = new System.Windows.Forms.CheckBox();
            this.txtGoogleAccount = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btnActivateNow = new System.Windows.Forms.Button();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.btnGoogleAccountSet = new System.Windows.Forms.Button();
            this.rbSyncCalCon = new System.Windows.Forms.RadioButton();
            this.rbSyncCon = new System.Windows.Forms.RadioButton();
            this.rbSyncCal = new System.Windows.Forms.RadioButton();
            this.gbSync = new System.Windows.Forms.GroupBox();
            this.gbSync.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(8, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(291, 25);
            this.label1.TabIndex = 2;
            this.label1.Text = "-Google Account festlegen";
            // 
            // lblLink2Helppage
            // 
            this.lblLink2Helppage.AutoSize = true;
            this.lblLink2Helppage.Location = new System.Drawing.Point(10, 283);
            this.lblLink2Helppage.Name = "lblLink2Helppage";
            this.lblLink2Helppage.Size = new System.Drawing.Size(113, 13);
            this.lblLink2Helppage.TabIndex = 13;
            this.lblLink2Helppage.TabStop = true;
            this.lblLink2Helppage.Text = "-Hilfe zur Konfiguration";
            this.lblLink2Helppage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLink2Helppage_LinkClicked);
            // 
            // chkGoogleSyncAtStartup
            // 
            this.chkGoogleSyncAtStartup.AutoSize = true;
            this.chkGoogleSyncAtStartup.Location = new System.Drawing.Point(109, 95);
            this.chkGoogleSyncAtStartup.Name = "chkGoogleSyncAtStartup";
            this.chkGoogleSyncAtStartup.Size = new System.Drawing.Size(214, 17);
            this.chkGoogleSyncAtStartup.TabIndex = 10;
            this.chkGoogleSyncAtStartup.Text = "-Beim Start von Outlook synchronisieren";
            this.chkGoogleSyncAtStartup.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkGoogleSyncAtStartup.UseVisualStyleBackColor = true;
            // 
            // txtGoogleAccount
            // 
            this.txtGoogleAccount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtGoogleAccount.Location = new System.Drawing.Point(109, 57);
            this.txtGoogleAccount.Name = "txtGoogleAccount";
            this.txtGoogleAccount.Size = new System.Drawing.Size(199, 20);
            this.txtGoogleAccount.TabIndex = 9;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(10, 60);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(106, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "-Google Account:";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(13, 227);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(354, 48);
            this.label3.TabIndex = 14;
            this.label3.Text = "-Wenn Sie auf Weiter klicken öffnet sich der Browser mit der Google-Anmeldung. Wä" +
    "hlen Sie Ihren Google-Account für die Synchronisation aus. Weitere Informationen" +
    " finden Sie hier:\r\n\r\n";
            // 
            // btnActivateNow
            // 
            this.btnActivateNow.Location = new System.Drawing.Point(212, 278);
            this.btnActivateNow.Name = "btnActivateNow";
            this.btnActivateNow.Size = new System.Drawing.Size(125, 23);
            this.btnActivateNow.TabIndex = 24;
            this.btnActivateNow.Text = "-Upgrade Vollversion";
            this.btnActivateNow.UseVisualStyleBackColor = true;
            this.btnActivateNow.Click += new System.EventHandler(this.BtnActivateNow_Click);
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(343, 283);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(28, 13);
            this.linkLabel1.TabIndex = 25;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "-Info";
            this.linkLabel1.Click += new System.EventHandler(this.LinkLabel1_Click);
            // 
            // btnGoogleAccountSet
            // 
            this.btnGoogleAccountSet.Location = new System.Drawing.Point(314, 55);
            this.btnGoogleAccountSet.Name = "btnGoogleAccountSet";
            this.btnGoogleAccountSet.Size = new System.Drawing.Size(53, 23);
            this.btnGoogleAccountSet.TabIndex = 26;
            this.btnGoogleAccountSet.Text = "Set";
            this.btnGoogleAccountSet.UseVisualStyleBackColor = true;
            this.btnGoogleAccountSet.Click += new System.EventHandler(this.btnGoogleAccountSet_Click);
            // 
            // rbSyncCalCon
            // 
            this.rbSyncCalCon.AutoSize = true;
            this.rbSyncCalCon.Location = new System.Drawing.Point(6, 19);
            this.rbSyncCalCon.Name = "rbSyncCalCon";
            this.rbSyncCalCon.Size = new System.Drawing.Size(122, 17);
            this.rbSyncCalCon.TabIndex = 27;
            this.rbSyncCalCon.TabStop = true;
            this.rbSyncCalCon.Text = "Kalender + Kontakte";
            this.rbSyncCalCon.UseVisualStyleBackColor = true;
            // 
            // rbSyncCon
            // 
            this.rbSyncCon.AutoSize = true;
            this.rbSyncCon.Location = new System.Drawing.Point(6, 42);
            this.rbSyncCon.Name = "rbSyncCon";
            this.rbSyncCon.Size = new System.Drawing.Size(86, 17);
            this.rbSyncCon.TabIndex = 28;
            this.rbSyncCon.TabStop = true;
            this.rbSyncCon.Text = "nur Kontakte";
            this.rbSyncCon.UseVisualStyleBackColor = true;
            // 
            // rbSyncCal
            // 
            this.rbSyncCal.AutoSize = true;
            this.rbSyncCal.Location = new System.Drawing.Point(6, 65);
            this.rbSyncCal.Name = "rbSyncCal";
            this.rbSyncCal.Size = new System.Drawing.Size(85, 17);
            this.rbSyncCal.TabIndex = 29;
            this.rbSyncCal.TabStop = true;
            this.rbSyncCal.Text = "nur Kalender";
            this.rbSyncCal.UseVisualStyleBackColor = true;
            // 
            // gbSync
            // 
            this.gbSync.Controls.Add(this.rbSyncCalCon);
            this.gbSync.Controls.Add(this.rbSyncCal);
            this.gbSync.Controls.Add(this.rbSyncCon);
            this.gbSync.Location = new System.Drawing.Point(109, 118);
            this.gbSync.Name = "gbSync";
            this.gbSync.Size = new System.Drawing.Size(152, 89);
            this.gbSync.TabIndex = 30;
            this.gbSync.TabStop = false;
            this.gbSync.Text = "Synchronisation";
            // 
            // frmWizard1_10_Google
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(380, 310);
            this.Controls.Add(this.gbSync);
            this.Controls.Add(this.btnGoogleAccountSet);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.btnActivateNow);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblLink2Helppage);
            this.Controls.Add(this.chkGoogleSyncAtStartup);
            this.Controls.Add(this.txtGoogleAccount);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmWizard1_10_Google";
            this.Text = "frmWizard1_10_Google";
            this.Load += new System.EventHandler(this.frmWizard1_10_Google_Load);
            this.gbSync.ResumeLayout(false);
            this.gbSync.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
