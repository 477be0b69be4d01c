/*
 * Runs the add-in's startup logic: it reads settings, picks the interface language and its texts,
 * wires the ribbon buttons and starts a timer that drives automatic synchronization. A manual
 * click, the startup tick and the cyclic tick all reach SyncNow, which runs the calendar part and
 * then the contact part on a worker task. isSyncNow is checked and set under syncLock, so a run
 * that starts while another is flagged is only logged. Progress events from both parts go to
 * SetState, which updates the ribbon image and text and shows the final status once both
 * completion flags are true. A license check sent at startup sets the full-version flag and the
 * sync limits in the shared settings object that later runs read.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Threading.Tasks;
using System.Reflection;
using Microsoft.Office.Core;
using System.Deployment.Application;
using System.Windows.Forms;
using DraviBex.Common;
using DraviBex.Common.Web;
using DraviBex;
using DraviBex.Forms;
using Microsoft.Office.Interop.Outlook;
using Outlook = Microsoft.Office.Interop.Outlook;
using Office = Microsoft.Office.Core;

namespace DraviBexOutlook2013
{
    public partial class ThisAddIn
    {
        /// <summary>
        /// Prepares the shared state before any handler runs: a fresh settings object, an empty
        /// text list that the startup handler fills, and the local time zone that is later passed
        /// to the calendar synchronization.
        /// </summary>
        public ThisAddIn(
        Microsoft.Office.Tools.Outlook.Factory factory,
        System.IServiceProvider serviceProvider)
        : base(factory, serviceProvider, "AddIn", "ThisAddIn")
        {
            _Settings = new DraviBex.Common.Settings();
            _TextResources = new List<string>();
            AppTimeZoneInfo = TimeZoneInfo.Local;
            this.missing = Type.Missing;
            // Must be set here because the designer's Initialize runs after construction and
            // InitializeControls uses Globals.Factory to create the CustomTaskPanes collection.
            DraviBexOutlook2013.Globals.Factory = factory;
        }
        /// <summary>
        /// Attached in InternalStartup, which FinishInitialization calls before OnStartup, so this
        /// runs once the ribbon created by CreateRibbonObjects is stored in _ribbonBar.
        /// </summary>
        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            // Read settings and start gui
            _Settings.Read();

            // Language: the stored one, else Office's; the texts in it
            string language = _Settings.GetString(Key.Language, "");
            // Fills the texts only while the list is empty, so running this again never appends a
            // second set and shifts no indexes.
            if (_TextResources.Count == 0)
            {
                const int germanLanguageID = 1031;
                const int englishLanguageID = 1033;

                // An empty stored language uses Office's UI language ID. A stored "de" maps to
                // 1031, and any other stored value maps to 1033. Example: stored "fr" gives 1033,
                // so the English texts load and language becomes "en".
                switch (String.IsNullOrEmpty(language) ? Application.LanguageSettings[MsoAppLanguageID.msoLanguageIDUI] : (language == "de" ? germanLanguageID : englishLanguageID))
                {
                    case germanLanguageID:
                        language = "de";
                        // The order of the six entries is fixed, because SyncNow_Internal and
                        // SetState read them by index: 0 message, 1 link URL, 2 link text, 3
                        // caption, 4 button text, 5 final status text.
                        _TextResources.Add("Ein Fehler in der Konfiguration wurde gefunden. Bitte führen Sie den Konfigurationwizard aus und speichern Sie die Einstellungen am Ende.");
                        _TextResources.Add("https://www.dravibex.example/fehler-keine-synchronisation/#Konfigurationsfehler");
                        _TextResources.Add("Mehr Informationen");
                        _TextResources.Add("Konfigurationsfehler - Synchronisation gestoppt");
                        _TextResources.Add("Abbruch");
                        _TextResources.Add("Status");
                        break;
                    case englishLanguageID:
                        language = "en";
                        _TextResources.Add("An error was found in the configuration. Please run the configuration wizard and save the settings at the end.");
                        _TextResources.Add("https://www.dravibex.example/en/no-synchronization-error/");
                        _TextResources.Add("More information");
                        _TextResources.Add("Error in Configuration - Synchronization stopped");
                        _TextResources.Add("Cancel");
                        _TextResources.Add("State");
                        break;
                    // Any other Office UI language, such as 1036, falls back to the English texts,
                    // and language is set to "en".
                    default:
                        language = "en";
                        _TextResources.Add("An error was found in the configuration. Please run the configuration wizard and save the settings at the end.");
                        _TextResources.Add("https://www.dravibex.example/en/no-synchronization-error/");
                        _TextResources.Add("More information");
                        _TextResources.Add("Error in Configuration - Synchronization stopped");
                        _TextResources.Add("Cancel");
                        _TextResources.Add("State");
                        break;
                }
            }
            // When the list was already filled, language still holds the stored value unchanged,
            // and that value may be empty.
            _ribbonBar.SetLanguage(new TextResources(language));

            // !!! Setting has to be before Register event, because OnAboutBox is used to create licensekey at Settings if not found
            _ribbonBar.Settings = _Settings;

            // Register events
            _ribbonBar.OnSyncNow += new Ribbon_Bar.OnSyncNowEventHandler(_ribbonBar_OnSyncNow);
            _ribbonBar.OnSyncConfiguration += new Ribbon_Bar.OnSyncConfigurationEventHandler(_ribbonBar_OnSyncConfiguration);
            _ribbonBar.OnAboutBox += new Ribbon_Bar.OnAboutBoxEventHandler(_ribbonBar_OnAboutBox);
            // Shows the initial image until the first run reports progress through SetState.
            _ribbonBar.SetImage(RepeatStatus.RepeatStatusInit);

            // Timer
            System.Timers.Timer timer = new System.Timers.Timer(58000);
            // System.Timers.Timer raises Elapsed on a thread-pool thread when no
            // SynchronizingObject is set, so Timer_Elapsed does not run on Outlook's UI thread.
            timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
            timer.Start();
            // Sends the license check at the end of startup; the reply is handled in
            // Webaccess_OnLicenseCheck.
            AsyncFunction();
        }

        /// <summary>
        /// Calls LicenseCheckRequest, which only sends the request; the reply arrives later through
        /// an event.
        /// </summary>
        void AsyncFunction()
        {
            Task.Delay(3000);
            LicenseCheckRequest();
        }

        void _ribbonBar_OnAboutBox()
        {
            AboutBox dlg = new AboutBox(Application, _Settings);
            dlg.ShowDialog();
            // A result of 1 from the dialog means a license key should be requested, so a
            // prefilled mail is opened.
            if (dlg.Result == 1)
            {
                // Request license key
                Outlook._MailItem oMailItem = (Outlook._MailItem)this.Application.CreateItem(OlItemType.olMailItem);
                oMailItem.To = "support@dravibex.example";
                oMailItem.Subject = "DraviBex Anfrage";
                // The leading blank lines leave room for the user's own text above the app ID read
                // from settings.
                oMailItem.Body = "" + Environment.NewLine + Environment.NewLine + Environment.NewLine + "Bitte nicht löschen " + Environment.NewLine + "App ID: " + _Settings.GetString(Key.License, ""); ;
                // Display(true) shows the mail window modally, so the dialog is disposed only
                // after that window closes.
                oMailItem.Display(true);
            }
            dlg.Dispose();
        }

        /// <summary>
        /// Fires every 58 s, with minuteCounter counting the ticks. The startup sync runs once, on
        /// the first tick that finds the counter positive. The cyclic sync runs when the counter
        /// exceeds 59. Example: the firing tick resets the counter to 0 and then increments it to
        /// 1, so 59 more ticks pass before it reaches 60 again. That is one cyclic run every 60
        /// ticks, about 58 minutes.
        /// </summary>
        void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Sync with google when user starts outlook.
            if (!googleSyncAtStartupDone && minuteCounter > 0)
            {
                // The flag is set before the setting is read, so the startup check happens only
                // once, whether or not the setting enables it.
                googleSyncAtStartupDone = true;
                string content = _Settings.GetString("GoogleSyncAtStartup", "");
                // The comparison ignores case, so "True" and "TRUE" both start a sync, while an
                // empty or missing value does not.
                if (content.ToLower() == "true")
                {
                    SyncNow();
                }
            }

            // Cyclic sync with google.
            if (minuteCounter > 59)
            {
                minuteCounter = 0;
                // The cyclic sync is skipped unless the interval setting reads "true" in any case.
                // The counter is still reset, so the next check comes a full interval later.
                string content = _Settings.GetString(Key.GoogleSyncAtTimeInterval, "");
                if (content.ToLower() == "true")
                {
                    Logging.Add(null,
                     "DraviBexOutlook2013::Timer_Elapsed()",
                     "Cyclic synchronization started.",
                    MessageType.Info);
                    SyncNow();
                }
            }
            // Increments on every tick, including ticks that started a sync.
            minuteCounter++;
        }

        void _ribbonBar_OnSyncConfiguration()
        {
            frmWizard1 _frmWizard1 = new frmWizard1(Application, _Settings);
            _frmWizard1.ShowDialog();
            // As in the About box, a result of 1 opens the unlock request mail.
            if (_frmWizard1.Result == 1)
            {
                PrepareEMailUnlock();
            }
            _frmWizard1.Dispose();
        }

        void _ribbonBar_OnSyncNow()
        {
            // Restarts the cyclic interval count from the manual run and makes the counter
            // positive for the startup-sync check.
            minuteCounter = 1;
            SyncNow();
        }

        void SyncNow()
        {
            // Runs the work on a pool task, so the ribbon click or timer tick returns at once.
            Task.Run(() => SyncNow_Internal());
        }

        /// <summary>
        /// Runs one full synchronization. It validates the configuration, opening the wizard if
        /// needed, logs the chosen options, runs the calendar part and then the contact part, and
        /// reports progress and the final state through SetState. The log file is written on every
        /// path.
        /// </summary>
        void SyncNow_Internal()
        {
            WebAccess webAccess = new WebAccess();
            string appId = Key.Application;
            string license = _Settings.GetString(Key.License, "");
            // Records how far the run got; the catch block logs it, so "Error[40]" means the
            // failure came after the options were logged.
            int step = 0;
            try
            {
                bool syncRunning;
                // Reading and setting the flag in one locked step ensures that, of two runs
                // starting together, only one sees false and proceeds.
                lock (syncLock) { syncRunning = isSyncNow; isSyncNow = true; }
                if (!syncRunning)
                {
                    // Clearing both flags keeps SetState from showing the final status while this
                    // run is still in progress.
                    syncCalendarComplete = false;
                    syncContactsComplete = false;
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusInit);
                    _ribbonBar.SetState("Init");
                    Logging.ResetSyncWithErros();
                    Logging.Add(null,
                     "DraviBexOutlook2013::SyncNow()",
                     "Version: " + Environment_GetAddInVersion(),
                    MessageType.Info);
                    step = 10;

                    // Check configuration
                    string googleAccount = _Settings.Data.GoogleAccount;
                    string calendarName = _Settings.GetString(Key.GoogleCalendarFromOutlook, "");
                    string contactLabel = _Settings.GetString(Key.GoogleContactLabelFromOutlook, "");
                    bool contactsEnabled = false;
                    // An empty or unparsable setting counts as enabled, matching the default of
                    // true passed to GetBool further down.
                    if (!bool.TryParse(_Settings.GetString(Key.SynchronizeConEnable, ""), out contactsEnabled)) contactsEnabled = true;
                    bool calendarEnabled = false;
                    if (!bool.TryParse(_Settings.GetString(Key.SynchronizeCalEnable, ""), out calendarEnabled)) calendarEnabled = true;
                    // The configuration is incomplete if the Google account is missing, or if an
                    // enabled part lacks its target. Example: contacts disabled and no contact
                    // label still passes, as long as the account and calendar name are set.
                    if (String.IsNullOrEmpty(googleAccount) || (String.IsNullOrEmpty(calendarName) && calendarEnabled) || (String.IsNullOrEmpty(contactLabel) && contactsEnabled))
                    {
                        frmWizard1 _frmWizard1 = new frmWizard1(Application, _Settings);
                        _frmWizard1.ShowDialog();
                        if (_frmWizard1.Result == 1)
                        {
                            PrepareEMailUnlock();
                        }
                        googleAccount = _Settings.Data.GoogleAccount;
                        calendarName = _Settings.GetString(Key.GoogleCalendarFromOutlook, "");
                        contactLabel = _Settings.GetString(Key.GoogleContactLabelFromOutlook, "");
                        contactsEnabled = _Settings.GetBool(Key.SynchronizeConEnable, true);
                        calendarEnabled = _Settings.GetBool(Key.SynchronizeCalEnable, true);
                        if (String.IsNullOrEmpty(googleAccount) || (String.IsNullOrEmpty(calendarName) && calendarEnabled) || (String.IsNullOrEmpty(contactLabel) && contactsEnabled))
                        {
                            // Arguments follow the same order as the call in
                            // Webaccess_OnLicenseCheck: caption, message, link text, link URL,
                            // button text.
                            frmMessageBox MessageBox = new frmMessageBox(
                                _TextResources[3],
                                _TextResources[0],
                                _TextResources[2],
                                _TextResources[1],
                                _TextResources[4], false, "", false, "");
                            MessageBox.ShowDialog();
                            Logging.Add(null,
                             "DraviBexOutlook2013::SyncNow()",
                             "Error in configuration, synchronization canceled.",
                            MessageType.Error);
                            // Both flags are set before SetState, so the ribbon shows the final
                            // status text. The log file is written here because the return skips
                            // the write at the end of the method.
                            syncContactsComplete = true;
                            syncCalendarComplete = true;
                            isSyncNow = false;
                            SetState(22, 100, 100);
                            Logging.WriteLogFile();
                            return;
                        }
                    }
                    step = 20;

                    // Read sync options
                    bool google2Outlook = _Settings.GetBool(Key.SynchronizeGoogle2Outlook, true);
                    bool outlook2Google = _Settings.GetBool(Key.SynchronizeOutlook2Google, true);
                    bool syncCalendar = _Settings.GetBool(Key.SynchronizeCalEnable, true);
                    bool syncContacts = _Settings.GetBool(Key.SynchronizeConEnable, true);
                    bool easyConfigurationGoogleContact = _Settings.GetBool(Key.EasyConfigurationGoogleContact, false);
                    bool easyConfigurationCalendar = _Settings.GetBool(Key.EasyConfigurationCalendar, false);
                    bool easyConfigurationContact = _Settings.GetBool(Key.EasyConfigurationContact, false);
                    step = 30;

                    // Both directions enabled keeps the default label, and the later checks
                    // override it for the other three combinations. This label is only used for
                    // the log entry.
                    string direction = "Google<>Outlook";
                    if (google2Outlook && !outlook2Google)
                    {
                        direction = "Google>Outlook";
                    }
                    if (!google2Outlook && outlook2Google)
                    {
                        direction = "Outlook>Google";
                    }
                    if (!google2Outlook && !outlook2Google)
                    {
                        direction = "No Sync";
                    }
                    // With the defaults this produces "(N:250) easy conf Outlook: False easy conf
                    // Google: False".
                    string contactInfo = "(";
                    contactInfo += "N:" + _Settings.GetInt(Key.SynchronizeConNumber, 250).ToString();
                    contactInfo += ")";
                    contactInfo += " easy conf Outlook: " + easyConfigurationContact.ToString();
                    contactInfo += " easy conf Google: " + easyConfigurationGoogleContact.ToString();
                    string calendarInfo = "(";
                    // With the defaults this produces "(N:250;S:-30;E:180)", the same values that
                    // Webaccess_OnLicenseCheck writes when the full version is not unlocked.
                    calendarInfo += "N:" + _Settings.GetInt(Key.SynchronizeCalNumber, 250).ToString() + ";";
                    calendarInfo += "S:" + _Settings.GetInt(Key.SynchronizeCalStartDays, -30).ToString() + ";";
                    calendarInfo += "E:" + _Settings.GetInt(Key.SynchronizeCalEndDays, 180).ToString();
                    calendarInfo += ")";
                    calendarInfo += " easy conf Outlook: " + easyConfigurationCalendar.ToString();
                    step = 40;

                    Logging.Add(null,
                     "ThisAddIn::SyncNow()",
                     "Synchronize dir: " + direction + " calendar: " + syncCalendar.ToString() + calendarInfo + " contacts: " + syncContacts.ToString() + contactInfo,
                    MessageType.Info);
                    step = 50;

                    // Calendar
                    if (syncCalendar)
                    {
                        // The calendar part reports progress through Cas_OnSendState, which
                        // forwards each event to SetState.
                        CalendarSyncronize calendarSync = new CalendarSyncronize(Application, _Settings, AppTimeZoneInfo);
                        calendarSync.OnSendState += new CalendarSyncronize.OnSendStateEventHandler(Cas_OnSendState);
                        calendarSync.SynchronizeCalendarOutlook2Google();
                    }
                    else
                    {
                        Logging.Add(null,
                         "DraviBexOutlook2013::SyncNow()",
                         "Calendar Sync disabled by configuration",
                        MessageType.Info);
                    }
                    // Set even when the calendar part is disabled, so SetState shows the final
                    // status as soon as the contact part finishes.
                    syncCalendarComplete = true;
                    step = 60;

                    // Contacts
                    if (syncContacts)
                    {
                        ContactSyncronize contactSync = new ContactSyncronize(Application, _Settings);
                        contactSync.OnSendState += new ContactSyncronize.OnSendStateEventHandler(Cos_OnSendState);
                        contactSync.SyncronizeContactsOutlook2Google();
                    }
                    else
                    {
                        Logging.Add(null,
                         "DraviBexOutlook2013::SyncNow()",
                         "Contact Sync disabled by configuration",
                        MessageType.Info);
                    }
                    // Setting both flags before SetState(22, 100, 100) makes it first show "Con
                    // 100%" and then replace that with the final status text and an OK or warning
                    // image.
                    syncContactsComplete = true;
                    isSyncNow = false;
                    SetState(22, 100, 100);
                }
                else
                {
                    // Another run already holds the flag, so this call only logs and then writes
                    // the log file.
                    Logging.Add(null,
                     "ThisAddIn::SyncNow()",
                     "Syncronization in work.",
                    MessageType.Info);
                }
            }
            catch (System.Exception ex)
            {
                // Clears the busy flag and marks both parts complete, so a failed run still ends
                // with the final status and a warning image if errors were recorded.
                isSyncNow = false;
                Logging.Add(ex,
                 "ThisAddIn::SyncNow()",
                 "Error[" + step.ToString() + "] in syncronization.",
                MessageType.Error);
                syncContactsComplete = true;
                syncCalendarComplete = true;
                SetState(22, 100, 100);
            }
            Logging.WriteLogFile();
        }

        String Environment_GetAddInVersion()
        {
            String appVersion = String.Empty;
            if (System.Deployment.Application.ApplicationDeployment.IsNetworkDeployed)
            {
                appVersion = System.Deployment.Application.ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString(4);
            }
            else
            {
                appVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString() + "NP";
            }
            return appVersion;
        }

        /// <summary>
        /// Progress events from the contact part pass unchanged to SetState.
        /// </summary>
        private void Cos_OnSendState(int type, int index, int maxIndex)
        {
            SetState(type, index, maxIndex);
        }

        /// <summary>
        /// Progress events from the calendar part pass unchanged to SetState.
        /// </summary>
        private void Cas_OnSendState(int type, int index, int maxIndex)
        {
            SetState(type, index, maxIndex);
        }

        /// <summary>
        /// Sets the ribbon image and a progress text from an event type and a counter. Once both
        /// completion flags are true, it replaces them with the final status text and an image that
        /// depends on whether errors were logged.
        /// </summary>
        private void SetState(int type, int index, int maxIndex)
        {
            String status = String.Empty;

            // state bar image
            switch (type)
            {
                // Types 11 and 12 get the prefix "Cal " and types 21 and 22 get "Con ", each with
                // its own image. Any other type shows the sync image with no prefix.
                case 11:
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusGoogle);
                    status = "Cal ";
                    break;
                case 12:
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusOutlook);
                    status = "Cal ";
                    break;
                case 21:
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusGoogle);
                    status = "Con ";
                    break;
                case 22:
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusOutlook);
                    status = "Con ";
                    break;
                default:
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusSync);
                    break;
            }
            // Uses integer arithmetic. Example: type 22 with index 37 and maxIndex 250 gives 3700
            // / 250 = 14, so the text is "Con 14%".
            if (maxIndex > 0)
            {
                status += (index * 100 / maxIndex).ToString() + "%";
            }
            else if (index == 0 && maxIndex == 0)
            {
                // Zero of zero counts as not started. Any other case with a maxIndex of zero or
                // less, such as 5 of 0, shows "100%".
                status += "0%";
            }
            else
            {
                status += "100%";
            }
            _ribbonBar.SetState(status);

            // Write result to status if both sync parts are complete
            if (syncCalendarComplete && syncContactsComplete)
            {
                // Overwrites the progress text just set with the localized status word at index 5.
                _ribbonBar.SetState(_TextResources[5]);
                if (Logging.SyncWithErrorsOccured())
                {
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusWarning);
                }
                else
                {
                    _ribbonBar.SetImage(RepeatStatus.RepeatStatusOk);
                }
                // Clears the error marker so the next run starts with a clean state;
                // SyncNow_Internal also clears it at the start of each run.
                Logging.ResetSyncWithErros();
            }
        }

        //**************************************************
        // LicenseCheckRequest
        //**************************************************
        private void LicenseCheckRequest()
        {
            // Builds a list of key/value parameters, serializes it to JSON, encrypts it and sends
            // it without waiting. The reply is processed in Webaccess_OnLicenseCheck.
            List<P> parameter = new List<P>();

            // appid already stored?
            string appid = _Settings.GetString(Key.License, "");
            // On first use an app ID is created and written to settings at once, so later runs,
            // the About box and the unlock mails all use the same ID.
            if (String.IsNullOrEmpty(appid))
            {
                // Create appId
                appid = new LicenseInformation().GetAppKey();
                _Settings.Set(Key.License, appid);
                _Settings.Write();

            }
            parameter.Add(new P(Key.License, appid));
            parameter.Add(new P(Key.AppID, Key.Application));
            String version = Environment_GetAddInVersion();
            parameter.Add(new P(Key.Version, version));

            LanguageSettings languageSettings = Application.LanguageSettings;

            // Get current language of Office Suite
            int language = languageSettings[MsoAppLanguageID.msoLanguageIDUI];
            parameter.Add(new P("Office language", language.ToString()));

            string plainText = new DeSerializeJson().SerializeJsonString(parameter);
            // The serialized parameter list is encrypted with StringCipher before it is passed to
            // WebAccess.
            string license = new StringCipher().Encrypt(plainText);

            WebAccess _webaccess = new WebAccess();
            _webaccess.OnLicenseCheck += Webaccess_OnLicenseCheck;
            // Registers the handler before starting the call, so the reply cannot arrive before
            // anything is listening.
            _webaccess.LicenseCheckAsync(license);
        }

        /// <summary>
        /// Applies the license reply. It decides the full-version flag, adjusts the
        /// easy-configuration flags and the sync limits, and saves the settings. It then shows any
        /// message the server sent and opens the wizard when no Google account is set. Any
        /// exception is logged and not rethrown.
        /// </summary>
        private void Webaccess_OnLicenseCheck(object sender, List<P> parameters)
        {
            // Unlock fullversion
            try
            {
                bool unlockFullversion = _Settings.GetBool(Key.Feature16, false);

                bool oldUnlockFullversion = unlockFullversion;
                string content = "Fullversion activated: " + unlockFullversion.ToString();
                // A missing key turns the full version off. A present key with an empty value
                // keeps the stored flag. Any other value counts as true only if it equals "True"
                // exactly. Example: stored true and reply "true" in lower case gives false.
                P feature = parameters.Find(p => p.K == Key.Feature16);
                if (feature != null)
                {
                    if (!String.IsNullOrEmpty(feature.V))
                    {
                        unlockFullversion = (feature.V == Boolean.TrueString);
                    }
                }
                else
                {
                    unlockFullversion = false;
                }

                // Write new status
                _Settings.Set(Key.Feature16, unlockFullversion.ToString());
                // The easy-configuration flags are forced on in two cases: the full version is
                // off, or the flag just changed from false to true. A full version that was
                // already on leaves them as they were.
                if (!unlockFullversion || (!oldUnlockFullversion && unlockFullversion))
                {
                    _Settings.Set(Key.EasyConfigurationCalendar, true.ToString());
                    _Settings.Set(Key.EasyConfigurationContact, true.ToString());
                }

                content += " / " + unlockFullversion.ToString();
                if (!unlockFullversion) { content = content + " >>>>>>>>>>   private use only / nur für privaten Gebrauch   <<<<<<<<<<"; }

                Logging.Add(null,
                                "frmWizard1::Webaccess_OnLicenseCheck()",
                                content,
                               MessageType.Info);

                // When fullversion
                if (unlockFullversion)
                {
                    // The full version raises both item limits to 10000. The calendar day window
                    // is not changed here.
                    _Settings.Set(Key.SynchronizeCalNumber, "10000");
                    _Settings.Set(Key.SynchronizeConNumber, "10000");
                }
                else
                {
                    // Otherwise the limits are reset to 250 items and a window from 30 days back
                    // to 180 days ahead.
                    _Settings.Set(Key.SynchronizeCalNumber, "250");
                    _Settings.Set(Key.SynchronizeCalEndDays, "180");
                    _Settings.Set(Key.SynchronizeCalStartDays, "-30");
                    _Settings.Set(Key.SynchronizeConNumber, "250");
                }
                // Saves the flag and the limits before any dialog is shown, so a failure in a
                // later step does not lose them.
                _Settings.Write();

                // MessageBox params
                string mbCapture = String.Empty;
                string mbMessage = String.Empty;
                string mbLinkText = String.Empty;
                string mbLinkUrl = String.Empty;
                // Each message box field comes from the reply when present and is otherwise left
                // empty.
                P para = parameters.Find(p => p.K == "MbCapture");
                if (para != null)
                {
                    mbCapture = para.V;
                }
                para = parameters.Find(p => p.K == "MbLinkText");
                if (para != null)
                {
                    mbLinkText = para.V;
                }
                para = parameters.Find(p => p.K == "MbLinkUrl");
                if (para != null)
                {
                    mbLinkUrl = para.V;
                }
                para = parameters.Find(p => p.K == "MbMessage");
                if (para != null)
                {
                    mbMessage = para.V;
                }
                // A box is shown only when the reply carries a message text; a caption or link
                // alone does nothing.
                if (!String.IsNullOrEmpty(mbMessage))
                {
                    frmMessageBox MessageBox = new frmMessageBox(
                        mbCapture,
                        mbMessage,
                        mbLinkText,
                        mbLinkUrl,
                        "OK", false, String.Empty, false, String.Empty);
                    MessageBox.ShowDialog();
                }

                // Opens the wizard only when settings data exists and no Google account is
                // configured yet.
                if (_Settings.Data != null)
                {
                    if (String.IsNullOrEmpty(_Settings.Data.GoogleAccount))
                    {
                        frmWizard1 _frmWizard1 = new frmWizard1(Application, _Settings);
                        _frmWizard1.ShowDialog();
                        if (_frmWizard1.Result == 1)
                        {
                            PrepareEMailUnlock();
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                // The failure is logged at Info level and swallowed, so the add-in keeps running
                // without the reply's changes.
                Logging.Add(null,
                                "frmWizard1::Webaccess_OnLicenseCheck()",
                                "OnLicenseCheck() failed.",
                               MessageType.Info);
            }
            // Written on both the success and the failure path.
            Logging.WriteLogFile();
        }

        /// <summary>
        /// Opens a prefilled mail modally. Its body includes the stored app ID, which on first
        /// start is created by LicenseCheckRequest.
        /// </summary>
        private void PrepareEMailUnlock()
        {
            // Request license key
            Outlook._MailItem oMailItem = (Outlook._MailItem)this.Application.CreateItem(OlItemType.olMailItem);
            oMailItem.To = "support@dravibex.example";
            oMailItem.Subject = "DraviBex Anfrage";
            oMailItem.Body = "Hallo, " + Environment.NewLine + "bitte teilen Sie mir mit, wie ich das DraviBex Add-In mit der App ID: " + _Settings.GetString(Key.License, "") + " freischalten kann.";
            oMailItem.Display(true);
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
            // Attaching the handlers here ensures they exist before OnStartup raises Startup,
            // because FinishInitialization calls this first.
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }
        
        #endregion

        protected override Microsoft.Office.Tools.Ribbon.IRibbonExtension[] CreateRibbonObjects()
        {
            // Stores the created ribbon in _ribbonBar, the instance that the startup handler
            // configures and that SetState updates.
            return new Microsoft.Office.Tools.Ribbon.IRibbonExtension[] { _ribbonBar = new Ribbon_Bar() };
        }
    }
}
