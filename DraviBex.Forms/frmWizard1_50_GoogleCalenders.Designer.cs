namespace DraviBex.Forms
{
    partial class frmWizard1_50_GoogleCalenders
    {
        private System.ComponentModel.IContainer components = null;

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
            this.chkEasyConfigurationGoogleCalendar = new System.Windows.Forms.CheckBox();
            this.lblLink2Helppage = new System.Windows.Forms.LinkLabel();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbGoogleCalendarFromOutlook = new System.Windows.Forms.ComboBox();
            this.cmbGoogleCalendarsToOutlook = new System.Windows.Forms.CheckedListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // chkEasyConfigurationGoogleCalendar
            // 
            this.chkEasyConfigurationGoogleCalendar.AutoSize = true;
            this.chkEasyConfigurationGoogleCalendar.Location = new System.Drawing.Point(14, 122);
            this.chkEasyConfigurationGoogleCalendar.Name = "chkEasyConfigurationGoogleCalendar";
            this.chkEasyConfigurationGoogleCalendar.Size = new System.Drawing.Size(194, 17);
            this.chkEasyConfigurationGoogleCalendar.TabIndex = 32;
            this.chkEasyConfigurationGoogleCalendar.Text = "-Einfache Konfiguration (empfohlen)";
            this.chkEasyConfigurationGoogleCalendar.UseVisualStyleBackColor = true;
            this.chkEasyConfigurationGoogleCalendar.CheckStateChanged += new System.EventHandler(this.chkEasyConfigurationGoogleCalendar_CheckStateChanged);
            // 
            // lblLink2Helppage
            // 
            this.lblLink2Helppage.AutoSize = true;
            this.lblLink2Helppage.Location = new System.Drawing.Point(14, 277);
            this.lblLink2Helppage.Name = "lblLink2Helppage";
            this.lblLink2Helppage.Size = new System.Drawing.Size(131, 13);
            this.lblLink2Helppage.TabIndex = 31;
            this.lblLink2Helppage.TabStop = true;
            this.lblLink2Helppage.Text = "-Hilfe zu Outlook Kontakte";
            this.lblLink2Helppage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLink2Helppage_LinkClicked);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(14, 34);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(330, 18);
            this.label3.TabIndex = 30;
            this.label3.Text = "-Hier wählen Sie die Kalender";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(14, 141);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(333, 53);
            this.label4.TabIndex = 29;
            this.label4.Text = "-Folgende Kalender werden nach Outlook synchronisiert:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // cmbGoogleCalendarFromOutlook
            // 
            this.cmbGoogleCalendarFromOutlook.FormattingEnabled = true;
            this.cmbGoogleCalendarFromOutlook.Location = new System.Drawing.Point(14, 95);
            this.cmbGoogleCalendarFromOutlook.Name = "cmbGoogleCalendarFromOutlook";
            this.cmbGoogleCalendarFromOutlook.Size = new System.Drawing.Size(330, 21);
            this.cmbGoogleCalendarFromOutlook.TabIndex = 28;
            // 
            // cmbGoogleCalendarsToOutlook
            // 
            this.cmbGoogleCalendarsToOutlook.FormattingEnabled = true;
            this.cmbGoogleCalendarsToOutlook.Location = new System.Drawing.Point(14, 200);
            this.cmbGoogleCalendarsToOutlook.Name = "cmbGoogleCalendarsToOutlook";
            this.cmbGoogleCalendarsToOutlook.Size = new System.Drawing.Size(330, 64);
            this.cmbGoogleCalendarsToOutlook.TabIndex = 27;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(14, 54);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(333, 38);
            this.label2.TabIndex = 26;
            this.label2.Text = "-Alle Termine aus Outlook werden in diesen Google Kalender synchronisiert:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.SystemColors.Control;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(14, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(209, 25);
            this.label1.TabIndex = 25;
            this.label1.Text = "-Google Calendars";
            // 
            // frmWizard1_50_GoogleCalenders
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(380, 310);
            this.Controls.Add(this.chkEasyConfigurationGoogleCalendar);
            this.Controls.Add(this.lblLink2Helppage);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmbGoogleCalendarFromOutlook);
            this.Controls.Add(this.cmbGoogleCalendarsToOutlook);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmWizard1_50_GoogleCalenders";
            this.Text = "frmWizard1_50_GoogleCalenders";
            this.Load += new System.EventHandler(this.frmWizard1_50_GoogleCalenders_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckBox chkEasyConfigurationGoogleCalendar;
        private System.Windows.Forms.LinkLabel lblLink2Helppage;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cmbGoogleCalendarFromOutlook;
        private System.Windows.Forms.CheckedListBox cmbGoogleCalendarsToOutlook;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
    }
}
