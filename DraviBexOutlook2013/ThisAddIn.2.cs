/*
 * Coordinates Outlook–Google synchronization for the add-in: handlers for ribbon actions, a timer
 * tick and license-check results all lead into SyncNow, which runs calendar and then contact
 * synchronization on a background task. _Settings supplies the account, direction, enable flags
 * and item limits. The isSyncNow, syncCalendarComplete and syncContactsComplete flags let only one
 * sync run at a time and tell SetState when to show the final ribbon status. minuteCounter,
 * advanced on each timer tick, schedules a one-time startup sync and a repeating sync. License
 * responses rewrite the limits and easy-configuration flags, and several paths open the
 * configuration wizard and, when it asks, a prefilled license-request mail draft.
 */
using System;
using System.Collections.Generic;
using DraviBex.Common;
using DraviBex.Forms;
using Microsoft.Office.Interop.Outlook;
using Application = Microsoft.Office.Interop.Outlook.Application;
using System.Threading.Tasks;
using System.Deployment.Application;
using System.Reflection;
using DraviBexOutlook2013;

namespace DraviBexOutlook2013
{
    [Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObject(0)]
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.Outlook.OutlookAddInBase
    {
        /// <summary>
        /// Guards the read-and-set of isSyncNow in SyncNow, so two overlapping calls cannot both
        /// see it as false and start parallel syncs.
        /// </summary>
        private readonly object syncLock = new object();

        /// <summary>
        /// Runs before Initialize. Globals.Factory must be set here because InitializeControls uses
        /// it to create the CustomTaskPanes collection.
        /// </summary>
        public ThisAddIn(Microsoft.Office.Tools.Outlook.Factory factory, IServiceProvider serviceProvider) : base(factory, serviceProvider, "AddIn", "ThisAddIn")
        {
            _TextResources = null;
            _Settings = new Settings();
            // All sync flags start false and minuteCounter starts at 0, which makes the first
            // timer tick skip the startup-sync check.
            isSyncNow = false;
            syncContactsComplete = false;
            syncCalendarComplete = false;
            minuteCounter = 0;
            AppTimeZoneInfo = TimeZoneInfo.Local;
            googleSyncAtStartupDone = false;
            // Type.Missing is the usual placeholder for omitted optional parameters in Office COM
            // calls.
            missing = Type.Missing;
            Globals.Factory = factory;
        }

        private void AsyncFunction()
        {
            Task.Delay(3000);
            LicenseCheckRequest();
        }

        /// <summary>
        /// Shows the About box modally and acts on its Result afterwards. Result 1 opens a mail
        /// draft carrying the stored license value as the App ID; any other value just closes the
        /// box.
        /// </summary>
        private void _ribbonBar_OnAboutBox()
        {
            AboutBox aboutBox = new AboutBox(Application, _Settings, _TextResources);
            aboutBox.ShowDialog();
            switch (aboutBox.Result)
            {
                case 1: // license request
                    _MailItem mi = (_MailItem)Application.CreateItem(OlItemType.olMailItem);
                    mi.To = "license@sync-support.example";
                    mi.Subject = "DraviBex Anfrage";
                    mi.Body = System.Environment.NewLine + System.Environment.NewLine + System.Environment.NewLine + "Bitte nicht löschen " + System.Environment.NewLine + "App ID: " + _Settings.GetString(Key.License, "");
                    // Passing true to Display shows the draft modally, so the About box is
                    // disposed only after the draft window is dealt with.
                    mi.Display(true);
                    break;
            }
            aboutBox.Dispose();
        }

        /// <summary>
        /// Each tick first checks the one-time startup sync, then the repeating sync, then advances
        /// the counter. Trace: tick 1 sees counter 0 and only increments it to 1; tick 2 sees 1 and
        /// runs the startup check once; when the counter reaches 60 it resets to 0 and then
        /// increments to 1. After that first cycle, the repeating sync fires every 60 ticks.
        /// </summary>
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (!googleSyncAtStartupDone)
            {
                if (minuteCounter > 0)
                {
                    // Set before the setting is read, so the startup check runs only once even if
                    // the setting is not "true".
                    googleSyncAtStartupDone = true;
                    string strGoogleSyncAtStartup = _Settings.GetString("GoogleSyncAtStartup", "");
                    // Compared in lower case, so "True" and "TRUE" both enable the sync; an empty
                    // or missing value disables it.
                    strGoogleSyncAtStartup = strGoogleSyncAtStartup.ToLower();
                    if (strGoogleSyncAtStartup == "true")
                    {
                        SyncNow();
                    }
                }
            }
            if (minuteCounter >= 60)
            {
                minuteCounter = 0;
                string strGoogleSyncAtTimeInterval = _Settings.GetString(Key.GoogleSyncAtTimeInterval, "");
                strGoogleSyncAtTimeInterval = strGoogleSyncAtTimeInterval.ToLower();
                if (strGoogleSyncAtTimeInterval == "true")
                {
                    Logging.Add(null, "DraviBexOutlook2013::Timer_Elapsed()", "Cyclic synchronization started.", MessageType.Information);
                    SyncNow();
                }
            }
            minuteCounter++;
        }

        /// <summary>
        /// Opens the configuration wizard modally; a Result of 1 means the user asked for an
        /// unlock, which opens the unlock mail draft.
        /// </summary>
        private void _ribbonBar_OnSyncConfiguration()
        {
            frmWizard1 frm = new frmWizard1(Application, _Settings, _TextResources);
            frm.ShowDialog();
            switch (frm.Result) // license request
            {
                case 1: // license request
                    PrepareEMailUnlock();
                    break;
                default:
                    break;
            }
            frm.Dispose();
        }

        private void _ribbonBar_OnSyncNow()
        {
            // Setting the counter to 1 restarts the 60-tick wait for the next repeating sync. It
            // also lets the next tick run the startup check if that check has not run yet; a sync
            // still in progress then makes SyncNow log and skip.
            minuteCounter = 1;
            SyncNow();
        }

        /// <summary>
        /// Returns at once; all the work runs on a thread-pool task. step records how far the run
        /// got, so an exception is logged as "Error[n]" with the last step reached, for example
        /// Error[50] when calendar sync fails.
        /// </summary>
        private void SyncNow()
        {
            Task.Run(() =>
           {
               WebAccess wa = new WebAccess();
               string strAppName = Key.Application;
               string strAppKey = _Settings.GetString(Key.License, "");
               int step = 0;
               try
               {
                   bool syncRunning;
                   // Atomic test-and-set: the caller that finds isSyncNow false claims the run,
                   // and any concurrent caller ends up in the "in work" branch below.
                   lock (syncLock) { syncRunning = isSyncNow; isSyncNow = true; }
                   if (syncRunning == false)
                   {
                       syncCalendarComplete = false;
                       syncContactsComplete = false;
                       _ribbonBar.SetImage(RepeatStatus.RepeatStatusInit);
                       _ribbonBar.SetState("Init");
                       Logging.Add(null, "DraviBexOutlook2013::SyncNow()", "Version: " + Environment_GetAddInVersion(), MessageType.Information);
                       step = 10;
                       string strGoogleAccount = _Settings.GoogleAccount;
                       String strSelCalendarGm2Ol = _Settings.GetString(Key.GoogleCalendarFromOutlook, "");
                       String strSelContactsGm2Ol = _Settings.GetString(Key.GoogleContactLabelFromOutlook, "");
                       bool bSyncCon = false;
                       string stSynCon = _Settings.GetString(Key.SynchronizeConEnable, "");
                       // A missing or unparsable setting counts as enabled, because TryParse
                       // failing leaves the value at true here.
                       if (!bool.TryParse(stSynCon, out bSyncCon)) bSyncCon = true;
                       bool bSyncCal = false;
                       stSynCon = _Settings.GetString(Key.SynchronizeCalEnable, "");
                       if (!bool.TryParse(stSynCon, out bSyncCal)) bSyncCal = true;
                       // Configuration is incomplete when there is no account, or when an enabled
                       // calendar or contact sync has no Google target selected. The wizard then
                       // gets one chance to fix it before the values are read again.
                       if (String.IsNullOrEmpty(strGoogleAccount) || (String.IsNullOrEmpty(strSelCalendarGm2Ol) && bSyncCal)
                            || (String.IsNullOrEmpty(strSelContactsGm2Ol) && bSyncCon))
                       {
                           frmWizard1 frm = new frmWizard1(Application, _Settings, _TextResources);
                           frm.ShowDialog();
                           switch (frm.Result) // license request
                           {
                               case 1: // license request
                                   PrepareEMailUnlock();
                                   break;
                               default:
                                   break;
                           }
                           strGoogleAccount = _Settings.GoogleAccount;
                           strSelCalendarGm2Ol = _Settings.GetString(Key.GoogleCalendarFromOutlook, "");
                           strSelContactsGm2Ol = _Settings.GetString(Key.GoogleContactLabelFromOutlook, "");
                           bSyncCon = _Settings.GetBool(Key.SynchronizeConEnable, true);
                           bSyncCal = _Settings.GetBool(Key.SynchronizeCalEnable, true);
                           // Same rule, checked again after the wizard. If it still fails, the
                           // user gets a message box and the run ends.
                           if (String.IsNullOrEmpty(strGoogleAccount) || (String.IsNullOrEmpty(strSelCalendarGm2Ol) && bSyncCal)
                            || (String.IsNullOrEmpty(strSelContactsGm2Ol) && bSyncCon))
                           {
                               frmMessageBox mb = new frmMessageBox(
                               _TextResources.GetTextResource("SyncNow1_Capture"),
                               _TextResources.GetTextResource("SyncNow1_Message"),
                               _TextResources.GetTextResource("SyncNow1_Linktext"),
                               _TextResources.GetTextResource("SyncNow1_LinkUrl"),
                               _TextResources.GetTextResource("SyncNow1_Button1"),
                               false, "", false, "");
                               mb.ShowDialog();
                               Logging.Add(null, "DraviBexOutlook2013::SyncNow()", "Error in configuration, synchronization canceled.", MessageType.Error);
                               // Both completion flags are set true, so the SetState call below
                               // shows the final status and error image instead of a progress
                               // percentage.
                               syncContactsComplete = true;
                               syncCalendarComplete = true;
                               isSyncNow = false;
                               SetState(22, 100, 100);
                               // The log is written here because the return exits the task before
                               // the WriteLogFile call at its end.
                               Logging.WriteLogFile();
                               return;
                           }
                       }
                       step = 20;
                       // Direction and enable values are read again with defaults of true; only
                       // the easy-configuration flags default to false.
                       bool bGoogle2Outlook = _Settings.GetBool(Key.SynchronizeGoogle2Outlook, true);
                       bool bOutlook2Google = _Settings.GetBool(Key.SynchronizeOutlook2Google, true);
                       bool bSyncCalendar = _Settings.GetBool(Key.SynchronizeCalEnable, true);
                       bool bSyncContact = _Settings.GetBool(Key.SynchronizeConEnable, true);
                       bool bEasyConfigurationGmCon = _Settings.GetBool(Key.EasyConfigurationGoogleContact, false);
                       bool bEasyConfigurationCal = _Settings.GetBool(Key.EasyConfigurationCalendar, false);
                       bool bEasyConfigurationOlCon = _Settings.GetBool(Key.EasyConfigurationContact, false);

                       step = 30;
                       // Mapping used in the log line: both directions give "Google<>Outlook",
                       // only one gives its arrow form, and neither gives "No Sync".
                       String strDir = "Google<>Outlook";
                       if (bGoogle2Outlook && !bOutlook2Google)
                           strDir = "Google>Outlook";
                       if (!bGoogle2Outlook && bOutlook2Google)
                           strDir = "Outlook>Google";
                       if (!bGoogle2Outlook && !bOutlook2Google)
                           strDir = "No Sync";
                       string strCon = "(";
                       // Shows the limits in effect for this run, using the same defaults
                       // Webaccess_OnLicenseCheck writes for the limited version: 250 items, and
                       // calendar days -30 to 180.
                       strCon += "N:" + _Settings.GetInt(Key.SynchronizeConNumber, 250).ToString();
                       strCon += ")";
                       strCon += " easy conf Outlook: " + bEasyConfigurationOlCon.ToString();
                       strCon += " easy conf Google: " + bEasyConfigurationGmCon.ToString();

                       String strCal = "(";
                       strCal += "N:" + _Settings.GetInt(Key.SynchronizeCalNumber, 250).ToString() + ";";
                       strCal += "S:" + _Settings.GetInt(Key.SynchronizeCalStartDays, -30).ToString() + ";";
                       strCal += "E:" + _Settings.GetInt(Key.SynchronizeCalEndDays, 180).ToString();
                       strCal += ")";
                       strCal += " easy conf Outlook: " + bEasyConfigurationCal.ToString();
                       step = 40;
                       Logging.Add(null, "ThisAddIn::SyncNow()", "Synchronize dir: " + strDir + " calendar: " + bSyncCalendar.ToString() + strCal +
                           " contacts: " + bSyncContact.ToString() + strCon, MessageType.Information);

                       step = 45;
                       List<P> ParameterIn = new List<P>();
                       // Asks the server for the stored sync count and reports the add-in version.
                       // Wa_OnTransferEnvironment receives the reply and writes back the count
                       // plus one.
                       ParameterIn.Add(new P("get", Key.SyncCount));
                       ParameterIn.Add(new P(Key.Version, Environment_GetAddInVersion()));
                       WebAccess web = new WebAccess();
                       web.OnTransferEnvironment += Wa_OnTransferEnvironment;
                       web.TransferEnvironment(new Client(0, Key.Application, _Settings.GetString(Key.License, ""), ParameterIn));
                       step = 50;
                       // Calendar and contacts run one after the other on this task.
                       // syncCalendarComplete is set before contacts start, but
                       // syncContactsComplete stays false, so contact progress calls still show
                       // percentages rather than the final status.
                       if (bSyncCalendar)
                       {
                           CalendarSyncronize cal = new CalendarSyncronize(Application, _Settings, AppTimeZoneInfo, _TextResources);
                           cal.OnSendState += Cas_OnSendState;
                           cal.SynchronizeCalendarOutlook2Google();
                       }
                       else
                       {
                           Logging.Add(null, "DraviBexOutlook2013::SyncNow()", "Calendar Sync disabled by configuration", MessageType.Information);
                       }
                       syncCalendarComplete = true;
                       step = 60;
                       if (bSyncContact)
                       {
                           ContactSyncronize con = new ContactSyncronize(Application, _Settings, _TextResources);
                           con.OnSendState += Cos_OnSendState;
                           con.SyncronizeContactsOutlook2Google();
                       }
                       else
                       {
                           Logging.Add(null, "DraviBexOutlook2013::SyncNow()", "Contact Sync disabled by configuration", MessageType.Information);
                       }
                       syncContactsComplete = true;
                       // Releasing isSyncNow before the final SetState lets the next timer or
                       // ribbon request start a new run.
                       isSyncNow = false;
                       SetState(22, 100, 100);
                   }
                   else
                   {
                       // A second request during a running sync is only logged and is not queued.
                       Logging.Add(null, "ThisAddIn::SyncNow()", "Syncronization in work.", MessageType.Information);
                   }
               }
               catch (System.Exception ex)
               {
                   Logging.Add(ex, "ThisAddIn::SyncNow()", "Error[" + step.ToString() + "] in syncronization.", MessageType.Error);
                   // Resets every flag, so a failed run does not block later syncs and the ribbon
                   // shows the error image, since this exception is logged as an Error entry.
                   syncContactsComplete = true;
                   syncCalendarComplete = true;
                   isSyncNow = false;
                   SetState(22, 100, 100);
               }

               Logging.WriteLogFile();
           });
        }

        /// <summary>
        /// Reads the count from the server reply and sends it back incremented. A missing key, or a
        /// value TryParse rejects, starts from 0: a reply of "41" sends "42", and no reply value
        /// sends "1". The new WebAccess has no handler attached, so this reply is not looped back.
        /// </summary>
        private void Wa_OnTransferEnvironment(object sender, List<P> result)
        {
            int nSyncCount = 0;
            if (result.Find(p => p.K == Key.SyncCount) != null)
                Int32.TryParse(result.Find(p => p.K == Key.SyncCount).V, out nSyncCount);
            nSyncCount++;
            List<P> ParameterIn = new List<P>();
            ParameterIn.Add(new P(Key.SyncCount, nSyncCount.ToString()));
            WebAccess wa = new WebAccess();
            wa.TransferEnvironment(new Client(0, Key.Application, _Settings.GetString(Key.License, ""), ParameterIn));
        }

        private string Environment_GetAddInVersion()
        {
            string version = string.Empty;

            if (ApplicationDeployment.IsNetworkDeployed)
                version = ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString(4);
            else
                version = Assembly.GetExecutingAssembly().GetName().Version.ToString() + "NP"; //NP - No Publish

            return version;
        }

        /// <summary>
        /// Contact progress uses the same ribbon update as calendar progress.
        /// </summary>
        private void Cos_OnSendState(int type, int index, int maxIndex)
        {
            SetState(type, index, maxIndex);
        }

        private void Cas_OnSendState(int type, int index, int maxIndex)
        {
            SetState(type, index, maxIndex);
        }

        /// <summary>
        /// type picks the image and the "Cal " or "Con " prefix; any other type shows the sync
        /// image with no prefix. The percentage uses integer division, so index 37 of maxIndex 150
        /// gives 3700/150 = 24, shown as "Cal 24%". A maxIndex of 0 with index 0 shows 0%; any
        /// other case without a positive maximum shows 100%.
        /// </summary>
        private void SetState(int type, int index, int maxIndex)
        {
            String strText = string.Empty;
            switch (type)
            {
                case 11:
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusGoogle);
                    strText = "Cal ";
                    break;
                case 12:
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusOutlook);
                    strText = "Cal ";
                    break;
                case 21:
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusGoogle);
                    strText = "Con ";
                    break;
                case 22:
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusOutlook);
                    strText = "Con ";
                    break;
                default:
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusSync);
                    break;
            }
            if (maxIndex > 0)
                strText += (index * 100 / maxIndex).ToString() + "%";
            else if (index == 0 && maxIndex == 0)
                { strText += "0%"; }
            else
                { strText += "100%"; }
            _ribbonBar.SetState(strText);
            // Once both parts are complete, the progress text is replaced by the resource label.
            // The image then depends on whether the log holds any Error entries, including ones
            // left by earlier calls still in the log.
            if (syncCalendarComplete && syncContactsComplete)
            {
                _ribbonBar.SetState(_TextResources.GetTextResource("Ribbon_btnState_Label"));
                List<LoggingData> listwarn = Logging.GetLog().FindAll(p => p.Messagetype == MessageType.Error);
                if (listwarn.Count == 0)
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusOk);
                if (listwarn.Count > 0)
                    _ribbonBar.SetImage(3);
            }
        }

        /// <summary>
        /// Decides the Feature16 flag from the server reply. A present, non-empty value is true
        /// only if it equals "True" (bool.ToString's text); a present but empty value keeps the
        /// stored flag; an absent key forces false.
        /// </summary>
        private void Webaccess_OnLicenseCheck(object sender, List<P> parameters)
        {
            bool flag = _Settings.GetBool(Key.Feature16, false);
            bool bFlagOld = flag;
            string strFlag = "Fullversion activated: " + flag.ToString();
            P p16 = parameters.Find(p => p.K == Key.Feature16);
            if (p16 != null)
            {
                if (!String.IsNullOrEmpty(p16.V))
                    flag = p16.V == true.ToString();
            }
            else
                flag = false;
            _Settings.Set(Key.Feature16, flag.ToString());
            // Easy configuration is forced on whenever the flag is false and also on the switch
            // from false to true. A flag that stays true leaves the user's choices alone.
            if (flag == false || (bFlagOld == false && flag == true))
            {
                _Settings.Set(Key.EasyConfigurationCalendar, true.ToString());
                _Settings.Set(Key.EasyConfigurationContact, true.ToString());
            }
            strFlag += " / " + flag.ToString();
            if (flag == false)
                strFlag += " >>>>>>>>>>   private use only / nur für privaten Gebrauch   <<<<<<<<<<";
            Logging.Add(null, "frmWizard1::Webaccess_OnLicenseCheck()", strFlag, MessageType.Information);
            // True raises both item limits to 10000 and keeps the stored calendar day range. False
            // resets the limits to 250 and the range to -30 to 180 days.
            if (flag == true)
            {
                _Settings.Set(Key.SynchronizeCalNumber, "10000");
                _Settings.Set(Key.SynchronizeConNumber, "10000");
            }
            else
            {
                _Settings.Set(Key.SynchronizeCalNumber, "250");
                _Settings.Set(Key.SynchronizeCalEndDays, "180");
                _Settings.Set(Key.SynchronizeCalStartDays, "-30");
                _Settings.Set(Key.SynchronizeConNumber, "250");
            }
            // Settings are written before any dialog opens, so the new limits are already stored
            // while the user reads the message.
            _Settings.Write();
            string strCapture = string.Empty, strMessage = string.Empty, strLinktext = string.Empty, strLinkUrl = string.Empty;
            P mp = parameters.Find(p => p.K == "MbCapture");
            if (mp != null)
                strCapture = mp.V;
            mp = parameters.Find(p => p.K == "MbLinkText");
            if (mp != null)
                strLinktext = mp.V;
            mp = parameters.Find(p => p.K == "MbLinkUrl");
            if (mp != null)
                strLinkUrl = mp.V;
            mp = parameters.Find(p => p.K == "MbMessage");
            if (mp != null)
                strMessage = mp.V;
            // A server message box is shown only when the reply carries a non-empty MbMessage;
            // caption and link default to empty when their keys are absent.
            if (!String.IsNullOrEmpty(strMessage))
            {
                frmMessageBox frm = new frmMessageBox(strCapture, strMessage, strLinktext, strLinkUrl, "OK", false, string.Empty, false, string.Empty);
                frm.ShowDialog();
            }
            // Without a configured account the wizard opens right away, so a first-time user sets
            // up the account after the license check.
            if (String.IsNullOrEmpty(_Settings.GoogleAccount))
            {
                frmWizard1 frm = new frmWizard1(Application, _Settings, _TextResources);
                frm.ShowDialog();
                switch (frm.Result) // license request
                {
                    case 1: // license request
                        PrepareEMailUnlock();
                        break;
                    default:
                        break;
                }
            }
            Logging.WriteLogFile();
            return;
        }

        /// <summary>
        /// Builds a mail draft asking how to unlock the add-in, quoting the stored license value as
        /// the App ID, and shows it modally. Used by every wizard path that returns Result 1.
        /// </summary>
        private void PrepareEMailUnlock()
        {
            _MailItem mi = (_MailItem)Application.CreateItem(OlItemType.olMailItem);
            mi.To = "license@sync-support.example";
            mi.Subject = "DraviBex Anfrage";
            mi.Body = "Hallo, " + System.Environment.NewLine + "bitte teilen Sie mir mit, wie ich das DraviBex Add-In mit der App ID: " + _Settings.GetString(Key.License, "") + " freischalten kann.";
            mi.Display(true);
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
            // FinishInitialization calls this before OnStartup, so both handlers are attached
            // before the Startup event can fire.
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }

        protected override Microsoft.Office.Tools.Ribbon.IRibbonExtension[] CreateRibbonObjects()
        {
            // The ribbon instance is kept in _ribbonBar, which SyncNow and SetState use for every
            // image and status update.
            return new Microsoft.Office.Tools.Ribbon.IRibbonExtension[] { this._ribbonBar = new Ribbon_Bar() };
        }

        #endregion
    }
}
