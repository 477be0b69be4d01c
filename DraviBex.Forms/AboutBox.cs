/*
 * Shows the product name, the assembly version, the stored license as app ID and the edition, with
 * all texts taken from the TextResources that frmWizard1 supplies for the application. The request
 * button sets Result to 1 before closing, and any other way of closing leaves it 0.
 */
using DraviBex.Common;
using System;
using System.Reflection;
using System.Windows.Forms;

namespace DraviBex.Forms
{
    public class AboutBox : Form
    {
        Label lblProduct;
        Label lblVersion;
        Label lblAppID;
        Label lblEdition;
        Button btnRequestLicense;
        Button btnClose;

        public int Result = 0;

        public AboutBox(Microsoft.Office.Interop.Outlook.Application application, Settings settings)
        {
            TextResources textResources = frmWizard1.GetTextResources(application);
            // This call creates the controls, so every Text assignment below must come after it,
            // and those assignments replace the designer texts.
            InitializeComponent();
            this.Text = textResources.GetTextResource("AboutBox_Caption");
            this.lblProduct.Text = textResources.GetTextResource("AboutBox_Product");
            this.lblVersion.Text = textResources.GetTextResource("AboutBox_Version") + " " + Assembly.GetExecutingAssembly().GetName().Version.ToString() + "NP";
            this.lblAppID.Text = textResources.GetTextResource("AboutBox_AppID") + " " + settings.GetString(Key.License, string.Empty);
            // Feature16 alone decides whether the full-version or the free-version text is shown.
            if (settings.GetBool(Key.Feature16, false))
                this.lblEdition.Text = textResources.GetTextResource("AboutBox_FullVersion");
            else
                this.lblEdition.Text = textResources.GetTextResource("AboutBox_FreeVersion");
            this.btnRequestLicense.Text = textResources.GetTextResource("AboutBox_RequestLicense");
            this.btnClose.Text = textResources.GetTextResource("AboutBox_Close");
        }

        private void btnRequestLicense_Click(object sender, EventArgs e)
        {
            Result = 1;
            this.Close();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblProduct = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblAppID = new System.Windows.Forms.Label();
            this.lblEdition = new System.Windows.Forms.Label();
            this.btnRequestLicense = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblProduct
            // 
            this.lblProduct.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProduct.Location = new System.Drawing.Point(12, 12);
            this.lblProduct.Name = "lblProduct";
            this.lblProduct.Size = new System.Drawing.Size(356, 44);
            this.lblProduct.TabIndex = 0;
            this.lblProduct.Text = "-DraviBex";
            // 
            // lblVersion
            // 
            this.lblVersion.Location = new System.Drawing.Point(12, 64);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(356, 17);
            this.lblVersion.TabIndex = 1;
            this.lblVersion.Text = "-Version:";
            // 
            // lblAppID
            // 
            this.lblAppID.Location = new System.Drawing.Point(12, 86);
            this.lblAppID.Name = "lblAppID";
            this.lblAppID.Size = new System.Drawing.Size(356, 17);
            this.lblAppID.TabIndex = 2;
            this.lblAppID.Text = "-App ID:";
            // 
            // lblEdition
            // 
            this.lblEdition.Location = new System.Drawing.Point(12, 108);
            this.lblEdition.Name = "lblEdition";
            this.lblEdition.Size = new System.Drawing.Size(356, 30);
            this.lblEdition.TabIndex = 3;
            this.lblEdition.Text = "-Kostenlose Version";
            // 
            // btnRequestLicense
            // 
            this.btnRequestLicense.Location = new System.Drawing.Point(112, 146);
            this.btnRequestLicense.Name = "btnRequestLicense";
            this.btnRequestLicense.Size = new System.Drawing.Size(170, 23);
            this.btnRequestLicense.TabIndex = 4;
            this.btnRequestLicense.Text = "-Lizenzschlüssel anfordern";
            this.btnRequestLicense.UseVisualStyleBackColor = true;
            this.btnRequestLicense.Click += new System.EventHandler(this.btnRequestLicense_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(288, 146);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(80, 23);
            this.btnClose.TabIndex = 5;
            this.btnClose.Text = "-Schließen";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // AboutBox
            // 
            this.AcceptButton = this.btnClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(380, 181);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnRequestLicense);
            this.Controls.Add(this.lblEdition);
            this.Controls.Add(this.lblAppID);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblProduct);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "-Über DraviBex";
            this.ResumeLayout(false);
        }
    }
}
