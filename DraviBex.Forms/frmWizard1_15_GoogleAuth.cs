/*
 * Wizard page that tests whether the chosen Google account can reach the calendar, the contacts or
 * both, and shows the result. The caller sets GoogleAccount, SyncCal and SyncCon, then calls
 * CheckGoogleAccount. That method runs the checks on a thread-pool task and reports an access
 * bitmask through OnCheckGoogleAccess. A bool flag keeps a second call from starting a check while
 * one is running.
 */
using DraviBex.Common;
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DraviBex.Forms
{
    public class frmWizard1_15_GoogleAuth : Form
    {
        Label label1;
        Label lblGoogleAccount;
        private LinkLabel lnkLabelMoreInformation;
        public event OnCheckGoogleAccessEventHandler OnCheckGoogleAccess;
        public delegate void OnCheckGoogleAccessEventHandler(int access);

        public string GoogleAccount = string.Empty;
        public bool FullVersion = false;
        public bool SyncCal = false;
        public bool SyncCon = false;
        TextResources _TextResources = null;

        /// <summary>
        /// Set when a check starts; cleared on the empty-account return, at the end of the task and
        /// in the catch.
        /// </summary>
        bool googleAuthenticationIsRunning = false;

        private System.ComponentModel.IContainer components = null;
        public frmWizard1_15_GoogleAuth(TextResources textResources)
        {
            _TextResources = textResources;
            InitializeComponent();
            this.label1.Text = _TextResources.GetTextResource("frmWizard1_15_Text5");
        }

        private void frmWizard1_15_GoogleAuth_Load(object sender, EventArgs e)
        {
        }
        public void CheckGoogleAccount()
        {
            try
            {
                // A call made while a check runs returns at once, without touching the label or
                // raising the event.
                if (googleAuthenticationIsRunning) return;
                googleAuthenticationIsRunning = true;

                // With no account the label shows a hint, no check starts and OnCheckGoogleAccess
                // is not raised.
                if (string.IsNullOrEmpty(GoogleAccount))
                {
                    this.lblGoogleAccount.Text = _TextResources.GetTextResource("frmWizard1_15_Text1");
                    googleAuthenticationIsRunning = false;
                    return;
                }
                this.lblGoogleAccount.Text = _TextResources.GetTextResource("frmWizard1_15_Text2") + " '" + GoogleAccount + "'.";

                // The checks run off the UI thread, so the form stays responsive while connecting;
                // CheckGoogleAccount returns before they finish.
                System.Threading.Tasks.Task.Run(() =>
                {
                    // Optain rights to access Google services for the specific account
                    int access = 0;
                    // Bit 1 marks calendar access and bit 2 contacts access, so access ends
                    // between 0 and 3. Each check builds its own new Settings instance.
                    if (SyncCal)
                    {
                        GoogleHandler.GoogleCalendar googleCalendar = new GoogleHandler.GoogleCalendar(new Settings());
                        if (googleCalendar.Connect(GoogleAccount))
                            if (googleCalendar.CheckGetCalendarItems("primary")) access++;
                    }

                    if (SyncCon)
                    {
                        GoogleHandler.GoogleContactPeopleApi googleContacts = new GoogleHandler.GoogleContactPeopleApi(new Settings());
                        if (googleContacts.Connect(GoogleAccount))
                            if (googleContacts.CheckGetContactItems()) access += 2;
                    }

                    string activationMessage = string.Empty;
                    // Example: both flags set, the calendar check fails and the contacts check
                    // succeeds, so access is 2. The message then takes Text03 for the calendar
                    // part and Text04 for the contacts part. A flag left false counts as not
                    // granted.
                    if (access == 1 || access == 3) activationMessage += _TextResources.GetTextResource("frmWizard1_Text02") + ",";
                    else activationMessage += _TextResources.GetTextResource("frmWizard1_Text03") + ",";
                    if (access > 1) activationMessage += _TextResources.GetTextResource("frmWizard1_Text04");
                    else activationMessage += _TextResources.GetTextResource("frmWizard1_Text05");

                    activationMessage += " " + _TextResources.GetTextResource("frmWizard1_Text08") + " " + GoogleAccount;

                    // The label belongs to the UI thread, so the task sets its text through
                    // Invoke.
                    if (this.lblGoogleAccount.InvokeRequired)
                        this.lblGoogleAccount.Invoke((MethodInvoker)(() => this.lblGoogleAccount.Text = activationMessage));
                    else
                        this.lblGoogleAccount.Text = activationMessage;

                    // Raised on the worker thread, not the UI thread, so handlers that touch
                    // controls must marshal the call themselves.
                    OnCheckGoogleAccess?.Invoke(access);
                    googleAuthenticationIsRunning = false;
                });
            }
            catch (Exception ex)
            {
                // Covers only failures while setting up and starting the task; the task body runs
                // later on another thread.
                Logging.Add(ex, "frmWizard1_15_GoogleAuth::CheckGoogleAccount()t", "Error in checking access level.", MessageType.Error);
                googleAuthenticationIsRunning = false;
            }

        }

        private void lnkLabelMoreInformation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string link = "https://www.sync-addin.example/dravibex-konfiguration-lite-version/#step_1_15";
            if (FullVersion) link = "https://www.sync-addin.example/dravibex-konfiguration-vollversion/#step_1_15";
            System.Diagnostics.Process.Start(link);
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
            this.lblGoogleAccount = new System.Windows.Forms.Label();
            this.lnkLabelMoreInformation = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.SystemColors.Control;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(10, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(280, 25);
            this.label1.TabIndex = 1;
            this.label1.Text = "-Google Authentifizierung";
            // 
            // lblGoogleAccount
            // 
            this.lblGoogleAccount.Location = new System.Drawing.Point(12, 62);
            this.lblGoogleAccount.Name = "lblGoogleAccount";
            this.lblGoogleAccount.Size = new System.Drawing.Size(330, 130);
            this.lblGoogleAccount.TabIndex = 2;
            this.lblGoogleAccount.Text = "label2";
            // 
            // lnkLabelMoreInformation
            // 
            this.lnkLabelMoreInformation.AutoSize = true;
            this.lnkLabelMoreInformation.Location = new System.Drawing.Point(15, 148);
            this.lnkLabelMoreInformation.Name = "lnkLabelMoreInformation";
            this.lnkLabelMoreInformation.Size = new System.Drawing.Size(195, 13);
            this.lnkLabelMoreInformation.TabIndex = 3;
            this.lnkLabelMoreInformation.TabStop = true;
            this.lnkLabelMoreInformation.Text = "Mehr Informationen / More Information\'s";
            this.lnkLabelMoreInformation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLabelMoreInformation_LinkClicked);
            // 
            // frmWizard1_15_GoogleAuth
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(380, 310);
            this.Controls.Add(this.lnkLabelMoreInformation);
            this.Controls.Add(this.lblGoogleAccount);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmWizard1_15_GoogleAuth";
            this.Text = "frmWizzard1_15_GoogleAuth";
            this.Load += new System.EventHandler(this.frmWizard1_15_GoogleAuth_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }
}
