/*
 * Runs the add-in at run time. At startup it picks German or English message texts, wires the
 * ribbon's sync, configuration and about events, starts a timer and sends a license check. Sync
 * requests from the ribbon button, the early timer ticks and the cyclic interval all go through
 * SyncNow, which hands the work to a thread-pool thread where InnerSyncNow lets one run proceed at
 * a time, checks the configuration, then syncs the calendar and then contacts. Progress events
 * from both synchronizers feed SetState, which updates the ribbon text and image. Most handlers
 * create and read their own Settings instance instead of sharing one.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Outlook = Microsoft.Office.Interop.Outlook;
using Office = Microsoft.Office.Core;
using DraviBex;
using System.Threading.Tasks;
using System.Security.Cryptography.X509Certificates;
using DraviBex.Common;
using System.Windows.Forms.VisualStyles;
using DraviBex.Forms;

namespace DraviBexOutlook2013
{
    public partial class ThisAddIn
    {
        /// <summary>
        /// Set while a sync run is in progress, so overlapping requests from the timer and the
        /// ribbon are turned away; it is tested and set together under syncLock.
        /// </summary>
        bool isSyncNow = false;
        /// <summary>
        /// Guards the test-and-set of isSyncNow, so two thread-pool runs cannot both see it as
        /// false.
        /// </summary>
        readonly object syncLock = new object();
        /// <summary>
        /// SetState shows the final status only once both this flag and syncCalendarComplete are
        /// true; every exit path of InnerSyncNow sets both.
        /// </summary>
        bool syncContactsComplete = false;
        bool syncCalendarComplete = false;
        List<string> _TextResources = new List<string>();

        /// <summary>
        /// Counts 58-second timer ticks. Above zero it allows the one-time startup sync, and at 60
        /// it triggers the cyclic sync and restarts from zero.
        /// </summary>
        int minuteCounter = 0;
        /// <summary>
        /// Handed to the calendar synchronizer on every run.
        /// </summary>
        TimeZoneInfo AppTimeZoneInfo = TimeZoneInfo.Local;
        /// <summary>
        /// Makes the startup sync check in Timer_Elapsed run only once per session.
        /// </summary>
        bool googleSyncAtStartupDone = false;


        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            Settings apSetting = new Settings();
            apSetting.Read();

            string appLanguage = apSetting.GetString(Key.Language, "");
            // The texts are added only while the list is empty, so indexes 0 to 5 always hold
            // message, help link, link text, caption, cancel button and status label.
            if(_TextResources.Count == 0) // the stored language, else Office's; the texts in it
            {
                // A stored "de" maps to LCID 1031 and any other stored value to 1033. An empty
                // setting uses Office's UI language ID instead. Only 1031 selects German; any
                // other ID falls to English.
                switch (string.IsNullOrEmpty(appLanguage) ? Application.LanguageSettings[Microsoft.Office.Core.MsoAppLanguageID.msoLanguageIDUI] : (appLanguage == "de" ? 1031 : 1033))
                {
                    case 1031: // deutsch
                        appLanguage = "de";

                        _TextResources.Add("Ein Fehler in der Konfiguration wurde gefunden. Bitte führen Sie den Konfigurationwizard aus und speichern Sie die Einstellungen am Ende.");
                        _TextResources.Add(@"https://www.sync-vendor.example/fehler-keine-synchronisation/#Konfigurationsfehler");
                        _TextResources.Add("Mehr Informationen");
                        _TextResources.Add("Konfigurationsfehler - Synchronisation gestoppt");
                        _TextResources.Add("Abbruch");
                        _TextResources.Add("Status");
                        break;
                    default:
                        appLanguage = "en";
                        _TextResources.Add("An error was found in the configuration. Please run the configuration wizard and save the settings at the end.");
                        _TextResources.Add(@"https://www.sync-vendor.example/en/no-synchronization-error/");
                        _TextResources.Add("More information");
                        _TextResources.Add("Error in Configuration - Synchronization stopped");
                        _TextResources.Add("Cancel");
                        _TextResources.Add("State");
                        break;

                }
            }
                // appLanguage has been resolved to "de" or "en" only when the texts were filled
                // during this call; otherwise the stored value is passed as read.
                _ribbonBar.SetLanguage(appLanguage);

            _ribbonBar.OnSyncNow += _ribbonBar_OnSyncNow;
            _ribbonBar.OnSyncConfiguration += _ribbonBar_OnSyncConfiguration;
            _ribbonBar.OnAboutBox += _ribbonBar_OnAboutBox;
            _ribbonBar.SetImage(RepeatStatus.RepeatStatusInit);

            // Fires about every 58 seconds on a thread-pool thread. Timer_Elapsed turns these
            // ticks into the startup and the cyclic sync.
            System.Timers.Timer aTimer = new System.Timers.Timer(58000);
            aTimer.Elapsed += Timer_Elapsed;
            aTimer.Start();

            // Starts the license check that Webaccess_OnLicenseCheck later answers.
            AsyncFunction();
        }
        /// <summary>
        /// sync after 3 sec
        /// </summary>
        private void AsyncFunction()
        {
            Task.Delay(3000);
            // The request is sent asynchronously, so Startup returns before the license response
            // arrives.
            LicenseCheckRequest();
        }

        private void _ribbonBar_OnAboutBox()
        {
            AboutBox fmAboutBox = new AboutBox(Application);
            fmAboutBox.ShowDialog();
            // A result of 1 opens a prefilled request mail carrying the stored license key as the
            // App ID.
            if (fmAboutBox.Result == 1)
            {
                Settings apSetting = new Settings();
                apSetting.Read();

                Outlook._MailItem oMailItem = (Outlook._MailItem)(Application.CreateItem(Outlook.OlItemType.olMailItem));
                oMailItem.To = "unlock@sync-vendor.example";
                oMailItem.Subject = "DraviBex Anfrage";
                oMailItem.Body = Environment.NewLine + Environment.NewLine + Environment.NewLine 
                    + "Bitte nicht löschen " + Environment.NewLine + "App ID: " + apSetting.GetString(Key.License,"");
                // Passing true shows the mail item modally, so the handler continues only after it
                // is closed.
                oMailItem.Display(true);
            }
            fmAboutBox.Dispose();
        }

        /// <summary>
        /// Sync all max 1 min
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Settings apSetting = new Settings();
            apSetting.Read();

            // sync google at startup
            if (!googleSyncAtStartupDone)
            {
                // The first tick sees 0 and does nothing. The second tick, about 116 seconds after
                // startup, runs the startup sync if GoogleSyncAtStartup reads "true" in any letter
                // case.
                if (minuteCounter > 0)
                {
                    googleSyncAtStartupDone = true;
                    string st = apSetting.GetString("GoogleSyncAtStartup", "").ToLower();
                    if (st == "true")
                        SyncNow();
                }
            }

            // The counter only goes above 59 once it reaches 60 at the start of a tick. The tick
            // that resets it to 0 also increments it to 1, so cyclic syncs come about 60 ticks,
            // roughly 58 minutes, apart.
            if (minuteCounter > 59)
            {
                minuteCounter = 0;
                if (apSetting.GetString(Key.GoogleSyncAtTimeInterval, "").ToLower() == "true")
                {
                    Logging.Add(null, "DraviBexOutlook2013::Timer_Elapsed()", "Cyclic synchronization started.", MessageType.Info);
                    SyncNow();
                }
            }
            minuteCounter++;
        }
        private void _ribbonBar_OnSyncConfiguration()
        {
            frmWizard1 frmWizard1 = new frmWizard1(Application);
            frmWizard1.ShowDialog();

            // As in the about box, a wizard result of 1 leads to the unlock request mail.
            if (frmWizard1.Result == 1)
                PrepareEMailUnlock();
            frmWizard1.Dispose();
        }

        private void _ribbonBar_OnSyncNow()
        {
            // Restarts the cyclic countdown. If the startup sync has not happened yet, the next
            // tick now marks it done.
            minuteCounter = 1; // sync after c in Timer_Elapsed
            SyncNow();
        }


        /// <summary>
        /// Synchronize
        /// </summary>
        private void SyncNow()
        {
            // Returns at once; InnerSyncNow handles its own exceptions, so nothing is observed
            // from the returned task.
            Task.Run(() => { InnerSyncNow(); });
        }


        private void InnerSyncNow()
        {
            // Records how far the run got, so the catch block can log the stage, for example
            // "Error[50]" for a failure inside calendar sync.
            int section = 0;
            try
            {
                bool syncRunning;
                // Copies the old flag and sets it in one locked step; only the caller that saw
                // false does the sync.
                lock (syncLock) { syncRunning = isSyncNow; isSyncNow = true; }
                if (!syncRunning)
                {
                    Settings apSetting = new Settings();
                    apSetting.Read();
                    // Both flags are cleared before any progress event, so SetState shows
                    // percentages rather than the final status while this run is working.
                    syncCalendarComplete = false;
                    syncContactsComplete = false;
                    
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusInit);
                    _ribbonBar.SetState("Init");
                    Logging.ResetSyncWithErros();
                    Logging.Add(null, "DraviBexOutlook2013::SyncNow()", "Version: " + Environment_GetAddInVersion(), MessageType.Info);
                    section = 10;
                    string googleAccount = apSetting.Data.GoogleAccount;
                    string calendarName = apSetting.GetString(Key.GoogleCalendarFromOutlook,"");
                    string contactLabel = apSetting.GetString(Key.GoogleContactLabelFromOutlook, "");
                    bool boolCon = false;
                    string cCon = apSetting.GetString(Key.SynchronizeConEnable, "");
                    // A missing or unparsable enable setting counts as enabled, so contacts and
                    // calendar are synced unless explicitly set to false.
                    if (!bool.TryParse(cCon, out boolCon)) boolCon = true;
                    bool boolCal = false;
                    cCon = apSetting.GetString(Key.SynchronizeCalEnable, "");
                    if (!bool.TryParse(cCon, out boolCal)) boolCal = true;

                    // A sync needs a Google account. It also needs a calendar name if calendar
                    // sync is on, and a contact label if contact sync is on. For example, an empty
                    // contact label with contact sync off passes.
                    if ((string.IsNullOrEmpty(googleAccount) || (string.IsNullOrEmpty(calendarName) && boolCal)) || (string.IsNullOrEmpty(contactLabel) && boolCon))
                    {
                        frmWizard1 frmWizard1 = new frmWizard1(Application);
                        frmWizard1.ShowDialog();

                        if (frmWizard1.Result == 1)
                            PrepareEMailUnlock();

                        // Settings are read again so the check below sees what the wizard has just
                        // saved.
                        apSetting.Read();
                        googleAccount = apSetting.Data.GoogleAccount;
                        calendarName = apSetting.GetString(Key.GoogleCalendarFromOutlook, "");
                        contactLabel = apSetting.GetString(Key.GoogleContactLabelFromOutlook, "");
                        boolCon = apSetting.GetBool(Key.SynchronizeConEnable, true);
                        boolCal = apSetting.GetBool(Key.SynchronizeCalEnable, true);

                        if ((string.IsNullOrEmpty(googleAccount) || (string.IsNullOrEmpty(calendarName) && boolCal)) || (string.IsNullOrEmpty(contactLabel) && boolCon))
                        {
                            // The arguments are caption, message, link text, help link and cancel
                            // button text, taken from the list built in Startup.
                            frmMessageBox frmMessageBox = new frmMessageBox(_TextResources[3], _TextResources[0], _TextResources[2], _TextResources[1], _TextResources[4], false, "", false, "");
                            frmMessageBox.ShowDialog();
                            Logging.Add(null, "DraviBexOutlook2013::SyncNow()", "Error in configuration, synchronization canceled.", MessageType.Error);


                            // Setting both flags before SetState makes it show the final status
                            // line instead of a percentage.
                            syncContactsComplete = true;
                            syncCalendarComplete = true;
                            isSyncNow = false;
                            SetState(22, 100, 100);
                            // The log is written here because the return skips the write at the
                            // end of the method.
                            Logging.WriteLogFile();
                            return;
                        }
                    }
                    section = 20;
                    // Synchronizer
                    bool g2O = apSetting.GetBool(Key.SynchronizeGoogle2Outlook, true);
                    bool o2G = apSetting.GetBool(Key.SynchronizeOutlook2Google, true);

                    bool calsync = apSetting.GetBool(Key.SynchronizeCalEnable, true);
                    bool consync = apSetting.GetBool(Key.SynchronizeConEnable, true);
                    bool easyContactSync = apSetting.GetBool(Key.EasyConfigurationGoogleContact, false);
                    bool easyCalendarSync = apSetting.GetBool(Key.EasyConfigurationCalendar, false);
                    bool easyOutlookContactSync = apSetting.GetBool(Key.EasyConfigurationContact, false);

                    section = 30;
                    // Builds only the log text. The direction is worked out from the two settings,
                    // and neither switch turned on gives "No Sync".
                    string dir = "Google<>Outlook";
                    if (g2O && !o2G) dir = "Google>Outlook";
                    if (!g2O && o2G) dir = "Outlook>Google";
                    if (!g2O && !o2G) dir = "No Sync";

                    string cons = "(";
                    // The numbers logged here come from the item limits that the license response
                    // sets.
                    cons += "N:" + apSetting.GetInt(Key.SynchronizeConNumber, 250).ToString();
                    cons += ")";
                    cons += " easy conf Outlook: " + easyOutlookContactSync;
                    cons += " easy conf Google: " + easyContactSync;
                  
                    string cals = "(";
                    cals += "N:" + apSetting.GetInt(Key.SynchronizeCalNumber, 250).ToString() + ";";
                    cals += "S:" + apSetting.GetInt(Key.SynchronizeCalStartDays, -30 ).ToString() + ";";
                    cals += "E:" + apSetting.GetInt(Key.SynchronizeCalEndDays, 180).ToString();
                    cals += ")";
                    cals += " easy conf Outlook: " + easyCalendarSync;
                    section = 40;
                    Logging.Add(null, "ThisAddIn::SyncNow()", "Synchronize dir: " + dir + " calendar: " + calsync.ToString() + cals + " contacts: " + consync.ToString()+cons, MessageType.Info);
                    section = 50;
                    if (calsync)
                    {
                        CalendarSyncronize cas = new CalendarSyncronize(Application, apSetting, AppTimeZoneInfo);
                        cas.OnSendState += Cas_OnSendState;
                        // Runs synchronously on this thread; progress arrives through
                        // Cas_OnSendState while it works.
                        cas.SynchronizeCalendarOutlook2Google();
                    }
                    else
                    {
                        Logging.Add(null, "DraviBexOutlook2013::SyncNow()", "Calendar Sync disabled by configuration", MessageType.Info);
                    }
                    // Set after the calendar part, whether it ran or was disabled, so contact
                    // progress events still show percentages until the contacts flag is set too.
                    syncCalendarComplete = true;
                    section = 60;
                    if (consync)
                    {
                        DraviBex.ContactSyncronize cos = new DraviBex.ContactSyncronize(Application, apSetting);
                        cos.OnSendState += Cos_OnSendState;
                        // Contact sync starts only after calendar sync has returned.
                        cos.SyncronizeContactsOutlook2Google();
                    }
                    else
                    {
                        Logging.Add(null, "DraviBexOutlook2013::SyncNow()", "Contact Sync disabled by configuration", MessageType.Info);
                    }
                    syncContactsComplete = true;
                    isSyncNow = false;                   
                    // Both flags are now true, so this call replaces the progress text with the
                    // final status and error image.
                    SetState(22, 100, 100);
                }
                else
                {
                    Logging.Add(null, "ThisAddIn::SyncNow()", "Syncronization in work.", MessageType.Info);
                }
            }
            catch (Exception ex)
            {
                Logging.Add(ex, "ThisAddIn::SyncNow()", "Error[" + section.ToString() + "] in syncronization.", MessageType.Error);
                // Marks the run finished even after an exception, so the next request is not
                // refused as still running and the ribbon leaves the progress display.
                syncContactsComplete = true;
                syncCalendarComplete = true;
                isSyncNow = false;
                SetState(22, 100, 100);
            }
                  
            Logging.WriteLogFile();
        }

        private string Environment_GetAddInVersion()
        {
            string version = string.Empty;
            // For a network-deployed (ClickOnce) install the deployment version with four parts is
            // used. Otherwise the assembly version is used, with "NP" appended.
            if (System.Deployment.Application.ApplicationDeployment.IsNetworkDeployed)
                version = System.Deployment.Application.ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString(4);
            else
                version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString() + "NP";

            return version;
        }
       
        /// <summary>
        /// Contact and calendar progress both go through the same SetState mapping.
        /// </summary>
        private void Cos_OnSendState(int type, int index, int maxIndex)
        {
            SetState(type, index, maxIndex);
        }
        private void Cas_OnSendState(int type, int index, int maxIndex)
        {
            SetState(type, index, maxIndex);
        }
        private void SetState(int type, int index, int maxIndex)
        {

            string state = string.Empty;
            // Codes 11 and 12 label calendar progress and 21 and 22 label contact progress, each
            // pair picking one of two images. Any other code gets the sync image and no label.
            switch (type)
            {
                case 11:
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusGoogle);
                    state = "Cal ";
                    break;
                case 12:
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusOutlook);
                    state = "Cal ";
                    break;
                case 21:
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusGoogle);
                    state = "Con ";
                    break;
                case 22:
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusOutlook);
                    state = "Con ";
                    break;
                default:
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusSync);
                    break;
            }
            
            // Uses integer division: index 37 of 250 gives 3700 / 250 = 14, shown as "Con 14%" for
            // code 21. A maxIndex of 0 with index 0 shows "0%", and any other non-positive
            // maxIndex shows "100%".
            if(maxIndex > 0)
                state += (index * 100 / maxIndex).ToString() + "%";
            else if (index == 0 && maxIndex == 0)
                state += "0%";
            else
                state += "100%";
            

            _ribbonBar.SetState(state);
            // Once both parts are complete, the text becomes the status label, and the image shows
            // whether any sync errors were logged.
            if(syncCalendarComplete && syncContactsComplete)
            {
                _ribbonBar.SetState(_TextResources[5]);
                if (Logging.SyncWithErrorsOccured())
                {
                    _ribbonBar.SetImage(3);
                }
                else
                {
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusOk);
                    
                }          
                // Clears the error record so the next run's final image reflects only that run.
                Logging.ResetSyncWithErros();

            }
        }

        /// <summary>
        /// license web access 
        /// </summary>
        private void LicenseCheckRequest()
        {
            Settings apSetting = new Settings();
            apSetting.Read();

            List<P> cP = new List<P>();
            string license = apSetting.GetString(Key.License, "");
            // On first run a key is generated and written to settings, so later checks and the
            // unlock mails all use the same App ID.
            if (string.IsNullOrEmpty(license))
            {
                LicenseInformation li = new LicenseInformation();
                license = li.GetAppKey();
                apSetting.Set(Key.License, license);
                apSetting.Write();
            }

            cP.Add(new P(Key.License, license));
            cP.Add(new P(Key.AppID, Key.Application));
            cP.Add(new P(Key.Version, Environment_GetAddInVersion()));
            // Sends Office's UI language ID as a number string.
            cP.Add(new P("Office language", Application.LanguageSettings[Microsoft.Office.Core.MsoAppLanguageID.msoLanguageIDUI].ToString()));

            DeSerializeJson dsj = new DeSerializeJson();
            string sJsonString = dsj.SerializeJsonString(cP);
            StringCipher sc = new StringCipher();
            // The key-value list is sent as JSON, passed through StringCipher before it leaves.
            string sv = sc.Encrypt(sJsonString);

            WebAccess wa = new WebAccess();
            // The response arrives as a key-value list in Webaccess_OnLicenseCheck.
            wa.OnLicenseCheck += Webaccess_OnLicenseCheck;
            wa.LicenseCheckAsync(sv);
        }

        private void Webaccess_OnLicenseCheck(object sender, List<P> parameters)
        {
            try
            {   
                Settings apSetting = new Settings();
                apSetting.Read();

                bool value = apSetting.GetBool(Key.Feature16, false);
                // Keeps the stored value, so a change from false to true can be detected below.
                bool lastValue = value;
                string TNAS2O = "Fullversion activated: " + value.ToString();
                var feature = parameters.Find(p => p.K == Key.Feature16);
                if(feature != null)
                {
                    if(! string.IsNullOrEmpty(feature.V))
                    {
                        // Compares against "True", the text bool.ToString() gives, so only that
                        // exact text enables the feature. An empty value keeps the stored setting,
                        // and a missing entry turns it off.
                        value = feature.V == true.ToString();
                    }
                }
                else
                {
                    value = false;
                }                
                apSetting.Set(Key.Feature16, value.ToString());
                // Easy configuration for calendar and contacts is switched on whenever the feature
                // is off. It is also switched on on the one check where it turns on from off, but
                // is left unchanged on later checks while it stays on.
                if (!value || (!lastValue & value))
                {
                    apSetting.Set(Key.EasyConfigurationCalendar, true.ToString());
                    apSetting.Set(Key.EasyConfigurationContact, true.ToString());
                }
                TNAS2O += " / " + value.ToString();
                if(!value)
                    TNAS2O += " >>>>>>>>>>   private use only / nur für privaten Gebrauch   <<<<<<<<<<";
                Logging.Add(null, "frmWizard1::Webaccess_OnLicenseCheck()", TNAS2O, MessageType.Info);

                // Fuulversion 10000 items
                // Free      250 items
                if (value)
                {
                    // These item limits are read by the next InnerSyncNow run and shown in its log
                    // line.
                    apSetting.Set(Key.SynchronizeCalNumber, "10000"); // outlook
                    apSetting.Set(Key.SynchronizeConNumber, "10000");
                }
                else
                {
                    
                    // When off, the calendar window is also reset to 30 days back and 180 days
                    // ahead, along with the 250-item limits.
                    apSetting.Set(Key.SynchronizeCalNumber, "250"); //outlook
                    apSetting.Set(Key.SynchronizeCalEndDays, "180"); //outlook                 
                    apSetting.Set(Key.SynchronizeCalStartDays, "-30"); //outlook
                    apSetting.Set(Key.SynchronizeConNumber, "250");

                }
                apSetting.Write();
               
                string mbCapture = string.Empty;
                string mbTexts = string.Empty;
                string mbLinkText = string.Empty;
                string mbLinkUrl = string.Empty;


                // Each message-box field is optional and stays empty when its key is missing from
                // the response.
                var pListe = parameters.Find(p => p.K == "MbCapture");
                if (pListe != null)
                    mbCapture = pListe.V;

                pListe = parameters.Find(p => p.K == "MbLinkText");
                if (pListe != null)
                    mbLinkText = pListe.V;

                pListe = parameters.Find(p => p.K == "MbLinkUrl");
                if (pListe != null)
                    mbLinkUrl = pListe.V;

                pListe = parameters.Find(p => p.K == "MbMessage");
                if (pListe != null)
                    mbTexts = pListe.V;

                // A server message is shown only if it has text; caption, link and link text may
                // still be empty.
                if (!string.IsNullOrEmpty(mbTexts))
                {
                    frmMessageBox frmMessageBox = new frmMessageBox(mbCapture, mbTexts, mbLinkText, mbLinkUrl, "OK", false, string.Empty, false, string.Empty);
                    DialogResult dr = frmMessageBox.ShowDialog();
                }
                // all parameter set
                if(apSetting.Data != null && string.IsNullOrEmpty(apSetting.Data.GoogleAccount))
                {
                    frmWizard1 frmWizard1 = new frmWizard1(Application);
                    frmWizard1.ShowDialog();
                    if (frmWizard1.Result == 1) PrepareEMailUnlock();
                }
            }
            catch (Exception ex)
            {
                // Any failure while handling the response ends up here; the settings written
                // before the failure stay saved.
                Logging.Add(null, "frmWizard1::Webaccess_OnLicenseCheck()", "OnLicenseCheck() failed.", MessageType.Info);
            }
            // Runs on both the success and the failure path.
            Logging.WriteLogFile();

        }

        private void PrepareEMailUnlock()
        {
            Settings apSetting = new Settings();
            apSetting.Read();

            Outlook._MailItem oMailItem = (Outlook._MailItem)(Application.CreateItem(Outlook.OlItemType.olMailItem));
            oMailItem.To = "unlock@sync-vendor.example";
            oMailItem.Subject = "DraviBex Anfrage";
            // The body carries the license key from settings as the App ID to unlock.
            oMailItem.Body = "Hallo, " + Environment.NewLine + "bitte teilen Sie mir mit, wie ich das DraviBex Add-In mit der App ID: " + apSetting.GetString(Key.License, "") + " freischalten kann.";
            // Shown modally, so the user can edit and send the mail.
            oMailItem.Display(true);
        }


        #region VSTO generated code

        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InternalStartup()
        {
            // These handlers are attached when FinishInitialization calls this method, just before
            // OnStartup.
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }

        protected override Microsoft.Office.Tools.Ribbon.IRibbonExtension[] CreateRibbonObjects()
        {
            // _ribbonBar is assigned only here, and Startup, SetState and the sync code all call
            // into it.
            return new Microsoft.Office.Tools.Ribbon.IRibbonExtension[] { _ribbonBar = new Ribbon_Bar() };
        }

        #endregion
    }

}
