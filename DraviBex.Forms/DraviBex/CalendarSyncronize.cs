/*
 * Runs a two-way calendar synchronization between Outlook, via Office interop, and a Google
 * account, in one long method. It first gathers the items on both sides. It then walks the stored
 * pairing records kept in SyncronizeState to carry over deletions and newer edits. Finally it
 * pairs or creates every item that has no record yet, first Outlook to Google, then Google to
 * Outlook. Every early stop persists the pairing state, flushes the log and reports 100 percent
 * progress. A running errorCode number marks the last stage reached, so logged exceptions can be
 * placed. Progress goes out through OnSendState after SendState filters it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DraviBex.Common;
using DraviBex.GoogleHandler;
using DraviBex.Outlook2013;
using DraviBex.Forms;
using Microsoft.Office.Core;
using System.IO;

namespace DraviBex
{
    /// <summary>
    /// Holds the settings, the Outlook application and the localized text needed for one sync run.
    /// Construct it, subscribe to OnSendState, then call SynchronizeCalendarOutlook2Google; the
    /// constructor reads the direction flags and limits only once, so settings changed afterwards
    /// are not seen by this instance.
    /// </summary>
    public class CalendarSyncronize
    {
        /// <summary>
        /// Progress callback; in this class the type argument is always 12, and index never exceeds
        /// maxIndex because SendState clamps it first.
        /// </summary>
        public delegate void OnSendStateEventHandler(int type, int index, int maxIndex);
        /// <summary>
        /// Raised only from SendState, which drops most intermediate values; subscribers should not
        /// expect one call per item.
        /// </summary>
        public event OnSendStateEventHandler OnSendState;

        private Microsoft.Office.Interop.Outlook.Application _Application = null;
        /// <summary>
        /// Provides both typed lookups (GetBool, GetInt) and the raw ConfigData list of key/value
        /// pairs that the sync searches by Key.
        /// </summary>
        private Settings Settings = null;
        private TimeZoneInfo _TimeZoneInfo = TimeZoneInfo.Local;
        /// <summary>
        /// When false, Google changes are not copied into Outlook: no Outlook updates, deletions or
        /// creations from Google data.
        /// </summary>
        private bool blnSynchronizeGoogle2Outlook = false;
        /// <summary>
        /// When false, Outlook changes are not copied to Google: no Google updates, deletions or
        /// creations from Outlook data.
        /// </summary>
        private bool blnSynchronizeOutlook2Google = false;
        /// <summary>
        /// Read from the Feature16 setting, default false. When true, calendars and folders come
        /// from configuration, and the item-count limit below is not applied.
        /// </summary>
        private bool blnFullVersion = false;
        /// <summary>
        /// Item-count ceiling applied only when blnFullVersion is false; the default of 250 is
        /// replaced by the SynchronizeCalNumber setting in the constructor.
        /// </summary>
        private int maxNumberOfItems = 250;
        /// <summary>
        /// Resolves the localized titles, texts and links for every message box this class shows.
        /// </summary>
        private TextResources _TextResources = null;

        /// <summary>
        /// Chooses the UI language from Outlook's UI language ID: 1031 gives German, and every
        /// other ID, 1033 included, gives English. Then it stores the dependencies and reads the
        /// two direction flags (both default true), the full-version flag (default false) and the
        /// item limit (default 250).
        /// </summary>
        public CalendarSyncronize(Microsoft.Office.Interop.Outlook.Application application, Settings settings, TimeZoneInfo timezone)
        {
            string CurrentLanguage = "en";
            switch (application.LanguageSettings.get_LanguageID(MsoAppLanguageID.msoLanguageIDUI))
            {
                case 1031:
                    CurrentLanguage = "de";
                    break;
                case 1033:
                default:
                    CurrentLanguage = "en";
                    break;
            }

            _TextResources = new TextResources(CurrentLanguage);

            Settings = settings;
            _Application = application;
            _TimeZoneInfo = timezone;

			// Both directions default to enabled, so a missing setting means full two-way sync.
			blnSynchronizeGoogle2Outlook = Settings.GetBool(Key.SynchronizeGoogle2Outlook, true);
			blnSynchronizeOutlook2Google = Settings.GetBool(Key.SynchronizeOutlook2Google, true);
            blnFullVersion = Settings.GetBool(Key.Feature16, false);
			maxNumberOfItems = Settings.GetInt(Key.SynchronizeCalNumber, 250);

		}

        /// <summary>
        /// Despite its name, this syncs both directions, each gated by its own flag. Exceptions in
        /// the per-item creation loops are logged and the loop continues. Any other exception lands
        /// in the outer catch, which logs errorCode and the current item text but does not persist
        /// state or send the final progress.
        /// </summary>
        public void SynchronizeCalendarOutlook2Google()
        {
            // Item progress starts at 4 because the phases before it report steps 1 to 3 on a
            // 0-100 scale.
            int progressCounter = 4;
            int progressMax = 0;
			int errorCode = 0;
            string itemText = string.Empty;

            try
            {
                // Without an account name, nothing is read or written; the run stops before any
                // state is loaded.
                if (string.IsNullOrEmpty(Settings.Data.GoogleAccount))
                {
                    Logging.Add(null, "CalendarSynchronize::SynchronizeCalendarOutlook2Google()",
                            "Syncronization calendars stopped, please define a Google account in configuration.",
                            "Account: '" + Settings.Data.GoogleAccount + "'", MessageType.Warning);

                    return;
                }

                Logging.Add(null, "CalendarSynchronize::SynchronizeCalendarOutlook2Google()",
                        "Syncronization calendar.", "Account: " + Settings.Data.GoogleAccount + " starts.", MessageType.Debug);

                errorCode = 10;

                // SendState adds five to the index, so steps 1, 2 and 3 become 6, 7 and 8 against
                // a maximum of 100. None is a multiple of ten, so the event is not raised for
                // them.
                SendState(1, 100);

                // Base folder under the roaming application-data directory; SyncronizeState keeps
                // its pairing records there.
                var baseState = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\DraviBex\\";

				// Loads the stored Outlook/Google ID pairs with their last-seen update times.
				// Every exit path below calls WriteSerilizationState on this same object so its
				// changes are saved.
				SyncronizeState syncState = new SyncronizeState(SyncronizeState.SyncronizeStateType.OutllookToGoogele, baseState);

                errorCode = 20;

                GoogleCalendar _GoogleCalendarSync = new GoogleCalendar(Settings);

                // Every read and write against Google depends on this connection; when it fails,
                // control jumps to the authentication dialog at the end, and state is still
                // written afterwards.
                if (_GoogleCalendarSync.Connect(string.Empty))
                {
                    errorCode = 30;

                    // Collects IDs whose pairing records are to be removed. The removal runs only
                    // after the loop over records has finished.
                    List<string> errorList = new List<string>();

                    List<CalendarItem> listGoogleCalendarItems = new List<CalendarItem>();

                    // Google calendar that receives items newly created from Outlook. It stays
                    // "primary" unless full mode supplies a GoogleCalendarFromOutlook value.
                    string calendarIDFromOutlook = "primary";

                    // Full mode reads every configured Google calendar. The other mode reads a
                    // single calendar addressed by the account name.
                    if (blnFullVersion)
                    {
                        List<string> calendarList = new List<string>();

                        // Every GoogleCalendarsToOutlook entry is a calendar to read; empty values
                        // and duplicates are skipped, so the list holds each ID once.
                        List<P> calendarData = Settings.Data.ConfigData.FindAll(p => p.K == Key.GoogleCalendarsToOutlook);

                        if (calendarData != null && calendarData.Count > 0)
                            foreach (P calendar in calendarData)
                            {
                                if (!string.IsNullOrEmpty(calendar.V) && !calendarList.Contains(calendar.V)) calendarList.Add(calendar.V);
                            }

                        errorCode = 33;

                        // The target calendar for Outlook items is also read, so items created
                        // there in earlier runs can be matched to their records.
                        P calendarNameData = Settings.Data.ConfigData.Find(p => p.K == Key.GoogleCalendarFromOutlook);

                        if (calendarNameData != null && !string.IsNullOrEmpty(calendarNameData.V))
                        {
                            calendarIDFromOutlook = calendarNameData.V;

                            if (!calendarList.Contains(calendarNameData.V)) calendarList.Add(calendarNameData.V);
                        }

                        errorCode = 36;

                        // With nothing configured, the primary calendar's ID is used. If that
                        // lookup returns empty, the list stays empty and no Google items are read.
                        if (calendarList.Count == 0)
                        {
                            string calID = _GoogleCalendarSync.GetPrimaryCalendarID();

                            if (!string.IsNullOrEmpty(calID)) if (!calendarList.Contains(calID)) calendarList.Add(calID);

                            Logging.Add(null, "CalendarSynchronize::SynchronizeCalendarOutlook2Google()",
                                "Calendars to sync not set by configuration wizard. Take primary calendar to sync items.",
                                "Calendar: " + _GoogleCalendarSync.GetCalendarNameFromID(calID), MessageType.Debug);
                        }

                        errorCode = 37;


                        List<string> wrongCalendarIDs = new List<string>();

                        foreach (string calendarID in calendarList)
                        {
                            // A result of 1 from CalendarIsWriteProtected counts as a missing
                            // calendar or one without permission. One such calendar is enough to
                            // stop the whole run below.
                            if (_GoogleCalendarSync.CalendarIsWriteProtected(calendarID) == 1)
                                if (!wrongCalendarIDs.Contains(calendarID))
                                {
                                    wrongCalendarIDs.Add(calendarID);

                                    Logging.Add(null, "CalendarSynchronize::SynchronizeCalendarOutlook2Google()",
                                            "Calendar not found.",
                                            calendarID, MessageType.Warning);
                                }
                        }

                        // Stops the sync when any calendar failed the check. Names come from the
                        // cached GoogleCalendars.json file; an ID with no cache entry adds nothing
                        // to the text, so with no cache the message lists no names.
                        if (wrongCalendarIDs.Count > 0)
                        {
                            List<GoogleCalendarInfo> calendarsCache = new List<GoogleCalendarInfo>();

							string calendarCachePathFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\DraviBex\\GoogleCalendars.json";

							if (File.Exists(calendarCachePathFile)) calendarsCache = DeSerializeJson.DeserializeJson<List<GoogleCalendarInfo>>(calendarCachePathFile);

                            string resourceText1 = _TextResources.GetTextResource("frmMessageBox_Cal4Text1");

                            string wrongNames = string.Empty;

                            if (calendarsCache != null && calendarsCache.Count > 0)
                            {
                                foreach (string wrongCalendarID in wrongCalendarIDs)
                                {
                                    GoogleCalendarInfo namedWongCalendar = calendarsCache.Find(p => p.ID == wrongCalendarID);

                                    if (namedWongCalendar != null)
                                        wrongNames += namedWongCalendar.Summary + ", ";
                                }
                            }

                            Logging.Add(null, "CalendarSynchronize::SynchronizeCalendarsOutlook2Google()",
                                           "Sync stopped! Calendar removed or without permission",
                                           "Calendar: " + wrongNames, MessageType.Warning);

                            frmMessageBox _frmMessageBox = new frmMessageBox(_TextResources.GetTextResource("frmMessageBox_Cal1Error"),
                                      resourceText1 + wrongNames,
                                      _TextResources.GetTextResource("frmMessageBox_Cal4Text2"),
                                      _TextResources.GetTextResource("frmMessageBox_Cal4Link1"),
                                      _TextResources.GetTextResource("frmMessageBox_Cancel"), false, string.Empty, false, string.Empty);

                            _frmMessageBox.ShowDialog();

                            // Persists state, flushes the log and completes progress before
                            // returning. The other early exits below follow the same order.
                            syncState.WriteSerilizationState();

                            Logging.WriteLogFile();

                            SendState(100, 100);

                            return;
                        }

                        errorCode = 38;

                        // Merges items from all calendars, keeping the first item seen for each
                        // ID. For example, an event with ID x that appears in two calendars is
                        // taken from whichever calendar comes first in calendarList.
                        foreach (string calendarID in calendarList)
                        {
                            List<CalendarItem> itemsFromCalendar = _GoogleCalendarSync.GetAllCalendarItems(calendarID);

                            foreach (CalendarItem item2 in itemsFromCalendar)
                                if (listGoogleCalendarItems.Find(p => p.ID == item2.ID) == null) listGoogleCalendarItems.Add(item2);
                        }

                    }
                    else
                    {
                        errorCode = 39;

                        // The account name is passed where a calendar ID is expected, so the
                        // calendar read is the one whose ID equals the account name.
                        listGoogleCalendarItems = _GoogleCalendarSync.GetAllCalendarItems(Settings.Data.GoogleAccount);
                    }


                    // A null list means the Google read failed. The run ends quietly, with no
                    // dialog, after saving state.
                    if (listGoogleCalendarItems == null)
                    {
                        syncState.WriteSerilizationState();

                        Logging.WriteLogFile();

                        SendState(100, 100);

                        return;
                    }

                    errorCode = 40;

                    SendState(2, 100);

                    // Wraps the Outlook interop calls. GetAllCalendarItems returns a ReturnValue
                    // whose HasError is 0 on success and whose Value is then a list of
                    // CalendarItem.
                    OutlookCalendar OutlookCalendar = new OutlookCalendar(_Application, Settings);

                    List<CalendarItem> listOutlookCalendarItems = new List<CalendarItem>();


                    if (blnFullVersion)
                    {
                        errorCode = 41;

                        // Collects folder paths that could not be used. A non-empty list at the
                        // end of this block aborts the sync.
                        List<string> folderList = new List<string>();

                        List<P> outlookFolderData = Settings.Data.ConfigData.FindAll(p => p.K == Key.OutlookCalendarFoldersToGoogle);

                        foreach (P folderInfo in outlookFolderData)
                        {
                            errorCode = 43;

							if (folderInfo == null) continue;

                            string folderPath = folderInfo.V;

                            // Requires a backslash at index 2 or later, meaning a folder below the
                            // store's top level. A path like \\Store\Calendar passes, while
                            // \\Store is rejected. A path shorter than two characters makes
                            // IndexOf throw, which ends in the outer catch.
                            if (folderPath.IndexOf("\\", 2) == -1)
                            {
                                if (!folderList.Contains(folderPath)) folderList.Add(folderPath);

                                Logging.Add(null, "CalendarSynchronize::SynchronizeCalendarsOutlook2Google()",
                                    "This folder cant be used as calendar to synchronize Outlook to Google.",
                                     "Folder: " + folderPath, MessageType.Warning);

                                continue;
                            }

                            Microsoft.Office.Interop.Outlook.Folder oFolder = OutlookCalendar.GetCalendarFolder(folderPath);

                            if (oFolder != null)
                            {
                                errorCode = 44;

                                // Being read-only only produces an info log; the folder's items
                                // are still read and synced.
                                bool writeable = OutlookCalendar.OutlookFolderIsWriteAble(oFolder);

                                if (!writeable) Logging.Add(null, "CalendarSynchronize::SynchronizeCalendarsOutlook2Google()",
                                    "Write or update for this folder not possible.(1)", folderPath, MessageType.Info);

                                ReturnValue itemsFromFolderValue = OutlookCalendar.GetAllCalendarItems(oFolder, false);

                                if (itemsFromFolderValue.HasError == 0)
                                {
                                    listOutlookCalendarItems.AddRange(itemsFromFolderValue.Value as List<CalendarItem>);
                                }
                                else
                                {
                                    // wrong outlook folder
                                    if (!folderList.Contains(folderPath)) folderList.Add(folderPath);

                                    // A folder whose items cannot be read ends the scan, so later
                                    // configured folders are not read. The recorded path then
                                    // aborts the sync below.
                                    break;
                                }
                            }
                            else
                            {
                                if (!folderList.Contains(folderPath)) folderList.Add(folderPath);
                            }
                        }


                        // Outside easy mode, the Outlook folder that receives Google items is read
                        // as well. Items created there earlier then find their records, and
                        // Google-side deletions can reach them.
                        bool easyModus = Settings.GetBool(Key.EasyConfigurationCalendar, false);

                        if (!easyModus)
                        {
                            P outlookFolderData2 = Settings.Data.ConfigData.Find(p => p.K == Key.OutlookCalendarFolderFromGoogle);

                            if (outlookFolderData2 != null)
                            {
                                string folderPath = outlookFolderData2.V;

                                // Same top-level-path rule as for the source folders, applied to
                                // the folder that receives Google items.
                                if (folderPath.IndexOf("\\", 2) == -1)
                                {
                                    if (!folderList.Contains(folderPath)) folderList.Add(folderPath);

                                    Logging.Add(null, "CalendarSynchronize::SynchronizeCalendarsOutlook2Google()",
                                        "This folder cant be used as calendar to synchronize Google to Outlook.",
                                         "Folder: " + folderPath, MessageType.Warning);

                                }
                                else
                                {
                                    Microsoft.Office.Interop.Outlook.Folder oFolder = OutlookCalendar.GetCalendarFolder(folderPath);

                                    if (oFolder != null)
                                    {

                                        ReturnValue itemsFromFolderValue = OutlookCalendar.GetAllCalendarItems(oFolder, false);

                                        if (itemsFromFolderValue.HasError == 0)
                                        {
                                            listOutlookCalendarItems.AddRange(itemsFromFolderValue.Value as List<CalendarItem>);
                                        }
                                        else
                                        {
                                            // wrong outlook folder
                                            if (!folderList.Contains(folderPath)) folderList.Add(folderPath);
                                        }
                                    }
                                    else
                                    {
                                        if (!folderList.Contains(folderPath)) folderList.Add(folderPath);
                                    }
                                }
                            }
                        }


                        // Only when no source folders are configured at all does full mode fall
                        // back to Outlook's default calendar. A failed default read is reported as
                        // "default folder".
                        if (outlookFolderData == null || outlookFolderData.Count == 0) // no wanted folders found
                        {
                            errorCode = 48;

                            ReturnValue itemsDefaultValue = OutlookCalendar.GetAllCalendarItems(false);

                            if (itemsDefaultValue.HasError == 0)
                            {
                                listOutlookCalendarItems.AddRange(itemsDefaultValue.Value as List<CalendarItem>);
                            }
                            else
                            {
                                string folder2Path = "default folder";
                                // wrong outlook folder
                                if (!folderList.Contains(folder2Path)) folderList.Add(folder2Path);
                            }
                        }

                        // there are permission problems
                        if (folderList.Count > 0)
                        {
                            string wrongFolders = " Wrong calendars: ";

                            foreach (string folderPath in folderList)
                            {
                                // there are permission problems
                                Logging.Add(null, "CalendarSynchronize::SynchronizeCalendarsOutlook2Google()",
                                    "Outlook calendar configuration issue(1). See: " + _TextResources.GetTextResource("frmMessageBox_Cal1Link1") + " ",
                                     "Folder: " + folderPath, MessageType.Warning);

                                wrongFolders += folderPath + ", ";
                            }

                            frmMessageBox _frmMessageBox = new frmMessageBox(_TextResources.GetTextResource("frmMessageBox_Cal1Error"),
                                _TextResources.GetTextResource("frmMessageBox_Cal1Text1") + wrongFolders,
                                _TextResources.GetTextResource("frmMessageBox_Cal1Text2"),
                                _TextResources.GetTextResource("frmMessageBox_Cal1Link1"),
                                _TextResources.GetTextResource("frmMessageBox_Cancel"), false, string.Empty, false, string.Empty);

                            _frmMessageBox.NewSize(450, 200);

                            _frmMessageBox.ShowDialog();

                            syncState.WriteSerilizationState();

                            Logging.WriteLogFile();

                            SendState(100, 100);

                            return;
                        }
                    }
                    else
                    {
                        errorCode = 49;

                        // Outside full mode, only the default Outlook calendar is read. If it
                        // cannot be read, the run stops with the configuration dialog.
                        ReturnValue itemsdefault2Value = OutlookCalendar.GetAllCalendarItems(false);

                        if (itemsdefault2Value.HasError == 0)
                        {
                            listOutlookCalendarItems.AddRange(itemsdefault2Value.Value as List<CalendarItem>);
                        }
                        else  // there are permission problems
                        {
                            Logging.Add(null, "CalendarSynchronize::SynchronizeCalendarsOutlook2Google()",
                                   "Outlook calendar configuration issue(" + errorCode.ToString() + ").",
                                   " See: " + _TextResources.GetTextResource("frmMessageBox_Cal1Link1") + " Folder: default folder", MessageType.Warning);

                            frmMessageBox _frmMessageBox = new frmMessageBox(_TextResources.GetTextResource("frmMessageBox_Cal1Error"),
                                                    _TextResources.GetTextResource("frmMessageBox_Cal1Text1") + " default folder",
                                                    _TextResources.GetTextResource("frmMessageBox_Cal1Text2"),
                                                    _TextResources.GetTextResource("frmMessageBox_Cal1Link1"),
                                                    _TextResources.GetTextResource("frmMessageBox_Cancel"), false, string.Empty, false, string.Empty);

                            _frmMessageBox.NewSize(450, 200);

                            _frmMessageBox.ShowDialog();

							syncState.WriteSerilizationState();

                            Logging.WriteLogFile();

                            SendState(100, 100);

                            return;
                        }
                    }


                    errorCode = 50;

                    if (listGoogleCalendarItems == null)
                    {
                        Logging.Add(null, "calendarSynchronize::SynchronizeCalendarsOutlook2Google()",
                            "Retrievig calendar items failed. Error(" + errorCode.ToString() + ")", string.Empty, MessageType.Warning);

						syncState.WriteSerilizationState();

						Logging.WriteLogFile();

                        SendState(100, 100);
                        return;
                    }

                    errorCode = 51;

                    // Secondary lookup list holding the items of the folder that receives Google
                    // items. It is consulted only when matching stored records, not when creating
                    // new items.
                    List<CalendarItem> listOutlookCalendarItemsCheck = new List<CalendarItem>();

                    if (blnFullVersion)
                    {
                       errorCode = 52;

                       bool easyModus = Settings.GetBool(Key.EasyConfigurationCalendar, false);

                       if (!easyModus)
                       {
                           errorCode = 53;

                           P checkOutlookFolderData = Settings.Data.ConfigData.Find(p => p.K == Key.OutlookCalendarFolderFromGoogle);

                           if (checkOutlookFolderData != null)
                           {
                               errorCode = 54;

                               Microsoft.Office.Interop.Outlook.Folder oFolder = OutlookCalendar.GetCalendarFolder(checkOutlookFolderData.V);

                               bool error = false;

                               // A missing folder and an unreadable folder are both treated as a
                               // configuration error that ends the run.
                               if (oFolder == null)
                               {
                                   error = true;
                               }
                               else
                               {
                                   errorCode = 55;

                                   ReturnValue itemsFromFolderValue = OutlookCalendar.GetAllCalendarItems(oFolder, false);

                                   if (itemsFromFolderValue.HasError == 0)
                                   {
                                       listOutlookCalendarItemsCheck.AddRange(itemsFromFolderValue.Value as List<CalendarItem>);
                                   }
                                   else
                                   {
                                       error = true;
                                   }
                               }

                               if (error)
                               {
                                   Logging.Add(null, "CalendarSynchronize::SynchronizeCalendarsOutlook2Google()",
                                   "Outlook calendar configuration issue(" + errorCode.ToString() + ").",
                                   " See: " + _TextResources.GetTextResource("frmMessageBox_Cal1Link1") + " Folder: default folder", MessageType.Warning);

                                   frmMessageBox _frmMessageBox = new frmMessageBox(_TextResources.GetTextResource("frmMessageBox_Cal1Error"),
                                                           _TextResources.GetTextResource("frmMessageBox_Cal1Text1") + " default folder",
                                                           _TextResources.GetTextResource("frmMessageBox_Cal1Text2"),
                                                           _TextResources.GetTextResource("frmMessageBox_Cal1Link1"),
                                                           _TextResources.GetTextResource("frmMessageBox_Cancel"), false, string.Empty, false, string.Empty);

                                   _frmMessageBox.NewSize(450, 200);

                                   _frmMessageBox.ShowDialog();

                                   syncState.WriteSerilizationState();

                                   Logging.WriteLogFile();

                                   SendState(100, 100);

                                   return;
                               }
                           }
                       }
                    }

                    SendState(3, 100);


                    // Read here only to count the records for the log and the progress maximum;
                    // the loop below calls GetSyncStates again.
                    List<SyncronizeState> syncStates = syncState.GetSyncStates();

                   
                    int syncStatesCount = 0;

                    if (syncStates != null) syncStatesCount = syncStates.Count;

                    Logging.Add(null, "calendarSynchronize::SynchronizeCalendarsOutlook2Google()",
                         "Calendar items in last sync: " + syncStatesCount.ToString(), MessageType.Debug);


                    errorCode = 60;

                    // Progress maximum covers one step per stored record plus one per Google item
                    // and one per Outlook item. For example, 40 records, 100 Google items and 60
                    // Outlook items give 200.
                    progressMax = syncStatesCount + listGoogleCalendarItems.Count + listOutlookCalendarItems.Count;

                    SendState(4, progressMax);

                    errorCode = 70;

                    // Each stored record links one Outlook ID to one Google ID with their update
                    // times. Each record ends in one of four ways: dropped when both items are
                    // gone, a deletion carried to the surviving side, skipped when unchanged, or
                    // an update copied from the newer side.
                    foreach (SyncronizeState syncStateItem in syncState.GetSyncStates())
                    {
                        errorCode = 500;

                        CalendarItem outlookItemInList = listOutlookCalendarItems.Find(p => p.ID == syncStateItem.OutlookID);

                        errorCode = 505;

                        if (outlookItemInList == null) outlookItemInList = listOutlookCalendarItemsCheck.Find(p => p.ID == syncStateItem.OutlookID);

                        errorCode = 510;

                        CalendarItem googleItemInList = listGoogleCalendarItems.Find(p => p.ID == syncStateItem.GoogleID);

                        errorCode = 515;

                        //delete item from sync which searched but not found in both calendars
                        if (outlookItemInList == null && googleItemInList == null)
                        {
                            errorList.Add(syncStateItem.GoogleID);

                            errorList.Add(syncStateItem.OutlookID);

                            continue;
                        }

                        errorCode = 520;

                        //search google in list
                        if (outlookItemInList == null)
                        {
                            if (blnSynchronizeOutlook2Google)
                            {
                                errorCode = 525;

                                CalendarItem outlookItemCheck = listOutlookCalendarItems.Find(p => p.ID == syncStateItem.OutlookID);

                                errorCode = 530;

                                if (outlookItemCheck == null) outlookItemCheck = listOutlookCalendarItemsCheck.Find(p => p.ID == syncStateItem.OutlookID);

                                errorCode = 535;

                                //update google item if outlook item cant found
                                if (outlookItemCheck == null)
                                {
                                    string title = string.Empty;

                                    CalendarItem googleItem = listGoogleCalendarItems.Find(P => P.ID == syncStateItem.GoogleID);

                                    if (googleItem != null) title = "Title: " + googleItem.Title + " start(utc):" + googleItem.StartUTC.ToString() + " ";

                                    errorCode = 540;

                                    bool deleted = false;

                                    int errorCounter2 = 0;

                                    // Up to three delete attempts. The non-short-circuit & still
                                    // stops once a delete succeeds or the third attempt has run.
                                    do
                                    {
                                        errorCode = 545;

                                        deleted = _GoogleCalendarSync.DeleteCalendarItem(syncStateItem.GoogleID, googleItemInList.FolderOrCalendarID);

                                        ++errorCounter2;

                                    } while (deleted == false & errorCounter2 < 3);

                                    errorCode = 550;

                                    if (deleted)
                                    {
                                        Logging.Add(null, "calendarSynchronize::SynchronizeCalendarsOutlook2Google()",
                                                   "Google calendar item deleted.", title +
                                                   "Google ID: " + syncStateItem.GoogleID, MessageType.Debug);

                                        // Removing the item from the Google list keeps the
                                        // Google-to-Outlook creation pass from re-creating it in
                                        // Outlook, since its record is deleted after this loop.
                                        listGoogleCalendarItems.Remove(googleItemInList);

                                        errorList.Add(syncStateItem.GoogleID);
                                    }

                                    errorCode = 555;
                                }
                            }
                        }

                        // Google item absent from the lists gathered earlier. It is fetched
                        // directly from the primary calendar, and only when that also returns null
                        // is the Outlook item treated as deleted on Google. outlookItemInList is
                        // non-null here for the same reason as above.
                        if (googleItemInList == null)
                        {
                            errorCode = 560;

                            if (blnSynchronizeGoogle2Outlook)
                            {
                                //update outlook item if google item not fount in list
                                var googleSingleRecurringEventItem = _GoogleCalendarSync.GetCalendarItem(syncStateItem.GoogleID, "primary");

                                //remove single instances from recurring event
                                if (googleSingleRecurringEventItem == null)
                                {
                                    errorCode = 565;


                                    // The Outlook item is first moved to the trash folder. Only
                                    // when that returns false is DeleteCalendarItem tried.
                                    if (OutlookCalendar.MoveToTrashFolderCalendarItem(syncStateItem.OutlookID, false))
                                    {
                                        errorCode = 570;

                                        // Removing it from the Outlook list keeps the
                                        // Outlook-to-Google creation pass from pushing it back to
                                        // Google.
                                        listOutlookCalendarItems.Remove(outlookItemInList);

                                        errorList.Add(syncStateItem.OutlookID);

                                        Logging.Add(null, "calendarSynchronize::SynchronizeCalendarsOutlook2Google()",
                                               "Outlook calendar item deleted.",
                                               "Title: " + outlookItemInList.Title + " start(utc):" + outlookItemInList.StartUTC.ToString(), MessageType.Debug);
                                    }
                                    else
                                    {
                                        errorCode = 575;

                                        if (OutlookCalendar.DeleteCalendarItem(syncStateItem.OutlookID, false))
                                        {
                                            Logging.Add(null, "calendarSynchronize::SynchronizeCalendarsOutlook2Google()",
                                                  "Deleting Outlook calendar item failed.", "Title: " + outlookItemInList.Title +
                                                  " start(utc):" + outlookItemInList.StartUTC.ToString(), MessageType.Info);
                                        }
                                    }
                                }
                            }
                        }

                        errorCode = 580;

                        if (outlookItemInList != null && googleItemInList != null)
                        {
                            // allready in sync
                            if (outlookItemInList.LastUpdated == syncStateItem.OutlookUpdate &&
                                googleItemInList.LastUpdated == syncStateItem.GoogleUpdate)
                            {
                                continue;
                            }

                            //update google item if outlook item is newer
                            if (outlookItemInList.LastUpdated > syncStateItem.OutlookUpdate)
                            {
                                errorCode = 585;

                                if (blnSynchronizeOutlook2Google)
                                {
                                    errorCode = 105;

                                    DateTime? googleUpdateDateTime = null;

                                    int errorCounter2 = 0;

                                    do
                                    {
                                        errorCode = 590;

                                        // Up to three update attempts; a null result means the
                                        // update failed, and after three failures the record keeps
                                        // its old times, so the next run tries again.
                                        googleUpdateDateTime = _GoogleCalendarSync.UpdateCalenderItem(googleItemInList.ID, outlookItemInList, googleItemInList.FolderOrCalendarID);

                                        ++errorCounter2;

                                    } while (googleUpdateDateTime == null & errorCounter2 < 3);

                                    if (googleUpdateDateTime != null)
                                    {
                                        errorCode = 591;

                                        // Stores Google's returned update time rather than the old
                                        // one. Otherwise the next run would see Google as newer
                                        // and copy the same change back.
                                        syncState.Update(outlookItemInList.ID, outlookItemInList.LastUpdated, googleItemInList.ID, (DateTime)googleUpdateDateTime);

                                        Logging.Add(null, "calendarSynchronize::SynchronizeCalendarsOutlook2Google()",
                                              "Google calendar item updated.",
                                              "Title: " + googleItemInList.Title + " start(utc):" + googleItemInList.StartUTC.ToString(), MessageType.Debug);
                                    }
                                }
                            }
                            //update outlook item if google item is newer
                            else if (googleItemInList.LastUpdated > syncStateItem.GoogleUpdate)
                            {
                                errorCode = 592;

                                if (blnSynchronizeGoogle2Outlook)
                                {
                                    errorCode = 593;

                                    // Sentinel meaning "not updated". The record is changed below
                                    // only if UpdateItem returns a later time. When the configured
                                    // folder cannot be found, the sentinel stays, so nothing is
                                    // recorded.
                                    DateTime outlookUpdatedDateTime = new DateTime(1972, 6, 8);

                                    // The update goes to the configured receiving folder when one
                                    // is set, otherwise to the default calendar.
                                    P outlookFolderData = Settings.Data.ConfigData.Find(p => p.K == Key.OutlookCalendarFolderFromGoogle);

                                    if (outlookFolderData == null)
                                    {
                                        errorCode = 594;

                                        errorCode = 107;

                                        outlookUpdatedDateTime = OutlookCalendar.UpdateItem(outlookItemInList.ID, googleItemInList);
                                    }
                                    else
                                    {
                                        errorCode = 595;

                                        string folderPath = outlookFolderData.V;

                                        Microsoft.Office.Interop.Outlook.Folder oFolder = OutlookCalendar.GetCalendarFolder(folderPath);

                                        if (oFolder != null)
                                        {
                                            errorCode = 596;

                                            outlookUpdatedDateTime = OutlookCalendar.UpdateItem(oFolder,
                                                outlookItemInList.ID, googleItemInList);
                                        }
                                    }

                                    
                                    if (outlookUpdatedDateTime > new DateTime(1972, 6, 8))
                                    {
                                        Logging.Add(null, "calendarSynchronize::SynchronizeCalendarsOutlook2Google()",
                                                "Outlook calendar item updated.",
                                                "Title: " + googleItemInList.Title + " start(utc):" + googleItemInList.StartUTC.ToString(), MessageType.Debug);

                                        syncState.Update(outlookItemInList.ID, outlookUpdatedDateTime, googleItemInList.ID, googleItemInList.LastUpdated);
                                    }
                                }
                            }
                        }

                        errorCode = 597;

                        SendState(progressCounter, progressMax);

                        progressCounter++;
                    }

                    itemText = string.Empty;

                    // Removes the queued IDs from the pairing state now that the loop over it has
                    // finished.
                    foreach (string guidError in errorList)
                    {
                        syncState.Delete(guidError);
                    }

                    errorCode = 610;


                    // Outside full mode, more Outlook items than the limit stops the
                    // Outlook-to-Google creation pass entirely. For example, 251 items with a
                    // limit of 250 gives only the dialog, while the updates and deletions above
                    // still ran.
                    if (blnFullVersion == false && listOutlookCalendarItems.Count > maxNumberOfItems)
                    {
                        errorCode = 620;

                        Logging.Add(null, "calendarSynchronize::SynchronizeCalendarsOutlook2Google()",
                           "To many Outlook calendar items. Number of Outlook Calendar items is: " + listOutlookCalendarItems.Count.ToString() +
                           " Max number is:" + maxNumberOfItems.ToString() + " Please upgrade to unlimitted full version. Outlook Calendar synchronization stopped.", string.Empty, MessageType.Warning);

                        frmMessageBox _frmMessageBox = new frmMessageBox(_TextResources.GetTextResource("frmMessageBox_Cal3Error") + "(Outlook Calendar)", _TextResources.GetTextResource("frmMessageBox_Cal3Text1"),
                                _TextResources.GetTextResource("frmMessageBox_Cal3Text2"),
                                _TextResources.GetTextResource("frmMessageBox_Cal3Link1"),
                                "OK", false, string.Empty, false, string.Empty);

                        _frmMessageBox.ShowDialog();
                    }
                    else
                    {
                        // Creation pass: each Outlook item without a stored Google pairing is
                        // either linked to a matching Google item or created on Google.
                        foreach (CalendarItem outlookItemCheck in listOutlookCalendarItems)
                        {
                            errorCode = 630;

                            if (outlookItemCheck == null) continue;

                            if (!String.IsNullOrEmpty(outlookItemCheck.Title)) itemText = outlookItemCheck.Title;

                            errorCode = 634;


                            // itemText only labels log messages for the item being processed; the
                            // start time is converted from UTC to local time for readability.
                            itemText = itemText + " Start: " + outlookItemCheck.StartUTC.ToLocalTime().ToString();

                            errorCode = 635;

                            // Each item has its own try, so one failing item is logged with its
                            // errorCode and the loop continues with the next.
                            try
                            {
                                SendState(progressCounter, progressMax);

                                progressCounter++;

                                errorCode = 640;
                                //search outlook item not in sync list

                                if (syncState == null || syncState.GetGoogleID(outlookItemCheck.ID) == null)
                                {
                                    errorCode = 670;

                                    // A Google item with the same trimmed title and the same start
                                    // and end to the minute counts as the same event. This keeps a
                                    // first sync from duplicating events present on both sides.
                                    CalendarItem googleItemDouble = FindFromList(outlookItemCheck, listGoogleCalendarItems);

                                    errorCode = 675;

                                    if (googleItemDouble == null)
                                    {
                                        errorCode = 680;

                                        if (blnSynchronizeOutlook2Google)
                                        {
                                            errorCode = 685;

                                            CalendarItem googleCalendarItem = new CalendarItem();

                                            int errorCounter = 0;

                                            do
                                            {
                                                errorCode = 690;

                                                // Up to three create attempts into
                                                // calendarIDFromOutlook. If all fail, no record is
                                                // added, so the item is tried again next run.
                                                googleCalendarItem = _GoogleCalendarSync.CreateCalendarItem(outlookItemCheck, calendarIDFromOutlook);

                                                errorCounter++;

                                            } while (googleCalendarItem == null & errorCounter < 3);

                                            if (googleCalendarItem != null)
                                            {
                                                errorCode = 695;

                                                syncState.Add(outlookItemCheck.ID, outlookItemCheck.LastUpdated,
                                                    googleCalendarItem.ID, googleCalendarItem.LastUpdated, "Google calendar item create1",
                                                    "Item: " + outlookItemCheck.Title + " start(utc): " + outlookItemCheck.StartUTC.ToString());

                                                Logging.Add(null, "CalendarSynchronize::SynchronizeCalendarOutlook2Google()",
                                                       "Create Google calendar",
                                                       "Item: " + googleCalendarItem.Title + " start(utc): " + googleCalendarItem.StartUTC.ToString(), MessageType.Debug);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        errorCode = 700;

                                        // Pairs the existing Google item instead of creating one.
                                        // Its current update times become the baseline for later
                                        // change checks.
                                        syncState.Add(outlookItemCheck.ID, outlookItemCheck.LastUpdated,
                                            googleItemDouble.ID, googleItemDouble.LastUpdated, "Google calendar item create2",
                                            "Item: " + outlookItemCheck.Title + " start(utc): " + outlookItemCheck.StartUTC.ToString());

                                        Logging.Add(null, "CalendarSynchronize::SynchronizeCalendarOutlook2Google()",
                                               "Outlook calendar item found in list and wired with Google calendar.",
                                               "Item: " + outlookItemCheck.Title + " start(utc): " + outlookItemCheck.StartUTC.ToString(), MessageType.Debug);

                                        CalendarItem googleItem = listGoogleCalendarItems.Find(p => p.ID == googleItemDouble.ID);

                                        // Removing the paired item from the Google list keeps the
                                        // next pass from handling it again.
                                        if (googleItem != null) listGoogleCalendarItems.Remove(googleItem);
                                    }

                                    errorCode = 701;

                                }

                            }
                            catch (Exception exp)
                            {

                                string exceptionMessage = string.Empty;

                                if (exp != null)
                                {
                                    exceptionMessage = exp.Message;

                                    if (exp.InnerException != null) exceptionMessage = exceptionMessage + " / " + exp.InnerException.Message;
                                }

                                Logging.Add(null, "calendarSynchronize::SynchronizeCalendarsOutlook2Google()",
                                "Error1(" + errorCode.ToString() + ") in syncronization calendars. Exception: " + exceptionMessage,
                                 "Outlook item: " + itemText, MessageType.Warning);
                            }

                        }

                        errorCode = 710;
                    }

                    // Google-to-Outlook creation pass, subject to the same item limit outside full
                    // mode, counted on the Google list after the removals made above.
                    if (listGoogleCalendarItems != null && listGoogleCalendarItems.Count > 0)
                    {
                        if (blnFullVersion == false && listGoogleCalendarItems.Count > maxNumberOfItems)
                        {
                            errorCode = 720;

                            Logging.Add(null, "calendarSynchronize::SynchronizeCalendarsOutlook2Google()",
                               "To many Google calendar items. Number of items is: " + listGoogleCalendarItems.Count.ToString() +
                               " Max number is:" + maxNumberOfItems.ToString() + " Please upgrade to unlimitted full version. Google Calendar synchronization stopped.", string.Empty, MessageType.Warning);

                            frmMessageBox _frmMessageBox = new frmMessageBox(_TextResources.GetTextResource("frmMessageBox_Cal3Error") + "(Google Calendar)", _TextResources.GetTextResource("frmMessageBox_Cal3Text1"),
                                    _TextResources.GetTextResource("frmMessageBox_Cal3Text2"),
                                    _TextResources.GetTextResource("frmMessageBox_Cal3Link1"),
                                    "OK", false, string.Empty, false, string.Empty);

                            _frmMessageBox.ShowDialog();
                        }
                        else
                        {
                            errorCode = 725;

                            // Only Google items with a non-empty ID and no stored Outlook pairing
                            // are processed.
                            if (listGoogleCalendarItems != null)
                            {
                                foreach (CalendarItem googleItem in listGoogleCalendarItems)
                                {
                                    if (googleItem == null) continue;

                                    errorCode = 730;

                                    if (!String.IsNullOrEmpty(googleItem.Title)) itemText = googleItem.Title;

                                    errorCode = 735;


                                    itemText = itemText + " Start: " + googleItem.StartUTC.ToLocalTime().ToString();

                                    try
                                    {
                                        SendState(progressCounter, progressMax);

                                        progressCounter++;

                                        errorCode = 740;
                                        //search outlook item not in sync list

                                        if (!String.IsNullOrEmpty(googleItem.ID))
                                            if (syncState.GetOutlookID(googleItem.ID) == null)
                                            {
                                                errorCode = 745;

                                                // Matches by title and minute-precise start and end,
                                                // as in the Outlook pass. A match is paired, not
                                                // copied.
                                                CalendarItem outlookItemDouble = FindFromList(googleItem, listOutlookCalendarItems);

                                                if (outlookItemDouble == null)
                                                {
                                                    errorCode = 750;

                                                    if (blnSynchronizeGoogle2Outlook)
                                                    {
                                                        string folderPath = string.Empty;

                                                        CalendarItem outlookCalendarItem = null;

                                                        P outlookFolderData = Settings.Data.ConfigData.Find(p => p.K == Key.OutlookCalendarFolderFromGoogle);

                                                        errorCode = 755;

                                                        int createErrorCode = 0;

                                                        ReturnValue checkValue = null;

                                                        // With no receiving folder configured, the item is
                                                        // created in the default calendar. Its failure code
                                                        // is not kept, so it cannot trigger the abort below.
                                                        if (outlookFolderData == null)
                                                        {
                                                            errorCode = 760;

                                                            checkValue = OutlookCalendar.CreatingCalendarItem(googleItem);

                                                            if (checkValue.HasError == 0) outlookCalendarItem = (CalendarItem)checkValue.Value;

                                                        }
                                                        else
                                                        {
                                                            errorCode = 765;

                                                            Microsoft.Office.Interop.Outlook.Folder oFolder = null;

                                                            errorCode = 770;

                                                            folderPath = outlookFolderData.V;

                                                            // An empty configured path skips the folder lookup.
                                                            // The item then falls through to the
                                                            // default-calendar creation below.
                                                            if (!String.IsNullOrEmpty(folderPath))
                                                            {
                                                                errorCode = 775;

                                                                oFolder = OutlookCalendar.GetCalendarFolder(folderPath);
                                                            }
                                                            else errorCode = 780;

                                                            if (oFolder != null)
                                                            {
                                                                errorCode = 785;

                                                                checkValue = OutlookCalendar.CreatingCalendarItem(oFolder, googleItem);

                                                                if (checkValue.HasError == 0)
                                                                    outlookCalendarItem = (CalendarItem)checkValue.Value;
                                                                else createErrorCode = checkValue.HasError;
                                                            }

                                                            // fall back
                                                            if (oFolder == null)
                                                            {
                                                                errorCode = 790;

                                                                checkValue = OutlookCalendar.CreatingCalendarItem(googleItem);

                                                                if (checkValue.HasError == 0)
                                                                    outlookCalendarItem = (CalendarItem)checkValue.Value;
                                                                else createErrorCode = checkValue.HasError;
                                                            }
                                                        }

                                                        if (outlookCalendarItem != null)
                                                        {
                                                            errorCode = 800;

                                                            syncState.Add(outlookCalendarItem.ID, outlookCalendarItem.LastUpdated,
                                                                    googleItem.ID, googleItem.LastUpdated, "Outlook calendar item create1",
                                                                    "Item: '" + googleItem.Title + "' start(utc):" + googleItem.StartUTC.ToString());


                                                            Logging.Add(null, "CalendarSynchronize::SynchronizeCalendarOutlook2Google()",
                                                                   "Creating Outlook calendar item.", "Item: " + googleItem.Title + " start(utc): " +
                                                                   googleItem.StartUTC.ToString() + "Folder: " + folderPath, MessageType.Debug);
                                                        }
                                                        else
                                                        {
                                                            // An error code of 1 from the creation call means
                                                            // the folder is missing or not writable. The run
                                                            // stops with a dialog. Any other failure only skips
                                                            // this item, which is retried next run because it
                                                            // gets no record.
                                                            if (createErrorCode == 1)
                                                            {
                                                                // there are permission problems
                                                                Logging.Add(null, "CalendarSynchronize::SynchronizeCalendarOutlook2Google()",
                                                                       "Creating Outlook calendar item failed. Outlook folder does not exist or no permission. Errorcode(" + errorCode.ToString() + ") Folder: " + folderPath +
                                                                       " Synchronisation stopped!",
                                                                       "Item: " + googleItem.Title + " start(utc): " + googleItem.StartUTC.ToString() + "Folder: " + folderPath, MessageType.Warning);

                                                                frmMessageBox _frmMessageBox = new frmMessageBox(_TextResources.GetTextResource("frmMessageBox_Cal1Error"),
                                                                        _TextResources.GetTextResource("frmMessageBox_Cal1Text1") + folderPath,
                                                                        _TextResources.GetTextResource("frmMessageBox_Cal1Text2"),
                                                                        _TextResources.GetTextResource("frmMessageBox_Cal1Link1"),
                                                                        _TextResources.GetTextResource("frmMessageBox_Cancel"), false, string.Empty, false, string.Empty);

                                                                _frmMessageBox.NewSize(450, 200);

                                                                _frmMessageBox.ShowDialog();

																syncState.WriteSerilizationState();

                                                                Logging.WriteLogFile();

                                                                SendState(100, 100);

                                                                return;
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {

                                                    // Existing Outlook item found with the same title
                                                    // and times; it is linked rather than duplicated.
                                                    errorCode = 850;

                                                    syncState.Add(outlookItemDouble.ID, outlookItemDouble.LastUpdated,
                                                        googleItem.ID, googleItem.LastUpdated, "Outlook calendar item create2",
                                                        "Item: '" + outlookItemDouble.Title + "' start(utc):" + outlookItemDouble.StartUTC.ToString());

                                                    Logging.Add(null, "CalendarSynchronize::CalendarSynchronize::SynchronizeCalendarOutlook2Google()",
                                                           "Google calendar item found in list and wired with Outlook calendar.",
                                                           "Item: " + googleItem.Title + " start(utc): " + googleItem.StartUTC.ToString(), MessageType.Debug);
                                                }
                                            }
                                    }
                                    catch (Exception exp)
                                    {

                                        string exceptionMessage = string.Empty;

                                        if (exp != null)
                                        {
                                            exceptionMessage = exp.Message;

                                            if (exp.InnerException != null) exceptionMessage = exceptionMessage + " / " + exp.InnerException.Message;
                                        }
                                        Logging.Add(null, "CalendarSynchronize::SynchronizeCalendarsOutlook2Google()",
                                        "Error2(" + errorCode.ToString() + ") in syncronization calendars. Exception: " + exceptionMessage,
                                         "Google item: " + itemText, MessageType.Warning);
                                    }

                                }
                            }
                        }
                    }
                }
                else
                {
                    // Connection to Google failed. Only this dialog is shown, and no item is read
                    // or changed.
                    frmMessageBox _frmMessageBox = new frmMessageBox(_TextResources.GetTextResource("frmMessageBox_AuthErrGoogle"),
                                _TextResources.GetTextResource("frmMessageBox_AuthErrGoogleT1") + " Account: '" + Settings.Data.GoogleAccount + "'",
                                 _TextResources.GetTextResource("frmMessageBox_AuthErrGoogleT2"),
                                 _TextResources.GetTextResource("frmMessageBox_AuthErrGoogleLink"),
                                 _TextResources.GetTextResource("frmMessageBox_Cancel"), false, string.Empty, false, string.Empty);

                    _frmMessageBox.ShowDialog();
                }


                itemText = string.Empty;

                errorCode = 900;

                // Normal exit for both the completed sync and the failed connection: save state,
                // flush the log and report completion.
                syncState.WriteSerilizationState();

                Logging.WriteLogFile();

                SendState(100, 100);


            }
            catch (Exception exp)
            {

                // Reached for errors outside the per-item loops. The logged errorCode gives the
                // last stage number set before the failure. Neither state saving nor the final
                // progress report happens on this path.
                string exceptionMessage = string.Empty;

                if (exp != null)
                {
                    exceptionMessage = exp.Message;

                    if (exp.InnerException != null) exceptionMessage = exceptionMessage + " / " + exp.InnerException.Message;
                }
                Logging.Add(null, "calendarSynchronize::SynchronizeCalendarsOutlook2Google()", "Error3(" + errorCode.ToString() +
                    ") in syncronization calendars. Exception: " + exceptionMessage, "Item: " + itemText, MessageType.Warning);

            }
        }


        /// <summary>
        /// Returns the first item in the list with the same trimmed title as calendarItem and the
        /// same start and end in year, month, day, hour and minute; seconds are ignored. It returns
        /// null when the list or item is null, when the item's title is empty, or when nothing
        /// matches. For example, starts of 10:30:15 and 10:30:45 on the same day count as equal.
        /// </summary>
        private CalendarItem FindFromList(CalendarItem calendarItem, List<CalendarItem> listCalendarItem)
        {
            CalendarItem doubleItemFound = null;

            if (listCalendarItem == null || calendarItem == null || String.IsNullOrEmpty(calendarItem.Title)) return null;

            try
            {
                // Title?.Trim() lets list items with a null title be compared without throwing;
                // they never match, since calendarItem's title is non-empty.
                doubleItemFound = listCalendarItem.Find(p => p.Title?.Trim() == calendarItem.Title.Trim() &&
                                                    p.StartUTC.Year == calendarItem.StartUTC.Year &&
                                                    p.StartUTC.Month == calendarItem.StartUTC.Month &&
                                                    p.StartUTC.Day == calendarItem.StartUTC.Day &&
                                                    p.StartUTC.Hour == calendarItem.StartUTC.Hour &&
                                                    p.StartUTC.Minute == calendarItem.StartUTC.Minute &&
                                                    p.EndUTC.Year == calendarItem.EndUTC.Year &&
                                                    p.EndUTC.Month == calendarItem.EndUTC.Month &&
                                                    p.EndUTC.Day == calendarItem.EndUTC.Day &&
                                                    p.EndUTC.Hour == calendarItem.EndUTC.Hour &&
                                                    p.EndUTC.Minute == calendarItem.EndUTC.Minute);


            }
            catch (Exception exp)
            {
                string item = "-";

                if (!String.IsNullOrEmpty(calendarItem.Title)) item = calendarItem.Title;


                item = item + " StartUtc: " + calendarItem.StartUTC.ToString("yyyy-MM-dd HH:mm:ss");

                Logging.Add(exp, "CalendarSynchronize::FindFromList()", "Error in syncronization calendars. items:" + listCalendarItem.Count.ToString(), item, MessageType.Warning);

                // After an exception, matching falls back to title alone, so any item with the
                // same trimmed title is returned whatever its times.
                doubleItemFound = listCalendarItem.Find(p => p.Title?.Trim() == calendarItem.Title.Trim());
            }

            return doubleItemFound;
        }

        /// <summary>
        /// Shifts the index by five, clamps it to maxIndex, and raises the event only on a step
        /// boundary or at the maximum. With maxIndex 200 the step is 2, so even indexes are sent.
        /// With maxIndex 100 or less the step is 10. SendState(100, 100) becomes 105, is clamped to
        /// 100, and is always sent.
        /// </summary>
        private void SendState(int index, int maxIndex)
        {
            index += 5;

            if (index > maxIndex) index = maxIndex;

            int step = 10;

            // Integer division keeps about one hundred updates for large runs. For example,
            // maxIndex 1000 gives step 10, while any maxIndex from 101 to 199 gives step 1, so
            // every call is sent.
            if (maxIndex > 100) step = maxIndex / 100;

            // The equality check guarantees the final value reaches subscribers even when it is
            // not a multiple of the step. When maxIndex is 0, index is clamped to 0 and sent.
            if (index % step == 0 || index == maxIndex)
            {
                OnSendState?.Invoke(12, index, maxIndex);
            }
        }

	}
}
