/*
 * Runs the add-in's Outlook-side logic: ribbon handlers open the about box and the configuration
 * wizard or start a sync, a timer handler starts a cyclic sync once every 60 ticks, and a
 * license-check callback stores the feature flag, applies limits and may start a sync at startup.
 * SyncNow runs its work on a thread-pool task, gated by isSyncNow under syncLock, and runs
 * calendar and then contact synchronization. Their progress events feed SetState, which writes a
 * percentage to the ribbon until both completion flags are set, then shows the final label and an
 * image chosen by whether the log holds errors.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;
using Office = Microsoft.Office.Core;
using System.Timers;
using System.Reflection;
using System.Threading.Tasks;
using System.Deployment.Application;
using DraviBex.Common;
using DraviBex;
using DraviBex.Common.Web;
using DraviBex.Forms;

namespace DraviBexOutlook2013
{
    public partial class ThisAddIn
    {
        /// <summary>
        /// Starts null and is passed to every form and read in SetState, so it has to be assigned
        /// before any of those paths run.
        /// </summary>
        private TextResources _TextResources = null;
        private Settings _Settings = new Settings();
        /// <summary>
        /// True while a sync run is in progress; it is read and set together under syncLock so two
        /// overlapping triggers cannot both start a run.
        /// </summary>
        private bool isSyncNow = false;
        private readonly object syncLock = new object();
        /// <summary>
        /// Set by the contact progress events or by the disabled or failure paths; SetState shows
        /// the final ribbon state only once this and syncCalendarComplete are both true.
        /// </summary>
        private bool syncContactsComplete = false;
        private bool syncCalendarComplete = false;
        /// <summary>
        /// Counts timer ticks from 0 to 59; starting at 36 means the first cyclic sync fires on the
        /// 25th tick (36 up to 59 takes 24 ticks, the wrap sets 0, the next tick sees 0).
        /// </summary>
        private int minuteCounter = 36;
        /// <summary>
        /// Handed to the calendar synchronization so it can convert times for the local zone.
        /// </summary>
        private System.TimeZoneInfo AppTimeZoneInfo = TimeZoneInfo.Local;
        private async void AsyncFunction()
        {
            // Waits three seconds before LicenseCheckRequest runs; as an async void method its
            // caller does not wait for this.
            await Task.Delay(3000);

            LicenseCheckRequest();
        }

        private void _ribbonBar_OnAboutBox()
        {
            AboutBox aboutBox = new AboutBox(Application,_Settings,_TextResources);
            aboutBox.ShowDialog();
            // A result of 1 opens a new mail item prefilled with the App ID taken from the license
            // setting; Display(true) shows it modally.
            if (aboutBox.Result == 1)
            {
                Outlook._MailItem oMsg = (Outlook._MailItem)Application.CreateItem( Outlook.OlItemType.olMailItem);
                oMsg.To = "support@mail.example";
                oMsg.Subject = "DraviBex Anfrage";
                oMsg.Body = Environment.NewLine + Environment.NewLine + Environment.NewLine + "Bitte nicht löschen " + Environment.NewLine +
                    "App ID: " + _Settings.GetString(Key.License, "");
                oMsg.Display(true);   
            }
            aboutBox.Dispose();
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Name probes for satellite resources and serializer assemblies are expected to miss
            // and are not logged; any other unresolved name is logged as an error.
            if( !args.Name.Contains("DraviBexOutlookAddIn2013.resources") &&
                !args.Name.Contains("DraviBex.Common.Web.XmlSerializers") &&
                !args.Name.Contains("DraviBex.resources"))
                Logging.Add(null,
                "DraviBexOutlook2013::AssemblyResolve",
                "Name: " + args.Name + " RequestingAssembly:"+ args.RequestingAssembly?.ToString(),
                MessageType.ERROR);
            // Returning null leaves the runtime's own resolution result unchanged, so a missing
            // assembly still fails to load.
            return null;
        }
    
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // A sync only fires on the tick that enters with the counter at 0, and only if the
            // interval setting reads "true" in any letter case.
            if(minuteCounter==0)
            {
                // Cyclic Sync.  
                if (_Settings.GetString(Key.GoogleSyncAtTimeInterval, "").ToLower() == "true")
                {
                    Logging.Add(null, "DraviBexOutlook2013::Timer_Elapsed()", "Cyclic synchronization started.", MessageType.INFO);
                    SyncNow();
                }
            }
            minuteCounter++;
            // Wraps after 59, so cyclic syncs are 60 ticks apart.
            if (minuteCounter > 59) minuteCounter = 0;
        }

        private void _ribbonBar_OnSyncConfiguration()
        {
            frmWizard1 wizard = new frmWizard1(Application, _Settings, _TextResources);
            wizard.ShowDialog();
            wizard.Dispose();
        }

        private void _ribbonBar_OnSyncNow()
        {
            // Restarting the count at 1 means the next cyclic sync comes on the 60th tick after a
            // manual one (59 ticks to wrap, then one tick at 0).
            minuteCounter = 1;
            SyncNow();
        }

        private void SyncNow()
        {

            // The whole run happens on a thread-pool thread, so the Outlook UI stays responsive
            // and the wizard dialog opened below is shown from that thread.
            Task.Run
            (
                async () =>
                {
                    WebAccess webAccess_end = new WebAccess();
                    string application_end = Key.Application;
                    string key = _Settings.GetString(Key.License,"");
                    // Records the stage reached (10, 20, ... 60) so the error log in the catch
                    // block shows where the run failed.
                    int iErrorCode = 0;
                    try
                    {
                        bool syncRunning;
                        // The read and the write happen in one locked step, so a second caller
                        // sees true and only logs that a sync is already running.
                        lock (syncLock) { syncRunning = isSyncNow; isSyncNow = true; }
                        if (!syncRunning)
                        {
                            // Both flags are cleared so SetState shows percentages, not the final
                            // label, until each part reports completion again.
                            syncCalendarComplete = false;
                            syncContactsComplete = false;
                            this._ribbonBar.SetImage(RepeatStatus.RepeatStatusInit);
                            this._ribbonBar.SetState("Init");
                            DraviBex.Common.Logging.Add(null, "DraviBexOutlook2013::SyncNow()", "Version: " + this.Environment_GetAddInVersion(), MessageType.INFO);
                            // Configuration at firststart.  
                            iErrorCode = 10;
                            // With no Google account configured the wizard runs first, so the
                            // synchronization below reads the settings it saved.
                            if (string.IsNullOrEmpty(this._Settings.GoogleAccount))
                            {
                                frmWizard1 wizard = new frmWizard1(this.Application, this._Settings, this._TextResources);
                                wizard.ShowDialog();
                                wizard = null;
                            }
                            // get sync direction
                            iErrorCode = 20;
                            bool synchronizeGoogle2Outlook = this._Settings.GetBool(Key.SynchronizeGoogle2Outlook, true);
                            bool synchronizeOutlook2Google = this._Settings.GetBool(Key.SynchronizeOutlook2Google, true);
                            bool synchronizeCalEnable = this._Settings.GetBool(Key.SynchronizeCalEnable, true);
                            bool synchronizeConEnable = this._Settings.GetBool(Key.SynchronizeConEnable, true);
                            iErrorCode = 30;
                            string stateMessageDirection = "Google<>Outlook";
                            // The direction flags give one of four labels; both true keeps
                            // "Google<>Outlook".
                            if (synchronizeGoogle2Outlook && !synchronizeOutlook2Google) stateMessageDirection = "Google>Outlook";
                            if (!synchronizeGoogle2Outlook && synchronizeOutlook2Google) stateMessageDirection = "Outlook>Google";
                            if (!synchronizeGoogle2Outlook && !synchronizeOutlook2Google) stateMessageDirection = "No Sync";
                            string stateMessageConMax = "("; 
                            // With default settings the two summaries read "(N:250)" for contacts
                            // and "(N:250;S:-30;E:180)" for the calendar; the same defaults are
                            // restored by the license check.
                            stateMessageConMax += "N:" + this._Settings.GetInt(Key.SynchronizeConNumber, 250).ToString();
                            stateMessageConMax += ")";
                            string stateMessageCalMax = "(";
                            stateMessageCalMax += "N:" + this._Settings.GetInt(Key.SynchronizeCalNumber, 250).ToString() + ";";
                            stateMessageCalMax += "S:" + this._Settings.GetInt(Key.SynchronizeCalStartDays, -30).ToString() + ";";
                            stateMessageCalMax += "E:" + this._Settings.GetInt(Key.SynchronizeCalEndDays, 180).ToString();
                            stateMessageCalMax += ")";

                            iErrorCode = 40;
                            Logging.Add(null,
                                "ThisAddIn::SyncNow()",
                                "Synchronize dir: " + stateMessageDirection + " calendar: " + synchronizeCalEnable.ToString()+ stateMessageCalMax + 
                                " contacts: " + synchronizeConEnable.ToString()+ stateMessageConMax,
                                MessageType.INFO);

                            iErrorCode = 45;
                            List<P> parameters = new List<P>();
                            parameters.Add(new P("get", Key.SyncCount));
                            parameters.Add(new P(Key.Version, this.Environment_GetAddInVersion()));
                            WebAccess wa = new WebAccess();
                            wa.OnTransferEnvironment += new WebAccess.TransferEnvironmentEventHandler(Wa_OnTransferEnvironment);
                            // Asks the server for the stored sync count; the reply arrives in
                            // Wa_OnTransferEnvironment, which writes the incremented count back.
                            wa.TransferEnvironment(new DraviBex.Common.Client(0, Key.Application, this._Settings.GetString(Key.License, ""), parameters));
                            
                            // Calendar 
                            iErrorCode = 50;
                            // Calendar synchronization runs before contacts; its progress events
                            // set syncCalendarComplete through Cas_OnSendState.
                            if (synchronizeCalEnable)
                            {
                                CalendarSyncronize cas = new CalendarSyncronize(this.Application, this._Settings, this.AppTimeZoneInfo, this._TextResources);
                                cas.OnSendState += new CalendarSyncronize.OnSendStateEventHandler(this.Cas_OnSendState);
                                cas.SyncronizeCalendarOutlook2Google();
                                cas = null;
                            }
                            else
                            {
                                Logging.Add(null, "DraviBexOutlook2013::SyncNow()", "Calendar Sync disabled by configuration", MessageType.INFO);
                                // A disabled part counts as complete and reports 100 of 100, so
                                // the ribbon can still reach its final state when the other part
                                // finishes.
                                this.syncCalendarComplete = true;
                                this.SetState((int)SyncronizeState.CALENDAR_PUT_GOOGLE, 100, 100);
                            }
                            // Contacts
                            iErrorCode = 60;
                            if (synchronizeConEnable)
                            {
                                ContactSyncronize cos = new ContactSyncronize(this.Application, this._Settings, this._TextResources);
                                cos.OnSendState += new ContactSyncronize.OnSendStateEventHandler(this.Cos_OnSendState);
                                cos.SyncronizeContactsOutlook2Google();
                                cos = null;
                            }
                            else
                            {
                                Logging.Add(null, "DraviBexOutlook2013::SyncNow()", "Contact Sync disabled by configuration", MessageType.INFO);
                                this.syncContactsComplete = true;
                                this.SetState((int)SyncronizeState.CONTACTS_PUT_GOOGLE, 100, 100);
                            }
                            // Cleared outside syncLock, after both parts have returned, which lets
                            // the next trigger start a new run.
                            this.isSyncNow = false;
                            webAccess_end.TransferLogging(application_end, key);
                            DraviBex.Common.Logging.WriteLogFile();

                        }
                        else
                        {
                            Logging.Add(null, "ThisAddIn::SyncNow()", "Syncronization in work.", MessageType.INFO);
                        }
                        webAccess_end.TransferLogging(application_end, key);
                        DraviBex.Common.Logging.WriteLogFile();
                    }
                    
                    catch ( Exception ex )
                    {
                        // The stage number is logged as an error before SetState runs below, so
                        // SetState finds it in the log and picks the error image.
                        Logging.Add(ex, "ThisAddIn::SyncNow()",
                                "Error[" + iErrorCode.ToString() + "] in syncronization.", MessageType.ERROR);
                        this.isSyncNow = false;
                        // Marking both parts complete lets the SetState call below replace any
                        // progress text with the final label.
                        this.syncCalendarComplete = true;
                        this.syncContactsComplete = true;
                        this.SetState((int)SyncronizeState.CONTACTS_PUT_GOOGLE, 100, 100);
                    }
                    webAccess_end.TransferLogging(application_end, key);
                    DraviBex.Common.Logging.WriteLogFile();
                }
            );
        }

        private void Wa_OnTransferEnvironment(object sender, List<P> result)
        {
            int iSyncCount = 0;
            // A missing entry or an unparsable value leaves the count at 0, so 1 is sent back; a
            // stored "41" becomes "42".
            if (result.Find(delegate (P p) { return p.K == Key.SyncCount; }) != null)
                Int32.TryParse(result.Find(delegate (P p) { return p.K == Key.SyncCount; }).V, out iSyncCount);
            iSyncCount++;
            List<P> parameters = new List<P>();
            parameters.Add(new P(Key.SyncCount, iSyncCount.ToString()));
            // This second WebAccess has no OnTransferEnvironment handler attached, so sending the
            // new count does not call this method again.
            WebAccess wa = new WebAccess();
            wa.TransferEnvironment(new DraviBex.Common.Client(0, Key.Application, _Settings.GetString(Key.License, ""), parameters));
        }

        /// <summary>
        /// Return the current Add-In version as string,
        /// with suffix NP for version without Manifest Version
        /// </summary>
        /// <returns>Current Version as string</returns>
        string Environment_GetAddInVersion()
        {
            string Result = string.Empty;
            if (ApplicationDeployment.IsNetworkDeployed)
                Result = ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString(4);
            else
                Result = Assembly.GetExecutingAssembly().GetName().Version.ToString() + "NP";
            return Result;
        }

        private void Cos_OnSendState(int type, int index, int maxIndex)
        {
            // Complete only when the index reaches a positive maximum: 250 of 250 sets true, while
            // 0 of 0 leaves it false.
            this.syncContactsComplete = index >= maxIndex && maxIndex > 0;
            SetState(type, index, maxIndex);
        }

        private void Cas_OnSendState(int type, int index, int maxIndex)
        {
            this.syncCalendarComplete = index >= maxIndex && maxIndex > 0;
            SetState(type, index, maxIndex);
        }

        /// <summary>
        /// Maps a progress type to a ribbon image and prefix; the default case sets only the image,
        /// so its label holds just the percentage.
        /// </summary>
        private void SetState(int type, int index, int maxIndex)
        {
            string state = string.Empty;
            switch (type)
            {
                case (int)SyncronizeState.CALENDAR_GET_GOOGLE:
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusGoogle);
                    state = "Cal ";
                    break;
                case (int)SyncronizeState.CALENDAR_PUT_GOOGLE:
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusOutlook);
                    state = "Cal ";
                    break;
                case (int)SyncronizeState.CONTACTS_GET_GOOGLE:
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusGoogle);
                    state = "Con ";
                    break;
                case (int)SyncronizeState.CONTACTS_PUT_GOOGLE:
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusOutlook);
                    state = "Con ";
                    break;
                default:
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusSync);
                    break;
            }
            // Integer division rounds down: index 37 of 250 gives 3700 / 250 = 14, shown as "Cal
            // 14%". A maximum of 0 with index 0 shows "0%"; any other non-positive maximum shows
            // "100%".
            if (maxIndex > 0) state += (index * 100 / maxIndex).ToString() + "%";
            else if (index == 0 && maxIndex == 0) state += "0%"; else state += "100%";
            _ribbonBar.SetState(state);

            // Only when both parts are done is the progress text replaced by the resource label,
            // and the image then depends on whether any ERROR entry is in the log.
            if (syncCalendarComplete && syncContactsComplete)
            {
                _ribbonBar.SetState( _TextResources.GetTextResource("Ribbon_btnState_Label"));
                List<LoggingData> listSevereError = Logging.GetLog().FindAll(p => p.Messagetype == MessageType.ERROR);
                if(listSevereError.Count == 0) _ribbonBar.SetImage(RepeatStatus.RepeatStatusOk);
                if(listSevereError.Count > 0) _ribbonBar.SetImage(3);
            }
        }

        void Webaccess_OnLicenseCheck(object sender, List<P> parameters)
        {
            // Starts from the stored flag, defaulting to false; OriginLock keeps that previous
            // value to detect a change from false to true.
            bool Lock = _Settings.GetBool(Key.Feature16, false);
            bool OriginLock = Lock;
            // lock with server response
            string stateMessage = "Fullversion activated: " + Lock.ToString();
            // A non-empty server value sets the flag only when it equals "True" exactly, as
            // produced by bool.ToString; an empty value keeps the stored one and a missing entry
            // forces false.
            if (parameters.Find(delegate (P p) { return p.K == Key.Feature16; }) != null)
            {
                if (!string.IsNullOrEmpty(parameters.Find(delegate (P p) { return p.K == Key.Feature16; }).V))
                {
                    Lock = parameters.Find(delegate (P p) { return p.K == Key.Feature16; }).V == true.ToString();
                }
            }
            else
            {
                Lock = false;
            }

            _Settings.Set(Key.Feature16, Lock.ToString());

            // easy choice for addin version not full version
            if ( !Lock || !OriginLock & Lock)
            {
                _Settings.Set(Key.EasyConfigurationCalendar, true.ToString());
                _Settings.Set(Key.EasyConfigurationContact, true.ToString());
            }
            stateMessage += " / " +  Lock.ToString();
            if (!Lock) stateMessage += " >>>>>>>>>>   private use only / nur für privaten Gebrauch   <<<<<<<<<<";
            Logging.Add(null, "frmWizard1::Webaccess_OnLicenseCheck()",
                    stateMessage, MessageType.INFO);

            // Without the flag, the calendar and contact limits are reset to the same defaults
            // SyncNow logs (250 items, -30 to 180 days).
            if (!Lock)
            { 
                _Settings.Set(Key.SynchronizeCalNumber, "250");
                _Settings.Set(Key.SynchronizeCalEndDays, "180");
                _Settings.Set(Key.SynchronizeCalStartDays, "-30");
                _Settings.Set(Key.SynchronizeConNumber, "250");
            }
            // Settings are written here, before the optional message box and the wizard or sync
            // that follow.
            _Settings.Write();

            // External imformation
            string MBCapture = string.Empty;
            string MBMessage = string.Empty;
            string MBLinkText = string.Empty;
            string MBLinkUrl = string.Empty;
            // Caption, link text and URL are optional; the message box appears only when the
            // response carries a non-empty message.
            if (parameters.Find(delegate (P p) { return p.K == "MbCapture"; }) != null)
                MBCapture = parameters.Find(delegate (P p) { return p.K == "MbCapture"; }).V;
            if (parameters.Find(delegate (P p) { return p.K == "MbLinkText"; }) != null)
                MBLinkText = parameters.Find(delegate (P p) { return p.K == "MbLinkText"; }).V;
            if (parameters.Find(delegate (P p) { return p.K == "MbLinkUrl"; }) != null)
                MBLinkUrl = parameters.Find(delegate (P p) { return p.K == "MbLinkUrl"; }).V;
            if (parameters.Find(delegate (P p) { return p.K == "MbMessage"; }) != null)
                MBMessage = parameters.Find(delegate (P p) { return p.K == "MbMessage"; }).V;
            if (!string.IsNullOrEmpty(MBMessage))
            {
                frmMessageBox messageBox = new frmMessageBox(
                    MBCapture, 
                    MBMessage,
                    MBLinkText,
                    MBLinkUrl, 
                    "OK", false,string.Empty,false, string.Empty);
                messageBox.ShowDialog();
            }
            // Without a Google account the wizard opens instead of a sync; otherwise a startup
            // sync runs only when GoogleSyncAtStartup reads "true" in any letter case.
            if (string.IsNullOrEmpty(_Settings.GoogleAccount))
            {
                frmWizard1 wizard1 = new frmWizard1(Application, _Settings, _TextResources);
                wizard1.ShowDialog();
            }
            else
            {
                string syncAtStartup = _Settings.GetString(("GoogleSyncAtStartup"), "").ToLower();
                if (syncAtStartup == "true")
                    SyncNow();
            }
            WebAccess webAccess_end = new WebAccess();
            string application_end = Key.Application;
            string key = _Settings.GetString(Key.License, "");
            webAccess_end.TransferLogging(application_end, key);
            Logging.WriteLogFile();
        }
    
        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {

        }

        #region Von VSTO generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InternalStartup()
        {
            // Wires the startup and shutdown handlers; FinishInitialization calls this before
            // OnStartup.
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown); 
        }

        protected override Microsoft.Office.Tools.Ribbon.IRibbonExtension[] CreateRibbonObjects()
        {
            // The ribbon instance is stored in _ribbonBar as it is returned, and SetState and
            // SyncNow use that field to update the ribbon.
            return new Microsoft.Office.Tools.Ribbon.IRibbonExtension[] { _ribbonBar = new Ribbon_Bar() };
        }
        
        #endregion
    }
}
