namespace DraviBexOutlook2013
{
    partial class Ribbon_Bar : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public Ribbon_Bar()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabDraviBex = this.Factory.CreateRibbonTab();
            this.group1 = this.Factory.CreateRibbonGroup();
            this.btnSync = this.Factory.CreateRibbonButton();
            this.btnState = this.Factory.CreateRibbonButton();
            this.btnConfig = this.Factory.CreateRibbonButton();
            this.btnWeb = this.Factory.CreateRibbonButton();
            this.btnAbout = this.Factory.CreateRibbonButton();
            this.tabDraviBex.SuspendLayout();
            this.group1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabDraviBex
            // 
            this.tabDraviBex.ControlId.ControlIdType = Microsoft.Office.Tools.Ribbon.RibbonControlIdType.Office;
            this.tabDraviBex.Groups.Add(this.group1);
            this.tabDraviBex.Label = "DraviBex";
            this.tabDraviBex.Name = "tabDraviBex";
            // 
            // group1
            // 
            this.group1.Items.Add(this.btnSync);
            this.group1.Items.Add(this.btnState);
            this.group1.Items.Add(this.btnConfig);
            this.group1.Items.Add(this.btnWeb);
            this.group1.Items.Add(this.btnAbout);
            this.group1.Label = "DraviBex";
            this.group1.Name = "group1";
            // 
            // btnSync
            // 
            this.btnSync.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnSync.Description = "Synchronize now with Google";
            this.btnSync.Image = global::DraviBexOutlook2013.Properties.Resources.syncronize;
            this.btnSync.Label = "Synchronize";
            this.btnSync.Name = "btnSync";
            this.btnSync.ScreenTip = "Synchronize now with Google";
            this.btnSync.ShowImage = true;
            this.btnSync.SuperTip = "Synchronize";
            this.btnSync.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnSync_Click);
            // 
            // btnState
            // 
            this.btnState.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnState.Description = "Current syncronization state.";
            this.btnState.Image = global::DraviBexOutlook2013.Properties.Resources.cloud;
            this.btnState.Label = "State";
            this.btnState.Name = "btnState";
            this.btnState.ScreenTip = "Current syncronization state.";
            this.btnState.ShowImage = true;
            this.btnState.SuperTip = "Current state.";
            this.btnState.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnState_Click);
            // 
            // btnConfig
            // 
            this.btnConfig.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnConfig.Description = "Configure account.";
            this.btnConfig.Image = global::DraviBexOutlook2013.Properties.Resources.configuration;
            this.btnConfig.Label = "Configuration";
            this.btnConfig.Name = "btnConfig";
            this.btnConfig.ScreenTip = "Configure account.";
            this.btnConfig.ShowImage = true;
            this.btnConfig.SuperTip = "Configure account.";
            this.btnConfig.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnConfig_Click);
            // 
            // btnWeb
            // 
            this.btnWeb.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnWeb.Description = "More info, help and contact.";
            this.btnWeb.Image = global::DraviBexOutlook2013.Properties.Resources.web;
            this.btnWeb.Label = "Help && Contact";
            this.btnWeb.Name = "btnWeb";
            this.btnWeb.ScreenTip = "More info, help and contact.";
            this.btnWeb.ShowImage = true;
            this.btnWeb.SuperTip = "Help & Contact";
            this.btnWeb.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnWeb_Click);
            // 
            // btnAbout
            // 
            this.btnAbout.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnAbout.Description = "About box.";
            this.btnAbout.Image = global::DraviBexOutlook2013.Properties.Resources.about;
            this.btnAbout.Label = "About";
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.ScreenTip = "About";
            this.btnAbout.ShowImage = true;
            this.btnAbout.SuperTip = "About";
            this.btnAbout.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnAbout_Click);
            // 
            // Ribbon_Bar
            // 
            this.Name = "Ribbon_Bar";
            this.RibbonType = "Microsoft.Outlook.Explorer";
            this.Tabs.Add(this.tabDraviBex);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.Ribbon_Bar_Load);
            this.tabDraviBex.ResumeLayout(false);
            this.tabDraviBex.PerformLayout();
            this.group1.ResumeLayout(false);
            this.group1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        internal Microsoft.Office.Tools.Ribbon.RibbonTab tabDraviBex;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group1;

        /// <summary>
        /// Required event to sync now with remote system.
        /// </summary>
        public event OnSyncNowEventHandler OnSyncNow;
        public delegate void OnSyncNowEventHandler();


        /// <summary>
        /// Required event to switch Sync configuration.
        /// </summary>
        public event OnSyncConfigurationEventHandler OnSyncConfiguration;
        public delegate void OnSyncConfigurationEventHandler();

        /// <summary>
        /// Required event to show about box.
        /// </summary>
        public event OnAboutBoxEventHandler OnAboutBox;
        public delegate void OnAboutBoxEventHandler();
    }
}
