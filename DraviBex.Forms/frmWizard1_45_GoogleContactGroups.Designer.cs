namespace DraviBex.Forms
{
    partial class frmWizard1_45_GoogleContactGroups
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbGoogleContactLabelFromOutlook = new System.Windows.Forms.ComboBox();
            this.cmbGoogleContactLabelsToOutlook = new System.Windows.Forms.CheckedListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lblLink2Helppage = new System.Windows.Forms.LinkLabel();
            this.chkEasyConfigurationContact = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.SystemColors.Control;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(14, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(260, 25);
            this.label1.TabIndex = 17;
            this.label1.Text = "-Google Contact Labels";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(14, 34);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(330, 41);
            this.label3.TabIndex = 22;
            this.label3.Text = "-Hier wählen Sie die Labels";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(14, 165);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(333, 29);
            this.label4.TabIndex = 21;
            this.label4.Text = "-Folgende Kontakte mit dem Label werden nach Outloo synchronisiert:";
            // 
            // cmbGoogleContactLabelFromOutlook
            // 
            this.cmbGoogleContactLabelFromOutlook.FormattingEnabled = true;
            this.cmbGoogleContactLabelFromOutlook.Location = new System.Drawing.Point(14, 118);
            this.cmbGoogleContactLabelFromOutlook.Name = "cmbGoogleContactLabelFromOutlook";
            this.cmbGoogleContactLabelFromOutlook.Size = new System.Drawing.Size(330, 21);
            this.cmbGoogleContactLabelFromOutlook.TabIndex = 20;
            this.cmbGoogleContactLabelFromOutlook.SelectedIndexChanged += new System.EventHandler(this.cmbGoogleContactGroupFromOutlook_SelectedIndexChanged);
            // 
            // cmbGoogleContactLabelsToOutlook
            // 
            this.cmbGoogleContactLabelsToOutlook.FormattingEnabled = true;
            this.cmbGoogleContactLabelsToOutlook.Location = new System.Drawing.Point(14, 200);
            this.cmbGoogleContactLabelsToOutlook.Name = "cmbGoogleContactLabelsToOutlook";
            this.cmbGoogleContactLabelsToOutlook.Size = new System.Drawing.Size(330, 64);
            this.cmbGoogleContactLabelsToOutlook.TabIndex = 19;
            this.cmbGoogleContactLabelsToOutlook.MouseMove += new System.Windows.Forms.MouseEventHandler(this.cmbGoogleContactGroupsToOutlook_MouseMove);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(14, 77);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(333, 38);
            this.label2.TabIndex = 18;
            this.label2.Text = "-Dieses Label in Google Kontakten wird für Kontakte aus Outlook gesetzt:";
            // 
            // lblLink2Helppage
            // 
            this.lblLink2Helppage.AutoSize = true;
            this.lblLink2Helppage.Location = new System.Drawing.Point(14, 277);
            this.lblLink2Helppage.Name = "lblLink2Helppage";
            this.lblLink2Helppage.Size = new System.Drawing.Size(131, 13);
            this.lblLink2Helppage.TabIndex = 23;
            this.lblLink2Helppage.TabStop = true;
            this.lblLink2Helppage.Text = "-Hilfe zu Outlook Kontakte";
            this.lblLink2Helppage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLink2Helppage_LinkClicked);
            // 
            // chkEasyConfigurationContact
            // 
            this.chkEasyConfigurationContact.AutoSize = true;
            this.chkEasyConfigurationContact.Location = new System.Drawing.Point(14, 145);
            this.chkEasyConfigurationContact.Name = "chkEasyConfigurationContact";
            this.chkEasyConfigurationContact.Size = new System.Drawing.Size(194, 17);
            this.chkEasyConfigurationContact.TabIndex = 24;
            this.chkEasyConfigurationContact.Text = "-Einfache Konfiguration (empfohlen)";
            this.chkEasyConfigurationContact.UseVisualStyleBackColor = true;
            this.chkEasyConfigurationContact.CheckStateChanged += new System.EventHandler(this.chkEasyConfigurationContact_CheckStateChanged);
            // 
            // frmWizard1_45_GoogleContactGroups
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(380, 310);
            this.Controls.Add(this.chkEasyConfigurationContact);
            this.Controls.Add(this.lblLink2Helppage);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmbGoogleContactLabelFromOutlook);
            this.Controls.Add(this.cmbGoogleContactLabelsToOutlook);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmWizard1_45_GoogleContactGroups";
            this.Text = "frmWizard1_45_GoogleGroups";
            this.Load += new System.EventHandler(this.frmWizard1_45_GoogleContactGroups_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cmbGoogleContactLabelFromOutlook;
        private System.Windows.Forms.CheckedListBox cmbGoogleContactLabelsToOutlook;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.LinkLabel lblLink2Helppage;
        private System.Windows.Forms.CheckBox chkEasyConfigurationContact;
    }
}
