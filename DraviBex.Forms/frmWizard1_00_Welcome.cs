/*
 * Shows the first, borderless wizard page: a welcome heading, two texts and three links, two to
 * backup instructions and one to configuration help. The constructor replaces every designer text
 * with a value from TextResources. Each link click passes its target to Process.Start. After
 * construction the only state read is FullVersion, which decides which of two help pages opens.
 */
using DraviBex.Common;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DraviBex.Forms
{
    public class frmWizard1_00_Welcome : Form
    {
        Label label1;
        Label label2;
        Label label3;
        LinkLabel lblLink2BackupCalendar;
        LinkLabel lblLink2Helppage;
        private LinkLabel lblLink2BackupContacts;
        TextResources _TextResources = null;
        /// <summary>
        /// Read only when the help link is clicked, so it may be set any time after construction;
        /// left false, the lite help page opens.
        /// </summary>
        public bool FullVersion = false;
        private System.ComponentModel.IContainer components = null;

        public frmWizard1_00_Welcome(TextResources textResources)
        {
            _TextResources = textResources;
            // Must run before the text assignments below, because the label fields stay null until
            // InitializeComponent creates them.
            InitializeComponent();
            this.label1.Text = _TextResources.GetTextResource("frmWizard1_00_Welcome");
            this.label2.Text = _TextResources.GetTextResource("frmWizard1_00_Text");
            this.label3.Text = _TextResources.GetTextResource("frmWizard1_00_Text2");
            this.lblLink2BackupCalendar.Text = _TextResources.GetTextResource("frmWizard1_00_Linktext1");
            this.lblLink2BackupContacts.Text = _TextResources.GetTextResource("frmWizard1_00_Linktext3");
            // The help link text uses the frmWizard1_10_Text2 key, the same resource the Google
            // page uses for its help link.
            this.lblLink2Helppage.Text = _TextResources.GetTextResource("frmWizard1_10_Text2");
        }

        /// <summary>
        /// Wired only to the calendar backup link; its target comes from the frmWizard1_00_Link1
        /// resource, not from code.
        /// </summary>
        private void lblLink2Backup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string link = _TextResources.GetTextResource("frmWizard1_00_Link1");
            System.Diagnostics.Process.Start(link);
        }

        private void lblLink2Helppage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string link = "https://www.sync-addin.example/dravibex-konfiguration-lite-version/#step_1_00";
            if (FullVersion) link = "https://www.sync-addin.example/dravibex-konfiguration-vollversion/#step_1_00";
            System.Diagnostics.Process.Start(link);
        }

        private void lblLink2BackupContacts_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string link = _TextResources.GetTextResource("frmWizard1_00_Link3");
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
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblLink2BackupCalendar = new System.Windows.Forms.LinkLabel();
            this.lblLink2Helppage = new System.Windows.Forms.LinkLabel();
            this.lblLink2BackupContacts = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(10, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(146, 25);
            this.label1.TabIndex = 1;
            this.label1.Text = "-Willkommen";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(10, 60);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(358, 46);
            this.label2.TabIndex = 2;
            this.label2.Text = "-Sie haben erfolgreich das DraviBex AddIn für die Synchronisation mit Ihrem Google" +
    "-Account installiert. Auf den folgenden Seiten konfigurieren Sie die Synchronisa" +
    "tion.";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(10, 125);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(358, 31);
            this.label3.TabIndex = 3;
            this.label3.Text = "-Legen Sie ein Backup Ihrer Google- und Outlook-Daten an. Hier finden Sie eine Be" +
    "schreibung dazu:\r\n";
            // 
            // lblLink2BackupCalendar
            // 
            this.lblLink2BackupCalendar.AutoSize = true;
            this.lblLink2BackupCalendar.Location = new System.Drawing.Point(12, 170);
            this.lblLink2BackupCalendar.Name = "lblLink2BackupCalendar";
            this.lblLink2BackupCalendar.Size = new System.Drawing.Size(88, 13);
            this.lblLink2BackupCalendar.TabIndex = 14;
            this.lblLink2BackupCalendar.TabStop = true;
            this.lblLink2BackupCalendar.Text = "-Backup anlegen";
            this.lblLink2BackupCalendar.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLink2Backup_LinkClicked);
            // 
            // lblLink2Helppage
            // 
            this.lblLink2Helppage.AutoSize = true;
            this.lblLink2Helppage.Location = new System.Drawing.Point(10, 290);
            this.lblLink2Helppage.Name = "lblLink2Helppage";
            this.lblLink2Helppage.Size = new System.Drawing.Size(113, 13);
            this.lblLink2Helppage.TabIndex = 15;
            this.lblLink2Helppage.TabStop = true;
            this.lblLink2Helppage.Text = "-Hilfe zur Konfiguration";
            this.lblLink2Helppage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLink2Helppage_LinkClicked);
            // 
            // lblLink2BackupContacts
            // 
            this.lblLink2BackupContacts.AutoSize = true;
            this.lblLink2BackupContacts.Location = new System.Drawing.Point(12, 198);
            this.lblLink2BackupContacts.Name = "lblLink2BackupContacts";
            this.lblLink2BackupContacts.Size = new System.Drawing.Size(88, 13);
            this.lblLink2BackupContacts.TabIndex = 16;
            this.lblLink2BackupContacts.TabStop = true;
            this.lblLink2BackupContacts.Text = "-Backup anlegen";
            this.lblLink2BackupContacts.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLink2BackupContacts_LinkClicked);
            // 
            // frmWizard1_00_Welcome
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(380, 310);
            this.Controls.Add(this.lblLink2BackupContacts);
            this.Controls.Add(this.lblLink2Helppage);
            this.Controls.Add(this.lblLink2BackupCalendar);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmWizard1_00_Welcome";
            this.Text = "frmWizard1_00_Welcome";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
