/*
 * Shows the stored license value read-only and lets the user either request unlocking or cancel.
 * The texts come from the language resources chosen by Outlook's UI language and replace the
 * designer texts. The caller reads Result after the form closes: 1 means the request button was
 * clicked, and 0, the initial value, means Cancel or closing the window.
 */
using DraviBex.Common;
using System;
using System.Windows.Forms;

namespace DraviBex.Forms
{
    public class frmUnlock : Form
    {
        Label label1;
        Label label2;
        TextBox txtAppID;
        Button btnRequest;
        Button btnCancel;

        public int Result = 0;

        public frmUnlock(Settings settings, Microsoft.Office.Interop.Outlook.Application application)
        {
            TextResources textResources = frmWizard1.GetTextResources(application);
            InitializeComponent();
            this.Text = textResources.GetTextResource("frmUnlock_Caption");
            this.label1.Text = textResources.GetTextResource("frmUnlock_Text1");
            this.label2.Text = textResources.GetTextResource("frmUnlock_AppID");
            this.txtAppID.Text = settings.GetString(Key.License, string.Empty);
            this.btnRequest.Text = textResources.GetTextResource("frmUnlock_Request");
            this.btnCancel.Text = textResources.GetTextResource("frmUnlock_Cancel");
        }

        private void btnRequest_Click(object sender, EventArgs e)
        {
            Result = 1;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtAppID = new System.Windows.Forms.TextBox();
            this.btnRequest = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(356, 56);
            this.label1.TabIndex = 0;
            this.label1.Text = "-Fordern Sie die Freischaltung der Vollversion per E-Mail an.";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(12, 79);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(50, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "-App ID:";
            // 
            // txtAppID
            // 
            this.txtAppID.Location = new System.Drawing.Point(80, 76);
            this.txtAppID.Name = "txtAppID";
            this.txtAppID.ReadOnly = true;
            this.txtAppID.Size = new System.Drawing.Size(288, 20);
            this.txtAppID.TabIndex = 2;
            // 
            // btnRequest
            // 
            this.btnRequest.Location = new System.Drawing.Point(112, 112);
            this.btnRequest.Name = "btnRequest";
            this.btnRequest.Size = new System.Drawing.Size(170, 23);
            this.btnRequest.TabIndex = 3;
            this.btnRequest.Text = "-Per E-Mail anfordern";
            this.btnRequest.UseVisualStyleBackColor = true;
            this.btnRequest.Click += new System.EventHandler(this.btnRequest_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(288, 112);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "-Abbrechen";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // frmUnlock
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(380, 147);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnRequest);
            this.Controls.Add(this.txtAppID);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmUnlock";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "-DraviBex freischalten";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
