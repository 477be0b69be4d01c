/*
 * Translates between Outlook appointments, reached through the Office interop object model, and
 * the program's CalendarItem records, and finds the calendar folders that hold them by full folder
 * path. Reads run through Convert2CalendarItem, whose result also feeds the settings-based
 * ToSynchronize filter. Writes run through the private UpdateItem, which the create and update
 * paths both call and which saves the appointment itself. GetCalendarFolder turns a full path back
 * into a folder by walking its store's calendar tree. Most methods catch exceptions, log them
 * through Common.Logging and signal failure as null, false, a fixed fallback date or a nonzero
 * HasError code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;
using DraviBex.Common;

namespace DraviBex.Outlook2013
{
    /// <summary>
    /// Holds only the application and the settings, so each call builds a fresh OutlookBasics
    /// helper and resolves stores and folders again instead of keeping COM objects between calls.
    /// </summary>
    public class OutlookCalendar
    {
        /// <summary>
        /// Root for every lookup: its Session or MAPI namespace reaches stores, default folders and
        /// items by entry ID. It is set only by the constructor.
        /// </summary>
        private Microsoft.Office.Interop.Outlook.Application _Application = null;
        /// <summary>
        /// Supplies the synchronization window day counts and is handed to
        /// CalendarItem.ToSynchronize; the instance created here is replaced by the one passed to
        /// the constructor.
        /// </summary>
        private Common.Settings _Settings = new Common.Settings();

        /// <summary>
        /// Neither argument is checked; a null application surfaces later as exceptions inside the
        /// methods, which most of them catch and log.
        /// </summary>
        public OutlookCalendar(Microsoft.Office.Interop.Outlook.Application application, Common.Settings settings)
        {
            _Application = application;
            _Settings = settings;
        }

        /// <summary>
        /// Collects the full paths of the session's top-level folders whose path has a backslash
        /// after its two leading characters; no check is made that such a folder holds calendar
        /// items.
        /// </summary>
        public List<string> GetSharedCalendarFolder()
        {
            List<string> result = new List<string>();
            try
            {
                Microsoft.Office.Interop.Outlook.Folders subFolders = _Application.Session.Folders;
                if (subFolders != null)
                {
                    foreach (Microsoft.Office.Interop.Outlook.MAPIFolder folder in subFolders)
                    {
                        if (folder != null)
                        {
                            string path = folder.FullFolderPath;
                            // FullFolderPath begins with two backslashes, so searching from index
                            // 2 skips them: a path like \\Store gives -1 and is left out, while
                            // \\Store\Calendar gives 7 and is added.
                            if (path.IndexOf("\\", 2) > 0)
                                result.Add(folder.FullFolderPath);
                        }
                    }
                
                }
            }
            catch (Exception ex)
            {
                // A failure anywhere, including during enumeration, stops the scan; the paths
                // gathered up to that point are still returned.
                Common.Logging.Add(ex, "OutlookCalendar::GetSharedCalendarFolder()", "Error get shared folder.", string.Empty, MessageType.Error);
            }
            return result;
        }
        /// <summary>
        /// Finds the calendar shared by the current user's Exchange manager: the manager's name is
        /// resolved to a recipient, that recipient's default calendar is opened, and its path plus
        /// the paths of its direct subfolders are returned. An empty list means no manager, no
        /// access or a non-Exchange account.
        /// </summary>
        public List<string> GetSharedCalendarFolder2()
        {
            List<string> result = new List<string>();
            try
            {
                Microsoft.Office.Interop.Outlook.AddressEntry addrEntry = _Application.Session.CurrentUser.AddressEntry;
                // Only an address entry of type "EX" has an Exchange user behind it; any other
                // account type returns an empty list without a log entry.
                if (addrEntry != null && addrEntry.Type == "EX")
                {
                    // GetExchangeUser is called on a freshly fetched AddressEntry; if it returns
                    // null the chained call throws, and the outer catch logs it.
                    Microsoft.Office.Interop.Outlook.ExchangeUser manager = _Application.Session.CurrentUser.AddressEntry.GetExchangeUser().GetExchangeUserManager();
                    if (manager != null)
                    {
                        Microsoft.Office.Interop.Outlook.Recipient recip = _Application.Session.CreateRecipient(manager.Name);
                        if (recip != null)
                        {
                            // Resolve checks the name against the address book; an unresolved or
                            // ambiguous name skips the lookup without a log entry.
                            if (recip.Resolve())
                            {
                                try
                                {
                                    // The result is cast with as, so a shared default folder of
                                    // another COM type yields null and nothing is added, instead
                                    // of an exception.
                                    Microsoft.Office.Interop.Outlook.Folder managerCalendar = _Application.Session.GetSharedDefaultFolder(recip, Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderCalendar) as Microsoft.Office.Interop.Outlook.Folder;
                                    if (managerCalendar != null)
                                    {
                                        result.Add(managerCalendar.FullFolderPath);
                                        // Only one level below the manager's calendar is listed;
                                        // deeper subfolders are not visited, unlike the recursive
                                        // walk used by GetCalendarFolder.
                                        foreach (Microsoft.Office.Interop.Outlook.Folder folder in managerCalendar.Folders)
                                        {
                                            if (folder != null)
                                                result.Add(folder.FullFolderPath);
                                        }
                                    }

                                }
                                catch
                                {
                                    // This inner catch shows a modal message box and swallows the
                                    // error, so the outer log entry is not written and the
                                    // returned list stays empty.
                                    MessageBox.Show("Could not open manager's calendar.", "GetSharedDefaultFolder Example", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Logging.Add(ex, "OutlookCalendar::GetSharedCalendarFolder2()", "Error getting shared folder", MessageType.Error);
            }
            return result;
        }
        /// <summary>
        /// Gets a calendar-only folders.
        /// </summary>
        /// <param name="storeName">Name of the Outlook store.</param>
        public List<string> GetCalendarFolders(string storeName)
        {
            // Returns null when the store name is not found, but an empty or partly filled list
            // when an exception is thrown partway through, so callers need to handle both shapes.
            List<string> result = new List<string>();
            try
            {
                OutlookBasics outlook = new OutlookBasics(_Application);
                Microsoft.Office.Interop.Outlook.Store store = outlook.GetStore(storeName);
                if (store == null)
                {
                    Common.Logging.Add(null, "OutlookCalendar::GetCalendarFolders()", "Outlook store '" + storeName + "' not found.", string.Empty, MessageType.Error);
                    return null;
                }
                if (true)
                {
                    // The store's default calendar is the starting point; OutlookBasics.GetFolders
                    // expands it into a list, and each non-null entry contributes its full path.
                    Microsoft.Office.Interop.Outlook.MAPIFolder root = store.GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderCalendar);
                    if (root != null)
                    {
                        List<Microsoft.Office.Interop.Outlook.MAPIFolder> folders = outlook.GetFolders(root);
                        foreach (Microsoft.Office.Interop.Outlook.MAPIFolder folder in folders)
                        {
                            if (folder != null)
                            {
                                result.Add(folder.FullFolderPath);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures here are logged at Info level with the store name in the detail text,
                // not as errors.
                Common.Logging.Add(ex, "OutlookCalendar::GetCalendarFolders()", "Get Outlook calendar folder", "Store:" + storeName, MessageType.Info);
            }
            return result;
        }

        /// <summary>
        /// Has no try block, so COM errors and a failed cast of the default calendar to Folder
        /// reach the caller; an empty string means there is no default store or no calendar folder.
        /// </summary>
        public string GetCalendarDefaultFolder()
        {
            string result = string.Empty;
            OutlookBasics outlook = new OutlookBasics(_Application);
            Outlook.Store store = outlook.GetDefaultStore();
            if (store != null)
            {
                Outlook.Folder folder = (Outlook.Folder)store.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderCalendar);
                if (folder != null)
                    result = folder.FullFolderPath;
            }
            return result ;
        }

        /// <summary>
        /// A missing store gives null, while a missing calendar folder or a caught exception gives
        /// an empty string; only a found folder gives its full path.
        /// </summary>
        public string GetCalendarDefaultFolderByStore(string storeName)
        {
            string result = string.Empty;
            try
            {
                OutlookBasics outlook = new OutlookBasics(_Application);
                Outlook.Store store = outlook.GetStore(storeName);
                if (store == null)
                {
                    Common.Logging.Add(null, "OutlookCalendar::GetCalendarFolders()", "Outlook store '" + storeName + "' not found.", string.Empty, MessageType.Error);
                    return null;
                }
                if (true)
                {
                    Microsoft.Office.Interop.Outlook.MAPIFolder mapi_Folder = store.GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderCalendar);
                    if (mapi_Folder != null)
                        result = mapi_Folder.FullFolderPath;
                }
            }
            catch (Exception ex)
            {
                Common.Logging.Add(ex, "OutlookCalendar::GetCalendarDefaultFolderByStore()", "Get Outlook default calendar folder", "Store:" + storeName, MessageType.Info);
            }
            return result;
        }

        /// <summary>
        /// Resolves a full folder path, as returned by the listing methods, to a live Folder. The
        /// store is derived from the path, its calendar tree is flattened, and the first folder
        /// whose path matches is returned. Null means no match, a missing root or store, or an
        /// error; every case except no match is logged.
        /// </summary>
        public Outlook.Folder GetCalendarFolder(string fullFolderName)
        {
            try
            {
                Outlook.Folder result = null;
                OutlookBasics outlook = new OutlookBasics(_Application);
                // The store comes from the path itself, so a folder can be found only if it lies
                // under its store's default calendar folder.
                Outlook.Store store = outlook.GetStoreFromFullPath(fullFolderName);
                if (store != null)
                {
                    Outlook.Folder root = (Outlook.Folder)store.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderCalendar);
                    if (root != null)
                    {
                        // Uses the private recursive overload, which includes the root, so passing
                        // the calendar's own path returns the root folder.
                        List<Outlook.Folder> folders = GetCalendarFolders(root);
                        foreach (Outlook.Folder folder in folders)
                        {
                            // The comparison is exact and case-sensitive; a path that differs only
                            // in letter case matches nothing, and null is returned.
                            if (folder != null && folder.FullFolderPath == fullFolderName)
                            {
                                result = folder;
                                break;
                            }
                        }
                    }
                    else
                    {
                        Common.Logging.Add(null, "OutlookCalendar::GetCalendarFolder()", "Root folder no permission.", "Folder name:" + fullFolderName, MessageType.Error);
                    }
                }
                else
                {
                    Common.Logging.Add(null, "OutlookCalendar::GetCalendarFolder()", "Outlook store removed or no permission.", "Folder name:" + fullFolderName, MessageType.Error);
                }
                return result;
            }
            catch (Exception ex)
            {
                Common.Logging.Add(ex, "OutlookCalendar::GetCalendarFolder()", "Error getting Outlook calendar folder.", "Folder name:" + fullFolderName, MessageType.Error);
                return null;
            }
        }
        /// <summary>
        /// Returns a array of the Outlook folder and all its subfolders.
        /// </summary>
        /// <param name="folder">Outlook folder object.</param>
        /// <returns>List of folders.</returns>
        private List<Outlook.Folder> GetCalendarFolders(Outlook.Folder folder)
        {
            // Depth-first, parent before children: a root R with children A and B, where A has a
            // child A1, yields R, A, A1, B. The root is added without a null check, so the caller
            // must pass a real folder.
            List<Outlook.Folder> folders = new List<Outlook.Folder>();
            folders.Add(folder);      
            foreach (Outlook.Folder childFolder in folder.Folders)
            {
                if (childFolder != null)
                    folders.AddRange(GetCalendarFolders(childFolder));
            }
            return folders;   
        }



        /// <summary>
        /// Get Outlook folder is write-able.
        /// </summary>
        public bool OutlookFolderIsWriteAble(Outlook.Folder folder)
        {
            try
            {
                // Writability is probed by adding a new appointment to the folder's items and
                // deleting it at once, without saving it; any exception, including one from a null
                // folder, counts as not writable.
                folder.Items.Add(Outlook.OlItemType.olAppointmentItem).Delete();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get calendar item by outlook entry id.
        /// </summary>
        public Outlook.AppointmentItem GetCalendarItem(string calendarItemID)
        {
            Outlook.AppointmentItem result = null;
            try
            {
                // The entry ID is looked up across the MAPI namespace; the store argument is
                // passed as missing, so the folder the item lives in plays no part.
                Outlook.NameSpace ns = _Application.GetNamespace("MAPI");
                // The cast throws if the ID belongs to an item that is not an appointment; that
                // case, like an unknown ID, is logged as a warning and gives null.
                if (ns != null)
                    result = (Outlook.AppointmentItem)ns.GetItemFromID(calendarItemID, System.Type.Missing);
            }
            catch (Exception ex)
            {
                Common.Logging.Add(ex, "OutlookCalendar::GetCalendarItem()", "Error getting Outlook appointment.", "ID: " + calendarItemID, MessageType.Warn);
                return null;
            }
            return result;
        }

        // Returns all calendar items in default calendar
        public ReturnValue GetAllCalendarItems(bool all = false)
        {
            // Reads only the default store's own calendar folder, not its subfolders, and returns
            // the list produced by the folder overload; a missing store or calendar yields an
            // empty list with HasError 0.
            List<CalendarItem> result = new List<Common.CalendarItem>();
            try
            {
                OutlookBasics outlook = new OutlookBasics(_Application);
                Outlook.Store store = outlook.GetDefaultStore();
                Outlook.Folder root = null;
                if (store != null)
                {
                    root = (Outlook.Folder)store.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderCalendar);
                    if (root != null)
                    {
                        // On failure the folder overload's ReturnValue is passed through
                        // unchanged, so its message with the progress code reaches the caller.
                        ReturnValue returnAllCalItems = GetAllCalendarItems(root, all);
                        if (returnAllCalItems.HasError == 0)
                        {
                            result = (List<CalendarItem>)returnAllCalItems.Value;
                        }
                        else
                        {
                            return returnAllCalItems;
                        }
                    }
                }
                else
                {
                    // Logged but not turned into an error: the empty result is still returned as
                    // success.
                    Common.Logging.Add(null, "OutlookCalendar::GetAllCalendarItems()", "Default store for calender items not found.", MessageType.Error);
                }
            }
            catch (Exception ex)
            {
                Common.Logging.Add(ex, "OutlookCalendar::GetAllCalendarItems()", "Error2", string.Empty, MessageType.Error);
                // An exception returns error code 1 only when nothing was collected; otherwise the
                // list already obtained is returned as success.
                if (result.Count == 0)
                    return new ReturnValue(1, string.Empty);
            }
            return new ReturnValue(result);
        }

        // Returns all calendar items from utput folder of method GetCalendarFolders.

        public ReturnValue GetAllCalendarItems(Outlook.Folder calendarFolder, bool all = false)
        {
            // Lists the appointments of one folder that fall inside the settings window and,
            // unless all is true, pass CalendarItem.ToSynchronize. Each returned item has
            // FolderOrCalendarID set to the folder's full path. The first item that fails aborts
            // the whole call with HasError 1.
            List<CalendarItem> result = new List<Common.CalendarItem>();
            string message = string.Empty;
            string detail = string.Empty;
            // progress marks the last step reached inside the item loop and is written into any
            // error message; a logged 30, for example, means the conversion finished and setting
            // FolderOrCalendarID failed.
            int progress = 0;
            int count = 0;
            try
            {
                if (calendarFolder != null)
                {
                    detail = "Folder: " + calendarFolder.FullFolderPath;
                }
                else
                {
                    // A null folder only records this message; the loop below then throws on
                    // calendarFolder.Items, and the outer catch appends the message to the error
                    // it returns.
                    message = "Folder: not found.";
                }
                // The window is counted in days from the current UTC time, by default 30 days back
                // and 180 days ahead: an appointment that ended 40 days ago lies outside it, while
                // one starting 100 days ahead lies inside.
                DateTime start = DateTime.Now.ToUniversalTime().AddDays(_Settings.GetInt(Common.Key.SynchronizeCalStartDays, -30));
                DateTime end = DateTime.Now.ToUniversalTime().AddDays(_Settings.GetInt(Common.Key.SynchronizeCalEndDays, 180));
                // Items are enumerated as plain objects because a calendar folder can hold other
                // item types; those are skipped by the as cast below.
                foreach (object next in calendarFolder.Items)
                {
                    try
                    {
                        Outlook.AppointmentItem item = next as Outlook.AppointmentItem;
                        if (item == null) { continue; }
                        progress = 10;
                        // A non-recurring item is dropped when it ended before the window; a
                        // recurring series is kept whatever its own end time, so a series whose
                        // first occurrence is old still passes.
                        if (item.EndUTC < start && !item.IsRecurring) { continue; }
                        // Anything starting after the window end is dropped, whether it recurs or
                        // not.
                        if (item.StartUTC > end) { continue; }
                        detail = "Item subject: " + item.Subject + " start: " + item.Start.ToString();
                        // count tallies the items inside the window before the ToSynchronize
                        // filter, so the closing log line can report both numbers.
                        count++;
                        progress = 20;
                        CalendarItem newItem = Convert2CalendarItem(item);
                        progress = 30;
                        newItem.FolderOrCalendarID = calendarFolder.FullFolderPath;
                        progress = 40;
                        // With all set, the filter is bypassed and every item in the window is
                        // returned.
                        if (all || newItem.ToSynchronize(_Settings))
                        {
                            result.Add(newItem);
                        }
                        // The COM reference for the item is released after it has been copied into
                        // a CalendarItem; the error paths below do not reach this release.
                        if (System.Runtime.InteropServices.Marshal.IsComObject(item)) System.Runtime.InteropServices.Marshal.ReleaseComObject(item);
                    }
                    catch (System.Runtime.InteropServices.COMException comE)
                    {
                        // A COM failure on one item ends the whole listing instead of skipping
                        // that item; the message carries the progress code and any folder note.
                        message = "COMException(" + progress.ToString() + ") getting Outlook calendar items. " + message;
                        Common.Logging.Add(comE, "OutlookCalendar::GetAllCalendarItems1()", message, detail, MessageType.Error);
                        return new ReturnValue(1, message);
                    }
                    catch (Exception ex)
                    {
                        message = "Error(" + progress.ToString() + ") getting Outlook calendar items. " + message;
                        Common.Logging.Add(ex, "OutlookCalendar::GetAllCalendarItems2()", message, detail, MessageType.Error);
                        return new ReturnValue(1, message);
                    }
                }
            }
            catch (Exception e)
            {
                message = "Error(" + progress.ToString() + ") getting Outlook calendar items. " + message;
                Common.Logging.Add(e, "OutlookCalendar::GetAllCalendarItems3()", message, detail, MessageType.Error);
                return new ReturnValue(1, message);
            }
            // Reached only after the whole loop succeeds, and calendarFolder is non-null here
            // because a null folder would already have thrown.
            Common.Logging.Add(null, "OutlookCalendar::GetAllCalendarItems2()", count.ToString() + " Outlook calendar items found. To synchronize:" + result.Count.ToString() + " items.", "Folder: " + calendarFolder.FullFolderPath, MessageType.Info);
            return new ReturnValue(result);
        }
        
        /// <summary>
        /// Deletes all calendar items from the specified Outlook defalt calendar folder.
        /// </summary>
        /// <param name="calendarFolder">The calendar Outlook folder to delete the items from.</param>
        /// <returns>Number of items deleted.</returns>
        public int? DeleteAllCalendarItems(Outlook.Folder calendarFolder)
        {
            string name = string.Empty;
            // result counts every Delete call over all passes, so an item recreated by a rule and
            // deleted again is counted twice, and the total can exceed the folder's starting item
            // count.
            int result = 0;
            try
            {
                do
                {
                    // The foreach casts each element to AppointmentItem, so any other item type in
                    // the folder throws, is logged, and makes the method return null.
                    foreach (Outlook.AppointmentItem item in calendarFolder.Items)
                    {
                        if (item == null) { continue; }

                        item.Delete();
                        result++;
                    }
                // implement several passes through the collection because any Microsoft Exchange rule 
                // typically intercepts the item and immediately recreates it.
                } while (calendarFolder.Items.Count > 0);
            }
            catch (Exception ex)
            {
                // Null signals failure; deletions already done before the exception are not
                // reported in any count.
                Common.Logging.Add(ex, "OutlookCalendar::GetAllCalendarItems2()", "Error2 getting Outlook items", name, MessageType.Error);
                return null;
            }
            Common.Logging.Add(null, "OutlookCalendar::GetAllCalendarItems2()", "Outlook calendar folder: " + calendarFolder.FolderPath + " items deleted: " + result.ToString(), name, MessageType.Info);
            return result;
        }
                
        /// <summary>
        /// Posting calendar item to Outlook.
        /// </summary>
        /// <returns>Updated calendar item.</returns>
        public ReturnValue CreatingCalendarItem(CalendarItem calendarItem)
        {
            try
            {
                // Targets the session's default calendar folder and hands off to the folder
                // overload. Codes: 3 when the folder is missing, 4 when an exception escapes; the
                // overload uses the same two codes and passes through 1 and 2 from UpdateItem.
                Outlook.Folder calendarFolder = (Outlook.Folder)_Application.Session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderCalendar);
                if (calendarFolder == null)
                {
                    Common.Logging.Add(null, "OutlookCalendar::CreatingCalendarItem", "Outlook default folder olFolderCalendar not found.", MessageType.Error);
                    return new ReturnValue(3, string.Empty);
                }
                return CreatingCalendarItem(calendarFolder, calendarItem);
            }
            catch
            {
                return new ReturnValue(4, string.Empty);
            }
        }

        /// <summary>
        /// Posting calendar item to Outlook.
        /// </summary>
        /// <returns>Updated calendar item.</returns>
        public ReturnValue CreatingCalendarItem(Outlook.Folder calendarFolder, CalendarItem calendarItem)
        {
            CalendarItem newItem = null;
            // calendarItem is read before the try block, so it must not be null. Only the first
            // recurrence is logged, because only the first is applied by UpdateItem.
            if (calendarItem.Recurrences.Count > 0)
            {
                Common.Recurrency rec = calendarItem.Recurrences[0];
                string logTxt = "* Outlook ID= - Title: " + calendarItem.Title + " Recur-String: " + rec.Original + 
                    " --> NoEnd" + rec.NoEndDate.ToString() + 
                    " Unitl: " + rec.Until.ToString() + 
                    " Count: " + rec.Count.ToString();

                Common.Logging.Add(null, "OutlookCalendar::CreatingCalendarItem", logTxt, "", MessageType.Info);
            }

            try
            {
                if (calendarFolder == null)
                {
                    Common.Logging.Add(null, "OutlookCalendar::CreatingCalendarItem", "Outlook folder not defined.", MessageType.Error);
                    return new ReturnValue(3, string.Empty);
                }
                else
                {
                    // Items.Add creates an unsaved appointment, and UpdateItem fills it in and
                    // saves it. If Add returns null, newItem stays null and a success ReturnValue
                    // with a null value is returned.
                    Outlook.AppointmentItem item = calendarFolder.Items.Add(Outlook.OlItemType.olAppointmentItem);
                    if (item != null)
                    {
                        ReturnValue returnUpdate = UpdateItem(item, calendarItem);
                        if (returnUpdate.HasError == 0)
                        {
                            Outlook.AppointmentItem oAppItem = returnUpdate.Value as Outlook.AppointmentItem;
                            // Converting the saved appointment picks up the values Outlook filled
                            // in on save, such as its EntryID, which GetCalendarItem later needs
                            // to find it again.
                            newItem = Convert2CalendarItem(oAppItem);
                        }
                        else
                        {
                            return returnUpdate;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.Logging.Add(ex, "OutlookCalendar::CreatingCalendarItem", "Error creating Outlook appointment.", "Item: " + calendarItem.AsString(), MessageType.Error);
                return new ReturnValue(4, string.Empty);
            }
            return new ReturnValue(newItem);
        }

        /// <summary>
        /// Updating a calendar item in Outlook.
        /// </summary>
        /// <param name="outlookId">Outlook id from calendar appoitment.</param>
        /// <param name="calendarItem">Calendar item containing update info.</param>
        /// <returns>Outlook last modification time.</returns>
        public DateTime UpdateItem(string outlookID, CalendarItem calendarItem)
        {
            // Returns the appointment's LastModificationTime after a successful update. The fixed
            // fallback date comes back when the default store or calendar is missing, the ID is
            // unknown or an exception is caught; DateTime.MinValue comes back when mapping or
            // saving failed.
            DateTime result = new DateTime(1972, 6, 8);
            try
            {
                OutlookBasics outlook = new OutlookBasics(_Application);
                Outlook.Store store = outlook.GetDefaultStore();
                if (store != null)
                {
                    Outlook.Folder calendarFolder = (Outlook.Folder)store.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderCalendar);
                    // The folder found here is passed on, but the item is still located by its
                    // entry ID alone.
                    if (calendarFolder != null)
                        result = UpdateItem(calendarFolder, outlookID, calendarItem);
                }
            }
            catch (Exception ex)
            {
                Common.Logging.Add(ex, "OutlookCalendar::UpdateCalendarItem1()", "Error", "Item:" + calendarItem.AsString(), MessageType.Error);
            }
            return result;
        }


        /// <summary>
        /// Updating a calendar item in Outlook.
        /// </summary>
        /// <param name="calendarFolder">Calendar folder in Outlook.</param>
        /// <param name="calendarItemID">Calendar entry id.</param>
        /// <param name="calendarItem">Calendar item containing update info.</param>
        /// <returns>Outlook last modification time.</returns>
        public DateTime UpdateItem(Outlook.Folder calendarFolder, string calendarItemID, CalendarItem calendarItem)
        {
            // Same result rules as the overload above; the folder argument is not used, because
            // GetCalendarItem searches the whole namespace by ID.
            DateTime result = new DateTime(1972, 6, 8);
            try
            {
                Outlook.AppointmentItem item = GetCalendarItem(calendarItemID);
                if (item != null)
                {
                    ReturnValue returnUpdate = UpdateItem(item, calendarItem);
                    // Any nonzero code from the private UpdateItem, whether a failed save or a
                    // mapping error, becomes DateTime.MinValue, which keeps it apart from the
                    // fallback date returned for an unknown ID.
                    if (returnUpdate.HasError == 0)
                    {
                        Outlook.AppointmentItem oAppItem = (Outlook.AppointmentItem)returnUpdate.Value;
                        result = oAppItem.LastModificationTime;
                    }
                    else
                        result = DateTime.MinValue;
                }
            }
            catch (Exception ex)
            {
                Common.Logging.Add(ex, "OutlookCalendar::UpdateCalendarItem2()", "Error", "Item:" + calendarItem.AsString(), MessageType.Error);
            }
            return result;
        }

        /// <summary>
        /// Updating a calendar item in Outlook with recurrence support.
        /// </summary>
        /// <param name="calendarItem">Calendar item containing update info.</param>
        /// <returns>Return value holding the updated Outlook appointment.</returns>
        private ReturnValue UpdateItem(Outlook.AppointmentItem appItem, CalendarItem calendarItem)
        {
            // Maps a CalendarItem onto an appointment and saves it. It returns 0 with the
            // appointment as Value, 1 when Save throws, or 2 when any earlier step throws.
            // progress and info record how far the mapping got, for the error log.
            int progress = 0;
            string info = "-";
            try
            {
                //General event description
                appItem.Subject = calendarItem.Title;
                // The text fields are overwritten on every call, so an update replaces the title,
                // body and location completely.
                appItem.Body = calendarItem.Description;
                appItem.Location = calendarItem.Location;

                //Single event
                if (calendarItem.Recurrences.Count == 0)
                {
                    info += "StartUTC: " + calendarItem.StartUTC.ToString();
                    info += " EndUTC: " + calendarItem.EndUTC.ToString(); 
                    
                    // All-day items are written through the local Start and End properties, not
                    // the UTC ones, using only the date part of the UTC values;
                    // Convert2CalendarItem reads all-day items back from Start and End to match.
                    if (calendarItem.AllDayEvent)
                    {
                        info += " full day event";

                        progress = 10;
                        appItem.AllDayEvent = true;
                        progress = 11;
                        // The comparison uses full timestamps, but only dates are written, so a
                        // start and end on the same day give a zero-length range at midnight of
                        // that day.
                        if (calendarItem.EndUTC >= calendarItem.StartUTC)
                        {
                            appItem.Start = new DateTime(calendarItem.StartUTC.Year, calendarItem.StartUTC.Month, calendarItem.StartUTC.Day);
                            appItem.End = new DateTime(calendarItem.EndUTC.Year, calendarItem.EndUTC.Month, calendarItem.EndUTC.Day);
                        }
                        else
                        {
                            // A reversed range is collapsed onto the end date, so Outlook never
                            // receives an end before its start.
                            appItem.Start = new DateTime(calendarItem.EndUTC.Year, calendarItem.EndUTC.Month, calendarItem.EndUTC.Day);
                            appItem.End = new DateTime(calendarItem.EndUTC.Year, calendarItem.EndUTC.Month, calendarItem.EndUTC.Day);
                            info = "(start>end)";
                        }
                    }
                    else
                    //Time based event
                    {
                        progress = 15;
                        appItem.AllDayEvent = false;
                        info += " timebased event";
                        progress = 16;
                        // Timed items are written in UTC, and Outlook derives the local times from
                        // those values.
                        if (calendarItem.EndUTC >= calendarItem.StartUTC)
                        {
                            appItem.StartUTC = calendarItem.StartUTC;
                            appItem.EndUTC = calendarItem.EndUTC;
                        }
                        else
                        {
                            // A reversed range becomes a zero-length appointment at the end time.
                            appItem.StartUTC = calendarItem.EndUTC;
                            appItem.EndUTC = calendarItem.EndUTC;
                            info = "(start>end)";
                        }
                    }
                    progress = 20;
                    // info is cleared once the single-event branch succeeds, so a later error log
                    // shows no single-event details.
                    info = string.Empty;
                }
                else
                //Recurring event
                {
                    progress = 30;
                    // Only the first recurrence rule is applied; any further entries in
                    // Recurrences are ignored.
                    Common.Recurrency rec = calendarItem.Recurrences[0];
                    // Getting the pattern makes the appointment recurring, and the fields set
                    // below change that pattern in place.
                    Outlook.RecurrencePattern recPatn = appItem.GetRecurrencePattern();

                    if (calendarItem.AllDayEvent)
                    {
                        // StartTime is set only when the start lies after the class's fixed
                        // fallback date; earlier values count as unset, and the pattern keeps its
                        // current start time.
                        if (calendarItem.StartUTC > new DateTime(1972, 6, 8))
                        {
                            recPatn.StartTime = calendarItem.StartUTC;
                        }
                        // EndTime is written only for a positive length; otherwise the pattern
                        // keeps its own end time.
                        if (calendarItem.EndUTC > calendarItem.StartUTC)
                            recPatn.EndTime = calendarItem.EndUTC;

                        //Allday event must set pattern start time  if recurring
                        recPatn.PatternStartDate = calendarItem.StartUTC;
                        // For all-day series the pattern end date is taken from EndUTC; a later
                        // Until or Count below can overwrite it.
                        recPatn.PatternEndDate = calendarItem.EndUTC;
                    }
                    else
                    {
                        // Timed series take local clock times here, because the pattern's
                        // StartTime and EndTime are held in the appointment's local time rather
                        // than in UTC.
                        if (calendarItem.StartUTC > new DateTime(1972, 6, 8))
                            recPatn.StartTime = calendarItem.StartUTC.ToLocalTime();
                        if (calendarItem.EndUTC > calendarItem.StartUTC)
                            recPatn.EndTime = calendarItem.EndUTC.ToLocalTime();
                        // PatternStartDate has to be set, despite DATE part of StartTime is different.
                        recPatn.PatternStartDate = calendarItem.StartUTC;
                    }
                    // info captures the times Outlook actually kept, after any adjustment, for the
                    // debug output and the error log.
                    info = " StartTime: " + recPatn.StartTime.ToString("yyyy-MM-dd HH:mm") + " EndTime: " + recPatn.EndTime.ToString("yyyy-MM-dd HH:mm");
                    progress = 40;
                    // The frequency string is compared in lower case, so "DAILY" and "daily" both
                    // match; an unmatched value falls to the daily default.
                    switch (rec.Frequency.ToLower())
                    {
                        case "daily":
                            progress = 41;
                            recPatn.RecurrenceType = Microsoft.Office.Interop.Outlook.OlRecurrenceType.olRecursDaily;
                            if (rec.Interval > 0)
                                recPatn.Interval = rec.Interval;
                            break;
                        case "monthly":
                            progress = 42;
                            // Instance 0 means a fixed day of the month, such as the 15th. Any
                            // other value selects the nth-weekday form, such as Instance 2 with
                            // "TU" for the second Tuesday, with the day taken from RepeatObject.
                            if (rec.Instance == 0)
                            {
                                progress = 43;
                                recPatn.RecurrenceType = Outlook.OlRecurrenceType.olRecursMonthly;
                                progress = 44;
                                // Only the first ByMonthDay entry is used; without one, Outlook
                                // keeps its own day of month.
                                if (rec.ByMonthDay != null && rec.ByMonthDay.Count > 0)
                                {
                                    recPatn.DayOfMonth = rec.ByMonthDay[0];
                                }
                            }
                            else
                            {
                                progress = 45;
                                recPatn.RecurrenceType = Outlook.OlRecurrenceType.olRecursMonthNth;
                                recPatn.Instance = rec.Instance;
                                // RepeatObject holds two-letter day codes, and SetDayOfWeekMask
                                // turns them into Outlook's day bit mask.
                                recPatn.DayOfWeekMask = SetDayOfWeekMask(rec.RepeatObject);
                            }
                            if (rec.Interval > 0)
                                recPatn.Interval = rec.Interval;
                            break;
                        case "weekly":
                            progress = 46;
                            recPatn.RecurrenceType = Microsoft.Office.Interop.Outlook.OlRecurrenceType.olRecursWeekly;
                            progress = 47;
                            // For "MO,WE,FR" the mask becomes Monday, Wednesday and Friday
                            // combined.
                            recPatn.DayOfWeekMask = SetDayOfWeekMask(rec.RepeatObject);
                            progress = 49;
                            if (rec.Interval > 0)
                                recPatn.Interval = rec.Interval;
                            break;
                        case "yearly":
                            progress = 51;
                            // Yearly series take the first ByMonthDay and the first ByMonth value;
                            // a missing list leaves Outlook's default and is noted as "-" in info.
                            // The interval is scaled to months, so every 2 years becomes 24, which
                            // Convert2CalendarItem divides by 12 again.
                            recPatn.RecurrenceType = Outlook.OlRecurrenceType.olRecursYearly;
                            progress = 52;
                            if (rec.ByMonthDay != null && rec.ByMonthDay.Count > 0)
                            {
                                recPatn.DayOfMonth = rec.ByMonthDay[0];
                                info = info + " ByMonthDay: " + rec.ByMonthDay[0].ToString();
                            }
                            else
                                info = info + " ByMonthDay: -";
                            progress = 53;
                            if (rec.ByMonth != null && rec.ByMonth.Count > 0)
                            {
                                recPatn.MonthOfYear = rec.ByMonth[0];
                                info = info + " MonthOfYear: " + rec.ByMonth[0].ToString();
                            }
                            else
                                info = info + " MonthOfYear: -";
                            // Outlook counts a yearly interval in months
                            if (rec.Interval > 0)
                                recPatn.Interval = rec.Interval * 12;
                            progress = 54;
                            // Clearing info here keeps the yearly values and the start and end
                            // times collected above out of both the debug line and any later error
                            // log.
                            info = string.Empty;
                            break;
                        default:
                            progress = 56;
                            // Unknown frequencies become a daily series, with the interval left as
                            // Outlook already has it.
                            recPatn.RecurrenceType = Microsoft.Office.Interop.Outlook.OlRecurrenceType.olRecursDaily;
                            break;
                    }
                    progress = 57;
                    if (calendarItem.AllDayEvent)
                    {
                        recPatn.Duration = 1440; // 24h= 1440 minutes == date and time midnight - midnight
                    }
                    else
                    {
                        // The timed duration is the difference in whole minutes: 09:00 to 10:30
                        // gives 90 minutes, and the cast drops any seconds.
                        TimeSpan dif = calendarItem.EndUTC - calendarItem.StartUTC;
                        recPatn.Duration = (int)dif.TotalMinutes;
                    }
                    progress = 60;
                    progress = 70;
                    info = info + " NoEndDate: " + rec.NoEndDate.ToString();
                    info = info + " Until: " + rec.Until.ToString("yyyy-MM-dd");
                    info = info + " Count: " + rec.Count.ToString();
                    System.Diagnostics.Debug.WriteLine(info);
                    string logTxt = "* Outlook ID: " + calendarItem.ID + " Title: " + calendarItem.Title + " Recur-String: " + calendarItem.Recurrences[0].Original;
                    logTxt = logTxt + " NoEndDate: " + rec.NoEndDate.ToString();
                    logTxt = logTxt + " Until: " + rec.Until.ToString();
                    logTxt = logTxt + " Count: " + rec.Count.ToString();
                    Common.Logging.Add(null, "OutlookCalendar::UpdateItem", logTxt, "", MessageType.Info);

                    // The end of the series is chosen in order: the endless flag wins, then an
                    // Until date after the fallback date, then a positive Count. With none of
                    // them, the pattern keeps the end it already had.
                    if (rec.NoEndDate)
                    {
                        recPatn.NoEndDate = true;
                    }
                    else
                    {
                        if (rec.Until > new DateTime(1972, 6, 8))
                        {
                            recPatn.NoEndDate = false;
                            // Only the date part of Until is used, at midnight, so an Until with a
                            // time of day still ends on that calendar date.
                            recPatn.PatternEndDate = new DateTime(rec.Until.Year, rec.Until.Month, rec.Until.Day, 0, 0, 0);
                        }
                        else if(rec.Count > 0)
                        {
                            recPatn.NoEndDate = false;
                            // Occurrences limits the series by count: 10, for example, stops the
                            // series after its tenth occurrence.
                            recPatn.Occurrences = rec.Count;
                        }
                    }
                    progress = 80;
                }  
                // Set reminder
                progress = 90;
                    // Reminder minutes are taken as given; zero or a negative value turns the
                    // reminder off and resets its lead time to 0.
                    if (calendarItem.Reminder > 0)
                    {
                        appItem.ReminderSet = true;
                        appItem.ReminderMinutesBeforeStart = calendarItem.Reminder;
                    }
                    else
                    {
                        appItem.ReminderSet = false;
                        appItem.ReminderMinutesBeforeStart = 0;
                    }
                try
                {
                    // Save has its own catch, so a rejected write, for example to a read-only
                    // shared calendar, is reported as code 1 and not mixed with the mapping errors
                    // caught below.
                    appItem.Save();
                }
                catch (Exception e)
                {
                    Common.Logging.Add(e, "OutlookCalendar::UpdateCalendarItem2()", "No permission to update Outlook appoitment. Folder write protected.", "Item: " + calendarItem.AsString(), MessageType.Warn);
                    return new ReturnValue(1, string.Empty);
                }
            }
            catch (Exception ex)
            {
                string innerException = "-";
                if (ex.InnerException != null && !string.IsNullOrEmpty(ex.InnerException.Message)) innerException = ex.InnerException.Message; 
                string pattern = string.Empty;
                // Progress values 41 through 56 lie inside the frequency switch, so only then is
                // the original recurrence string added to the log.
                if (progress > 40 && progress < 57)
                {
                    pattern = "Pattern: " + calendarItem.Recurrences[0].Original + " ";
                }
                System.Diagnostics.Debug.Print("Error (" + progress.ToString() + ") " + info + " iE: "  + innerException + " Item: " + calendarItem.AsString());
                Common.Logging.Add(ex, "OutlookCalendar::UpdateCalendarItem2()", "Error (" + progress.ToString() + ") creating/updating Outlook appointment Pattern: '" + pattern + "' info: '" + info + "' iE: '" + innerException +  "'", "Item: " + calendarItem.AsString(), MessageType.Error);
                // Code 2 tells callers that the mapping failed before Save was attempted.
                return new ReturnValue(2, string.Empty);
            }
            // The same appointment object that was passed in is returned, now saved, so callers
            // can read its LastModificationTime or convert it.
            return new ReturnValue(appItem);
        }

        private Outlook.OlDaysOfWeek SetDayOfWeekMask(string mask)
        {
      
            // Starts from an empty mask and adds a day for each two-letter code found anywhere in
            // the text, ignoring case; an empty string yields no days. The input is expected to
            // hold codes such as those built by Convert2CalendarItem.
            Outlook.OlDaysOfWeek result = 0;

            if (mask.ToLower().Contains("mo")) result |= Outlook.OlDaysOfWeek.olMonday;
            if (mask.ToLower().Contains("tu")) result |= Outlook.OlDaysOfWeek.olTuesday;
            if (mask.ToLower().Contains("we")) result |= Outlook.OlDaysOfWeek.olWednesday;
            if (mask.ToLower().Contains("th")) result |= Outlook.OlDaysOfWeek.olThursday;
            if (mask.ToLower().Contains("fr")) result |= Outlook.OlDaysOfWeek.olFriday;
            if (mask.ToLower().Contains("sa")) result |= Outlook.OlDaysOfWeek.olSaturday;
            if (mask.ToLower().Contains("su")) result |= Outlook.OlDaysOfWeek.olSunday;
            if (!mask.ToLower().Contains("mo")) result &= ~Outlook.OlDaysOfWeek.olMonday;
            if (!mask.ToLower().Contains("tu")) result &= ~Outlook.OlDaysOfWeek.olTuesday;
            if (!mask.ToLower().Contains("we")) result &= ~Outlook.OlDaysOfWeek.olWednesday;
            if (!mask.ToLower().Contains("th")) result &= ~Outlook.OlDaysOfWeek.olThursday;
            if (!mask.ToLower().Contains("fr")) result &= ~Outlook.OlDaysOfWeek.olFriday;
            if (!mask.ToLower().Contains("sa")) result &= ~Outlook.OlDaysOfWeek.olSaturday;
            if (!mask.ToLower().Contains("su")) result &= ~Outlook.OlDaysOfWeek.olSunday;

            return result;
        }

        /// <summary>
        /// Moves calendar item to trash folder.
        /// </summary>
        /// <param name="calendarItemID">Calendar item id.</param>
        /// <returns>Operation result.</returns>
        public bool MoveToTrashFolderCalendarItem(string calendarItemID, bool all = false)
        {
            // Moves the appointment to Deleted Items only when all is true or the item passes
            // ToSynchronize. True means it was moved; false covers an unknown ID, an item the
            // filter skips, and errors alike.
            Outlook.NameSpace outNS = null;
            try
            {
                outNS = _Application.GetNamespace("MAPI");
                if (outNS != null)
                {
                    // GetCalendarItem logs and returns null for an unknown ID, so that case
                    // returns false without a second log entry.
                    Outlook.AppointmentItem appointment = GetCalendarItem(calendarItemID);
                    if (appointment != null)
                    {
                        // The appointment is converted first so that the settings filter can judge
                        // it.
                        CalendarItem item = Convert2CalendarItem(appointment);
                        if (all || item.ToSynchronize(_Settings))
                        {
                            Outlook.MAPIFolder trash = outNS.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderDeletedItems);
                            appointment.Move(trash);
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string profile = string.Empty;
                if (outNS != null)
                    profile = "Profilename: " + outNS.CurrentProfileName;
                Common.Logging.Add(ex, "OutlookCalendar::MoveToTrashFolderCalendarItem()", "Error in moving item to trash folder.", "Item:" + calendarItemID +  " Name: " + profile, MessageType.Error);
                // The log file is written straight after the error entry is added.
                Common.Logging.WriteLogFile();
            }
            return false;
        }

        /// <summary>
        /// Deletes calendar item in Outlook.
        /// </summary>
        /// <param name="calendarItemID">Calendar item id.</param>
        /// <returns>Operation result.</returns>
        public bool DeleteCalendarItem(string calendarItemID, bool all = false)
        {
            // Unlike the move variant, this removes the appointment with Delete instead of moving
            // it to Deleted Items. It returns true whenever no exception occurs, including when
            // the ID is unknown or the filter skips the item.
            Outlook.NameSpace outNS = null;
            try
            {
                outNS = _Application.GetNamespace("MAPI");
                if (outNS != null)
                {
                    Outlook.AppointmentItem appointment = GetCalendarItem(calendarItemID);
                    if (appointment != null)
                    {
                        CalendarItem item = Convert2CalendarItem(appointment);
                        if (all || item.ToSynchronize(_Settings))
                        {
                            appointment.Delete();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string profile = string.Empty;
                if (outNS != null)
                    profile = "Profilename: " + outNS.CurrentProfileName;
                Common.Logging.Add(ex, "OutlookCalendar::DeleteCalendarItem()", "Error in deleting calendar item.", "Item:" + calendarItemID +  " Name: " + profile, MessageType.Error);
                Common.Logging.WriteLogFile();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes calendar item from Outlook.
        /// </summary>
        /// <param name="calendarFolder">Calendar folder in Outlook.</param>
        /// <param name="calendarItemID">Calendar item id.</param>
        /// <returns>Operation result.</returns>
        public bool DeleteCalendarItem(Outlook.Folder calendarFolder, string calendarItemID)
        {
            bool result = false;
            Outlook.AppointmentItem item = null;
            try
            {
                // This overload finds the item by ID across the namespace, without using the
                // folder, and moves it to Deleted Items without checking ToSynchronize; it returns
                // true only when the move happened.
                item = GetCalendarItem(calendarItemID);
                if (item != null)
                {
                    Outlook.NameSpace outNS = _Application.GetNamespace("MAPI");    
                    Outlook.MAPIFolder trash = outNS.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderDeletedItems);
                    item.Move(trash);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // The item's subject and start are added to the log only if the item was found
                // before the error.
                string info = "Item: - Start: -";
                if (item != null)
                    info = "Item: " + item.Subject + " Start: " + item.StartUTC.ToString();
                Common.Logging.Add(ex, "OutlookCalendar::DeleteCalendarItem2()", "Error in deleting calendar item.", info, MessageType.Error);
            }
            return result;
        }

        /// <summary>
        /// Converts Outlook appoitmen item to calendar item.
        /// </summary>
        /// <param name="item">Outlook item.</param>
        /// <returns>Calendar item.</returns>
        public CalendarItem Convert2CalendarItem(Outlook.AppointmentItem item, string folder = "")
        {
            // Copies an Outlook appointment into a CalendarItem, including one recurrence rule
            // when the series type is supported. If any step throws, the error is logged and the
            // empty CalendarItem from the default constructor is returned. folder is passed to the
            // new item unchanged.
            CalendarItem result = new CalendarItem();
            try
            {
                string frequency = string.Empty;
                int interval = 0;
                string by_pattern = string.Empty;
                string[] exDates = new string[0];
                List<int> by_MonthDay = new List<int>();
                string id = item.EntryID;
                string title = item.Subject;
                DateTime start = item.StartUTC;
                DateTime end = item.EndUTC;
                // All-day appointments are read through the local Start and End, matching how
                // UpdateItem writes them, so their dates are not shifted by the UTC offset.
                if (item.AllDayEvent)
                {
                    start = item.Start; 
                    end = item.End;
                }
                List<Common.Recurrency> list_Recur = new List<Common.Recurrency>();

                if (item.RecurrenceState != Outlook.OlRecurrenceState.olApptNotRecurring)
                {
                    bool recurSupported = true;
                    bool neverEnd = false;
                    int count = 0;
                    DateTime until = new DateTime(1972, 6, 8);
                    int instance = 0;
                    Outlook.RecurrencePattern recPat = item.GetRecurrencePattern();
                    interval = recPat.Interval;
                    // Each Outlook recurrence type maps to a frequency string; interval is taken
                    // from the pattern and is rescaled only for yearly series.
                    switch (recPat.RecurrenceType)
                    {
                        case Outlook.OlRecurrenceType.olRecursDaily:
                            frequency = "DAILY";
                            break;
                        case Outlook.OlRecurrenceType.olRecursWeekly:
                            frequency = "WEEKLY";
                            // Weekly day flags become comma-separated two-letter codes in
                            // Monday-to-Sunday order: Monday plus Thursday gives "MO,TH" once the
                            // trailing comma is cut off below.
                            if ((recPat.DayOfWeekMask & Microsoft.Office.Interop.Outlook.OlDaysOfWeek.olMonday) > 0) by_pattern += "MO,";
                            if ((recPat.DayOfWeekMask & Microsoft.Office.Interop.Outlook.OlDaysOfWeek.olTuesday) > 0) by_pattern += "TU,";
                            if ((recPat.DayOfWeekMask & Microsoft.Office.Interop.Outlook.OlDaysOfWeek.olWednesday) > 0) by_pattern += "WE,";
                            if ((recPat.DayOfWeekMask & Microsoft.Office.Interop.Outlook.OlDaysOfWeek.olThursday) > 0) by_pattern += "TH,";
                            if ((recPat.DayOfWeekMask & Microsoft.Office.Interop.Outlook.OlDaysOfWeek.olFriday) > 0) by_pattern += "FR,";
                            if ((recPat.DayOfWeekMask & Microsoft.Office.Interop.Outlook.OlDaysOfWeek.olSaturday) > 0) by_pattern += "SA,";
                            if ((recPat.DayOfWeekMask & Microsoft.Office.Interop.Outlook.OlDaysOfWeek.olSunday) > 0) by_pattern += "SU,";
                            by_pattern = by_pattern.Substring(0, by_pattern.Length - 1);
                            break;
                        case Outlook.OlRecurrenceType.olRecursMonthly:
                            frequency = "MONTHLY";
                            if (recPat.DayOfMonth > 0)
                                by_MonthDay.Add(recPat.DayOfMonth);
                            break;
                        case Outlook.OlRecurrenceType.olRecursYearly:
                            frequency = "YEARLY";
                            if (recPat.DayOfMonth > 0)
                                by_MonthDay.Add(recPat.DayOfMonth);
                            // Outlook holds yearly intervals in months, so 12 becomes 1 and 24
                            // becomes 2, reversing the multiplication in UpdateItem.
                            interval = recPat.Interval / 12;
                            break;
                        case Microsoft.Office.Interop.Outlook.OlRecurrenceType.olRecursMonthNth:
                            frequency = "MonthNth";
                            if ((recPat.DayOfWeekMask & Microsoft.Office.Interop.Outlook.OlDaysOfWeek.olMonday) > 0) by_pattern += "MO,";
                            if ((recPat.DayOfWeekMask & Microsoft.Office.Interop.Outlook.OlDaysOfWeek.olTuesday) > 0) by_pattern += "TU,";
                            if ((recPat.DayOfWeekMask & Microsoft.Office.Interop.Outlook.OlDaysOfWeek.olWednesday) > 0) by_pattern += "WE,";
                            if ((recPat.DayOfWeekMask & Microsoft.Office.Interop.Outlook.OlDaysOfWeek.olThursday) > 0) by_pattern += "TH,";
                            if ((recPat.DayOfWeekMask & Microsoft.Office.Interop.Outlook.OlDaysOfWeek.olFriday) > 0) by_pattern += "FR,";
                            if ((recPat.DayOfWeekMask & Microsoft.Office.Interop.Outlook.OlDaysOfWeek.olSaturday) > 0) by_pattern += "SA,";
                            if ((recPat.DayOfWeekMask & Microsoft.Office.Interop.Outlook.OlDaysOfWeek.olSunday) > 0) by_pattern += "SU,";
                            by_pattern = by_pattern.Substring(0, by_pattern.Length - 1);
                            // Instance is the week number of the nth-weekday form, such as 2
                            // together with "TU" for the second Tuesday; UpdateItem writes it back
                            // to the pattern's Instance.
                            instance = recPat.Instance;
                            break;
                        case Microsoft.Office.Interop.Outlook.OlRecurrenceType.olRecursYearNth:
                            // recurSupported turns false, so no recurrence is added, and the item
                            // is returned as a single event at the appointment's own start and
                            // end.
                            Common.Logging.Add(null, "OutlookCalendar::Convert2CalendarItem()", "Annually on the first (second, third, fourth and last) Monday (Tuesday, ...) calendar item is not supported by Google Calendar. This event is created as single event.", "Item: " + item.Subject + " startutc: " + item.StartUTC.ToString(), MessageType.Warn);
                            recurSupported = false;
                            break;
                        default:
                            Common.Logging.Add(null, "OutlookCalendar::Convert2CalendarItem", "Unbekannter RecurrenceType:" + recPat.RecurrenceType.ToString(), MessageType.Error);
                            // Unknown types are logged and then treated as daily with the
                            // pattern's interval.
                            frequency = "DAILY";
                            break;
                    }
                    // An endless series carries count 0 and the fallback date, which UpdateItem's
                    // end checks read as no limit. Otherwise both the occurrence count and the end
                    // date are copied, and UpdateItem then prefers the date.
                    if (recPat.NoEndDate)
                    {
                        neverEnd = true;
                        count = 0;
                        until = new DateTime(1972, 6, 8);
                    }
                    else
                    {
                        neverEnd = false;
                        count = recPat.Occurrences;
                        until = recPat.PatternEndDate;
                    }
                    if (recurSupported)
                    {
                        Common.Recurrency rec = new Common.Recurrency()
                        {
                            Frequency = frequency,
                            Count = count,
                            RepeatObject = by_pattern,
                            Original = recPat.ToString(),
                            Until = until,
                            Interval = interval,
                            ByMonthDay = by_MonthDay,
                            NoEndDate = neverEnd,
                            Instance = instance
                        };
                        list_Recur.Add(rec);
                    }
                }
                // A null or empty location becomes an empty string.
                string location = string.Empty;
                if (!string.IsNullOrEmpty(item.Location))
                    location = item.Location;
                // Time zone names come from the appointment's start and end zones and are passed
                // to the CalendarItem constructor together with the times.
                string tzStart = item.StartTimeZone.Name; 
                string tzEnd = item.EndTimeZone.Name; 
                if (string.IsNullOrEmpty(title))
                    Common.Logging.Add(null, "OutlookCalendar::Convert2CalendarItem", "Untitled events can cause problems.", "See start UTC time: " + start.ToString("yyyy-MM-dd HH:mm:ss"), MessageType.Warn);
                int reminder = 0;
                // Reminder minutes are copied only when a reminder is set; otherwise 0 is stored,
                // which UpdateItem turns back into no reminder.
                if (item.ReminderSet) reminder = item.ReminderMinutesBeforeStart; 
                // Body, creation time and last modification time are read straight from the
                // appointment into the new item.
                result = new CalendarItem(id, title, tzStart, start, tzEnd, end, item.AllDayEvent, item.Body, item.CreationTime, item.LastModificationTime, location, list_Recur, folder, reminder);
            }
            catch (Exception e)
            {
                Common.Logging.Add(e, "OutlookCalendar::Convert2CalendarItem()", "Error in converting calendar item.", "Item: " + item.Subject + " startutc: " + item.StartUTC.ToString(), MessageType.Error);
            }
            return result;
        }
    }

}
