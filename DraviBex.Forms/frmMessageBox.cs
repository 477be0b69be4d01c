/*
 * Shows a fixed-size dialog with a caption, a message, an optional link and one closing button.
 * The link target is stored before the controls are built, and the designer texts are then
 * overwritten. Clicking the link starts the stored target through the shell. The button is also
 * the Accept button, so Enter closes the form.
 */
using System;
using System.Windows.Forms;

namespace DraviBex.Forms
{
    public class frmMessageBox : Form
    {
        Label lblMessage;
        LinkLabel lblLink;
        Button btnButton1;
        string _LinkUrl = string.Empty;

        public frmMessageBox(string caption, string message, string linkText, string linkUrl, string button1Text,
            bool button2, string button2Text, bool button3, string button3Text)
        {
            _LinkUrl = linkUrl;
            InitializeComponent();
            this.Text = caption;
            this.lblMessage.Text = message;
            this.lblLink.Text = linkText;
            // The link label is hidden when linkText is null or empty, but linkUrl is still
            // stored.
            this.lblLink.Visible = !string.IsNullOrEmpty(linkText);
            this.btnButton1.Text = button1Text;
        }

        public void NewSize(int width, int height)
        {
            this.ClientSize = new System.Drawing.Size(width, height);
        }

        private void lblLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(_LinkUrl);
        }

        private void btnButton1_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.lblLink = new System.Windows.Forms.LinkLabel();
            this.btnButton1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMessage.Location = new System.Drawing.Point(12, 12);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(356, 76);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.Text = "-Nachricht";
            // 
            // lblLink
            // 
            this.lblLink.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblLink.Location = new System.Drawing.Point(12, 94);
            this.lblLink.Name = "lblLink";
            this.lblLink.Size = new System.Drawing.Size(356, 17);
            this.lblLink.TabIndex = 1;
            this.lblLink.TabStop = true;
            this.lblLink.Text = "-Link";
            this.lblLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblLink_LinkClicked);
            // 
            // btnButton1
            // 
            this.btnButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnButton1.Location = new System.Drawing.Point(268, 119);
            this.btnButton1.Name = "btnButton1";
            this.btnButton1.Size = new System.Drawing.Size(100, 23);
            this.btnButton1.TabIndex = 2;
            this.btnButton1.Text = "-OK";
            this.btnButton1.UseVisualStyleBackColor = true;
            this.btnButton1.Click += new System.EventHandler(this.btnButton1_Click);
            // 
            // frmMessageBox
            // 
            this.AcceptButton = this.btnButton1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(380, 154);
            this.Controls.Add(this.btnButton1);
            this.Controls.Add(this.lblLink);
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMessageBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "-DraviBex";
            this.ResumeLayout(false);
        }
    }
}
