/*
 * Windows Forms wizard page for advanced sync settings: direction, an interval option, a calendar
 * date window and entry limit, and a contact entry limit. A caller fills the public fields and
 * calls Set to push them into the controls, then calls Get after editing to read them back. The
 * Load handler replaces placeholder texts with localized ones from the TextResources passed to the
 * constructor. The day-offset text boxes validate each edit and mirror the offset into disabled
 * date pickers, and EnableControls decides which inputs the user may change.
 */
using System;
using System.Windows.Forms;

using DraviBex.Common;
using System.Diagnostics;

namespace DraviBex.Forms
{
    public class frmWizard1_16 : Form
    {
        /// <summary>
        /// Shared default for both the calendar and the contact entry limits.
        /// </summary>
        private const int numberOf = 250;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.DateTimePicker dtpStartDate;
        private System.Windows.Forms.DateTimePicker dtpEndDate;
        private System.Windows.Forms.TextBox txtCalStartDays;
        private System.Windows.Forms.TextBox txtCalEndDays;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtSynchronizeCalNumber;
        private System.Windows.Forms.CheckBox chkSynchronizeCalEnable;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtSynchronizeConNumber;
        private System.Windows.Forms.CheckBox chkSynchronizeConEnable;
        private System.Windows.Forms.RadioButton rbSynchronizeBoth;
        private System.Windows.Forms.RadioButton rbSynchronizeGoogle2Outlook;
        private System.Windows.Forms.RadioButton rbSynchronizeOutlook2Google;
        private System.Windows.Forms.CheckBox chkGoogleSyncAtTimeInterval;
        private System.Windows.Forms.CheckBox chkGoogleSyncBusinessAccount;
        private System.Windows.Forms.LinkLabel lblLink2Helppage;
        private System.Windows.Forms.Label lblSynchronizeCalEnable;
        private System.Windows.Forms.Label lblSynchronizeConEnable;

        /// <summary>
        /// Both flags true means two-way sync; Set maps this pair onto the three radio buttons.
        /// </summary>
        public bool SynchronizeGoogle2Outlook = true;
        public bool SynchronizeOutlook2Google = true;
        public bool GoogleSyncAtTimeInterval = false;
        /// <summary>
        /// Only used here to choose which help page the link opens.
        /// </summary>
        public bool FullVersion = false;
        public bool SynchronizeBusinessAccounts = false;

        // Calendar
        public bool SynchronizeCalEnable = true;
        public int SynchronizeCalNumber = numberOf;
        /// <summary>
        /// Day offsets relative to now: -30 means the window starts 30 days back, 180 means it ends
        /// 180 days ahead.
        /// </summary>
        public int SynchronizeCalStartDays = -30;
        public int SynchronizeCalEndDays = 180;

        // Contacts
        public bool SynchronizeConEnable = true;
        public int SynchronizeConNumber = numberOf;

        /// <summary>
        /// Stored before InitializeComponent and read by Load, Set and the validation handlers, so
        /// it must not be null.
        /// </summary>
        TextResources _TextResources = null;

        private System.ComponentModel.IContainer components = null;

        public frmWizard1_16(TextResources textResources)
        {
            _TextResources = textResources;

            InitializeComponent();
        }

        /// <summary>
        /// A text that fails to parse leaves the field's previous value in place instead of
        /// resetting it.
        /// </summary>
        public void Get()
        {
            this.SynchronizeGoogle2Outlook = this.rbSynchronizeGoogle2Outlook.Checked || this.rbSynchronizeBoth.Checked;
            this.SynchronizeOutlook2Google = this.rbSynchronizeOutlook2Google.Checked || this.rbSynchronizeBoth.Checked;
            this.GoogleSyncAtTimeInterval = this.chkGoogleSyncAtTimeInterval.Checked;

            if (Int32.TryParse(this.txtSynchronizeCalNumber.Text, out int calNumber)) SynchronizeCalNumber = calNumber;
            if (Int32.TryParse(this.txtCalStartDays.Text, out int startDays)) SynchronizeCalStartDays = startDays;
            if (Int32.TryParse(this.txtCalEndDays.Text, out int endDays)) SynchronizeCalEndDays = endDays;
            if (Int32.TryParse(this.txtSynchronizeConNumber.Text, out int conNumber)) SynchronizeConNumber = conNumber;
        }

        /// <summary>
        /// Assigning the day text boxes fires their TextChanged handlers, so an out-of-range stored
        /// offset shows the error message during Set.
        /// </summary>
        public void Set()
        {
            // Each button is set from the flag pair; for example Google2Outlook true and
            // Outlook2Google false checks only rbSynchronizeGoogle2Outlook, and both false leaves
            // all three unchecked.
            this.rbSynchronizeGoogle2Outlook.Checked = this.SynchronizeGoogle2Outlook && !this.SynchronizeOutlook2Google;
            this.rbSynchronizeOutlook2Google.Checked = this.SynchronizeOutlook2Google && !this.SynchronizeGoogle2Outlook;
            this.rbSynchronizeBoth.Checked = this.SynchronizeGoogle2Outlook && this.SynchronizeOutlook2Google;
            this.chkGoogleSyncAtTimeInterval.Checked = this.GoogleSyncAtTimeInterval;

            this.txtSynchronizeCalNumber.Text = this.SynchronizeCalNumber.ToString();
            this.chkSynchronizeCalEnable.Checked = this.SynchronizeCalEnable;
            // The status label shows resource text 06 when enabled and 07 when disabled, because
            // the checkbox itself is hidden.
            if (this.SynchronizeCalEnable)
                this.lblSynchronizeCalEnable.Text = _TextResources.GetTextResource("frmWizard1_Text06");
            else
                this.lblSynchronizeCalEnable.Text = _TextResources.GetTextResource("frmWizard1_Text07");

            // The picker is set directly here as well, because the TextChanged handler skips the
            // update when the text is unchanged or invalid.
            this.dtpStartDate.Value = DateTime.Now.AddDays(SynchronizeCalStartDays);
            this.txtCalStartDays.Text = this.SynchronizeCalStartDays.ToString();
            // A later EnableControls call overrides this, since it sets the same Enabled property.
            this.txtCalStartDays.Enabled = this.SynchronizeCalEnable;

            this.dtpEndDate.Value = DateTime.Now.AddDays(SynchronizeCalEndDays);
            this.txtCalEndDays.Text = this.SynchronizeCalEndDays.ToString();
            this.txtCalEndDays.Enabled = this.SynchronizeCalEnable;

            this.chkSynchronizeConEnable.Checked = this.SynchronizeConEnable;
            if (this.SynchronizeConEnable)
                this.lblSynchronizeConEnable.Text = _TextResources.GetTextResource("frmWizard1_Text06");
            else
                this.lblSynchronizeConEnable.Text = _TextResources.GetTextResource("frmWizard1_Text07");
            this.txtSynchronizeConNumber.Text = this.SynchronizeConNumber.ToString();

        }

        /// <summary>
        /// Replaces the designer placeholder texts; label5 and label7 share one resource key, as do
        /// the two enable checkboxes.
        /// </summary>
        private void frmWizard1_16_Load(object sender, EventArgs e)
        {
            this.label1.Text = _TextResources.GetTextResource("frmWizard1_16_Text04");
            this.label2.Text = _TextResources.GetTextResource("frmWizard1_16_Text05");
            this.label3.Text = _TextResources.GetTextResource("frmWizard1_16_Text06");
            this.label4.Text = _TextResources.GetTextResource("frmWizard1_16_Text07");
            this.label5.Text = _TextResources.GetTextResource("frmWizard1_16_Text08");
            this.chkSynchronizeCalEnable.Text = _TextResources.GetTextResource("frmWizard1_16_Text09");
            this.label6.Text = _TextResources.GetTextResource("frmWizard1_16_Text10");
            this.label7.Text = _TextResources.GetTextResource("frmWizard1_16_Text08");
            this.chkSynchronizeConEnable.Text = _TextResources.GetTextResource("frmWizard1_16_Text09");
            this.rbSynchronizeBoth.Text = _TextResources.GetTextResource("frmWizard1_16_Text11");
            this.rbSynchronizeGoogle2Outlook.Text = _TextResources.GetTextResource("frmWizard1_16_Text12");
            this.rbSynchronizeOutlook2Google.Text = _TextResources.GetTextResource("frmWizard1_16_Text13");
            this.chkGoogleSyncAtTimeInterval.Text = _TextResources.GetTextResource("frmWizard1_16_Text14");
            this.lblLink2Helppage.Text = _TextResources.GetTextResource("frmWizard1_16_Text16");
        }

        /// <summary>
        /// Defaults to false, which locks the inputs. The entry-limit text boxes are not touched
        /// and keep their designer state.
        /// </summary>
        public void EnableControls(bool enableControls = false)
        {
            this.rbSynchronizeGoogle2Outlook.Enabled = enableControls;
            this.rbSynchronizeOutlook2Google.Enabled = enableControls;
            this.rbSynchronizeBoth.Enabled = enableControls;
            this.txtCalStartDays.Enabled = enableControls;
            this.txtCalEndDays.Enabled = enableControls;
            // The pickers stay disabled in every case because they only display dates derived from
            // the day offsets.
            this.dtpStartDate.Enabled = false;
            this.dtpEndDate.Enabled = false;
            this.chkGoogleSyncAtTimeInterval.Enabled = enableControls;
        }

        /// <summary>
        /// Accepts only offsets below 1 that do not reach before the picker's MinDate; for example
        /// "-30" moves the picker to 30 days ago, while "5" shows the error1 message. Empty text
        /// and a lone "-" are passed over silently so a negative number can be typed.
        /// </summary>
        private void txtCalStartDays_TextChanged(object sender, EventArgs e)
        {
            Int32 startDays = -30;
            if (Int32.TryParse(this.txtCalStartDays.Text, out startDays))
            {
                // The lower bound is the negative day count from now back to MinDate.
                if (startDays < 1 && startDays >= (this.dtpStartDate.MinDate - DateTime.Now).Days)
                    this.dtpStartDate.Value = DateTime.Now.AddDays(startDays);
                else
                    MessageBox.Show(_TextResources.GetTextResource("frmWizard1_16_Text01") + " (error1).");
            }
            else if (this.txtCalStartDays.Text != string.Empty && this.txtCalStartDays.Text != "-")
                MessageBox.Show(_TextResources.GetTextResource("frmWizard1_16_Text01") + " (error2).");
        }

        /// <summary>
        /// Accepts offsets from 1 up to the day count until the picker's MaxDate; for example "180"
        /// sets the picker to 180 days ahead and "0" shows error3. Only empty text is passed over,
        /// so a lone "-" shows error4.
        /// </summary>
        private void txtCalEndDays_TextChanged(object sender, EventArgs e)
        {
            Int32 endtDays = 180;
            if (Int32.TryParse(this.txtCalEndDays.Text, out endtDays))
            {
                if (endtDays > 0 && endtDays <= (this.dtpEndDate.MaxDate - DateTime.Now).Days)
                    this.dtpEndDate.Value = DateTime.Now.AddDays(endtDays);
                else
                    MessageBox.Show(_TextResources.GetTextResource("frmWizard1_16_Text02") + " (error3).");
            }
            else if (this.txtCalEndDays.Text != string.Empty)
                MessageBox.Show(_TextResources.GetTextResource("frmWizard1_16_Text02") + " (error4).");
        }

        /// <summary>
        /// Opens one of two help pages depending on FullVersion, handing the URL to Process.Start
        /// to open it.
        /// </summary>
        private void lblLink2Helppage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            String link = "https://www.syncvendor.example/dravibex-konfiguration-lite-version/#step_1_16";
            if (this.FullVersion)
                link = "https://www.syncvendor.example/dravibex-konfiguration-vollversion/#step_1_16";
            System.Diagnostics.Process.Start(link);
        }

        /// <summary>
        /// Disposes the designer container only on explicit disposal, then lets the base Form
        /// release the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls. The text values are placeholders that the Load handler
        /// overwrites, and the day text boxes are wired to their validation handlers here.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.dtpStartDate = new System.Windows.Forms.DateTimePicker();
            this.dtpEndDate = new System.Windows.Forms.DateTimePicker();
            this.txtCalStartDays = new System.Windows.Forms.TextBox();
            this.txtCalEndDays = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtSynchronizeCalNumber = new System.Windows.Forms.TextBox();
            this.chkSynchronizeCalEnable = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.txtSynchronizeConNumber = new System.Windows.Forms.TextBox();
            this.chkSynchronizeConEnable = new System.Windows.Forms.CheckBox();
            this.rbSynchronizeBoth = new System.Windows.Forms.RadioButton();
            this.rbSynchronizeGoogle2Outlook = new System.Windows.Forms.RadioButton();
            this.rbSynchronizeOutlook2Google = new System.Windows.Forms.RadioButton();
            this.chkGoogleSyncAtTimeInterval = new System.Windows.Forms.CheckBox();
            this.chkGoogleSyncBusinessAccount = new System.Windows.Forms.CheckBox();
            this.lblLink2Helppage = new System.Windows.Forms.LinkLabel();
            this.lblSynchronizeCalEnable = new System.Windows.Forms.Label();
            this.lblSynchronizeConEnable = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.SystemColors.Control;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.label1.Location = new System.Drawing.Point(17, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(276, 25);
            this.label1.TabIndex = 2;
            this.label1.Text = "-Erweiterte Einstellungen";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(17, 187);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(147, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "-Synchronisation Start (Tage):";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.label3.Location = new System.Drawing.Point(17, 138);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(61, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "-Kalender";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(17, 213);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(150, 13);
            this.label4.TabIndex = 5;
            this.label4.Text = "-Synchronisation Ende (Tage):";
            // 
            // dtpStartDate
            // 
            this.dtpStartDate.Enabled = false;
            this.dtpStartDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpStartDate.Location = new System.Drawing.Point(215, 184);
            this.dtpStartDate.Name = "dtpStartDate";
            this.dtpStartDate.Size = new System.Drawing.Size(113, 20);
            this.dtpStartDate.TabIndex = 6;
            // 
            // dtpEndDate
            // 
            this.dtpEndDate.Enabled = false;
            this.dtpEndDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpEndDate.Location = new System.Drawing.Point(215, 210);
            this.dtpEndDate.Name = "dtpEndDate";
            this.dtpEndDate.Size = new System.Drawing.Size(113, 20);
            this.dtpEndDate.TabIndex = 7;
            // 
            // txtCalStartDays
            // 
            this.txtCalStartDays.Enabled = false;
            this.txtCalStartDays.Location = new System.Drawing.Point(167, 184);
            this.txtCalStartDays.Name = "txtCalStartDays";
            this.txtCalStartDays.Size = new System.Drawing.Size(36, 20);
            this.txtCalStartDays.TabIndex = 8;
            this.txtCalStartDays.TextChanged += new System.EventHandler(this.txtCalStartDays_TextChanged);
            // 
            // txtCalEndDays
            // 
            this.txtCalEndDays.Enabled = false;
            this.txtCalEndDays.Location = new System.Drawing.Point(167, 210);
            this.txtCalEndDays.Name = "txtCalEndDays";
            this.txtCalEndDays.Size = new System.Drawing.Size(36, 20);
            this.txtCalEndDays.TabIndex = 9;
            this.txtCalEndDays.TextChanged += new System.EventHandler(this.txtCalEndDays_TextChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(17, 161);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(134, 13);
            this.label5.TabIndex = 10;
            this.label5.Text = "-Maximale Anzahl Einträge:";
            // 
            // txtSynchronizeCalNumber
            // 
            this.txtSynchronizeCalNumber.Enabled = false;
            this.txtSynchronizeCalNumber.Location = new System.Drawing.Point(167, 158);
            this.txtSynchronizeCalNumber.Name = "txtSynchronizeCalNumber";
            this.txtSynchronizeCalNumber.Size = new System.Drawing.Size(36, 20);
            this.txtSynchronizeCalNumber.TabIndex = 11;
            // 
            // chkSynchronizeCalEnable
            // 
            this.chkSynchronizeCalEnable.AutoSize = true;
            this.chkSynchronizeCalEnable.Location = new System.Drawing.Point(266, 137);
            this.chkSynchronizeCalEnable.Name = "chkSynchronizeCalEnable";
            this.chkSynchronizeCalEnable.Size = new System.Drawing.Size(62, 17);
            this.chkSynchronizeCalEnable.TabIndex = 12;
            this.chkSynchronizeCalEnable.Text = "-Enable";
            this.chkSynchronizeCalEnable.UseVisualStyleBackColor = true;
            this.chkSynchronizeCalEnable.Visible = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.label6.Location = new System.Drawing.Point(17, 238);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(62, 13);
            this.label6.TabIndex = 13;
            this.label6.Text = "-Kontakte";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(17, 264);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(134, 13);
            this.label7.TabIndex = 14;
            this.label7.Text = "-Maximale Anzahl Einträge:";
            // 
            // txtSynchronizeConNumber
            // 
            this.txtSynchronizeConNumber.Enabled = false;
            this.txtSynchronizeConNumber.Location = new System.Drawing.Point(167, 261);
            this.txtSynchronizeConNumber.Name = "txtSynchronizeConNumber";
            this.txtSynchronizeConNumber.Size = new System.Drawing.Size(36, 20);
            this.txtSynchronizeConNumber.TabIndex = 15;
            // 
            // chkSynchronizeConEnable
            // 
            this.chkSynchronizeConEnable.AutoSize = true;
            this.chkSynchronizeConEnable.Location = new System.Drawing.Point(266, 237);
            this.chkSynchronizeConEnable.Name = "chkSynchronizeConEnable";
            this.chkSynchronizeConEnable.Size = new System.Drawing.Size(62, 17);
            this.chkSynchronizeConEnable.TabIndex = 16;
            this.chkSynchronizeConEnable.Text = "-Enable";
            this.chkSynchronizeConEnable.UseVisualStyleBackColor = true;
            this.chkSynchronizeConEnable.Visible = false;
            // 
            // rbSynchronizeBoth
            // 
            this.rbSynchronizeBoth.AutoSize = true;
            this.rbSynchronizeBoth.Location = new System.Drawing.Point(17, 28);
            this.rbSynchronizeBoth.Name = "rbSynchronizeBoth";
            this.rbSynchronizeBoth.Size = new System.Drawing.Size(190, 17);
            this.rbSynchronizeBoth.TabIndex = 17;
            this.rbSynchronizeBoth.TabStop = true;
            this.rbSynchronizeBoth.Text = "-Synchronisation beide Richtungen";
            this.rbSynchronizeBoth.UseVisualStyleBackColor = true;
            // 
            // rbSynchronizeGoogle2Outlook
            // 
            this.rbSynchronizeGoogle2Outlook.AutoSize = true;
            this.rbSynchronizeGoogle2Outlook.Location = new System.Drawing.Point(17, 50);
            this.rbSynchronizeGoogle2Outlook.Name = "rbSynchronizeGoogle2Outlook";
            this.rbSynchronizeGoogle2Outlook.Size = new System.Drawing.Size(207, 17);
            this.rbSynchronizeGoogle2Outlook.TabIndex = 18;
            this.rbSynchronizeGoogle2Outlook.TabStop = true;
            this.rbSynchronizeGoogle2Outlook.Text = "-Synchronisation Google nach Outlook";
            this.rbSynchronizeGoogle2Outlook.UseVisualStyleBackColor = true;
            // 
            // rbSynchronizeOutlook2Google
            // 
            this.rbSynchronizeOutlook2Google.AutoSize = true;
            this.rbSynchronizeOutlook2Google.Location = new System.Drawing.Point(17, 72);
            this.rbSynchronizeOutlook2Google.Name = "rbSynchronizeOutlook2Google";
            this.rbSynchronizeOutlook2Google.Size = new System.Drawing.Size(207, 17);
            this.rbSynchronizeOutlook2Google.TabIndex = 19;
            this.rbSynchronizeOutlook2Google.TabStop = true;
            this.rbSynchronizeOutlook2Google.Text = "-Synchronisation Outlook nach Google";
            this.rbSynchronizeOutlook2Google.UseVisualStyleBackColor = true;
            // 
            // chkGoogleSyncAtTimeInterval
            // 
            this.chkGoogleSyncAtTimeInterval.AutoSize = true;
            this.chkGoogleSyncAtTimeInterval.Location = new System.Drawing.Point(17, 94);
            this.chkGoogleSyncAtTimeInterval.Name = "chkGoogleSyncAtTimeInterval";
            this.chkGoogleSyncAtTimeInterval.Size = new System.Drawing.Size(178, 17);
            this.chkGoogleSyncAtTimeInterval.TabIndex = 20;
            this.chkGoogleSyncAtTimeInterval.Text = "-Alle 60 Minuten synchronisieren";
            this.chkGoogleSyncAtTimeInterval.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.chkGoogleSyncAtTimeInterval.UseVisualStyleBackColor = true;
            // 
            // chkGoogleSyncBusinessAccount
            // 
            this.chkGoogleSyncBusinessAccount.AutoSize = true;
            this.chkGoogleSyncBusinessAccount.Enabled = false;
            this.chkGoogleSyncBusinessAccount.Location = new System.Drawing.Point(17, 116);
            this.chkGoogleSyncBusinessAccount.Name = "chkGoogleSyncBusinessAccount";
            this.chkGoogleSyncBusinessAccount.Size = new System.Drawing.Size(163, 17);
            this.chkGoogleSyncBusinessAccount.TabIndex = 21;
            this.chkGoogleSyncBusinessAccount.Text = "-Aktiviere Business Accounts";
            this.chkGoogleSyncBusinessAccount.UseVisualStyleBackColor = true;
            this.chkGoogleSyncBusinessAccount.Visible = false;
            // 
            // lblLink2Helppage
            // 
            this.lblLink2Helppage.AutoSize = true;
            this.lblLink2Helppage.Location = new System.Drawing.Point(10, 290);
            this.lblLink2Helppage.Name = "lblLink2Helppage";
            this.lblLink2Helppage.Size = new System.Drawing.Size(113, 13);
            this.lblLink2Helppage.TabIndex = 22;
            this.lblLink2Helppage.TabStop = true;
            this.lblLink2Helppage.Text = "-Hilfe zur Konfiguration";
            this.lblLink2Helppage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLink2Helppage_LinkClicked);
            // 
            // lblSynchronizeCalEnable
            // 
            this.lblSynchronizeCalEnable.AutoSize = true;
            this.lblSynchronizeCalEnable.Location = new System.Drawing.Point(164, 138);
            this.lblSynchronizeCalEnable.Name = "lblSynchronizeCalEnable";
            this.lblSynchronizeCalEnable.Size = new System.Drawing.Size(84, 13);
            this.lblSynchronizeCalEnable.TabIndex = 23;
            this.lblSynchronizeCalEnable.Text = "aktiv/deaktiviert";
            // 
            // lblSynchronizeConEnable
            // 
            this.lblSynchronizeConEnable.AutoSize = true;
            this.lblSynchronizeConEnable.Location = new System.Drawing.Point(164, 238);
            this.lblSynchronizeConEnable.Name = "lblSynchronizeConEnable";
            this.lblSynchronizeConEnable.Size = new System.Drawing.Size(84, 13);
            this.lblSynchronizeConEnable.TabIndex = 24;
            this.lblSynchronizeConEnable.Text = "aktiv/deaktiviert";
            // 
            // frmWizard1_16
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(380, 310);
            this.Controls.Add(this.lblSynchronizeConEnable);
            this.Controls.Add(this.lblSynchronizeCalEnable);
            this.Controls.Add(this.lblLink2Helppage);
            this.Controls.Add(this.chkGoogleSyncBusinessAccount);
            this.Controls.Add(this.chkGoogleSyncAtTimeInterval);
            this.Controls.Add(this.rbSynchronizeOutlook2Google);
            this.Controls.Add(this.rbSynchronizeGoogle2Outlook);
            this.Controls.Add(this.rbSynchronizeBoth);
            this.Controls.Add(this.chkSynchronizeConEnable);
            this.Controls.Add(this.txtSynchronizeConNumber);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.chkSynchronizeCalEnable);
            this.Controls.Add(this.txtSynchronizeCalNumber);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtCalEndDays);
            this.Controls.Add(this.txtCalStartDays);
            this.Controls.Add(this.dtpEndDate);
            this.Controls.Add(this.dtpStartDate);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmWizard1_16";
            this.Text = "frmWizard1_16";
            this.Load += new System.EventHandler(this.frmWizard1_16_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
