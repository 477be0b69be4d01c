/*
 * Reads and writes Outlook contacts through the Outlook interop object model and maps them to and
 * from the shared ContactItem type. An OutlookContact wraps one Outlook Application. Folder
 * lookups build an OutlookBasics helper from it to find stores, while item lookups resolve entry
 * IDs through the MAPI namespace. Create and Update copy names, notes, birthday, up to three
 * e-mails, two addresses and fourteen phone fields onto an Outlook contact and save it;
 * ConvertOutlookContact2ContactItem does the reverse mapping for the read and create paths. Caught
 * errors are logged through Logging and turned into null, empty, false or a fixed fallback date
 * rather than rethrown.
 */
using System;
using System.Collections.Generic;
using DraviBex.Common;
using Microsoft.Win32;
using Microsoft.Office.Interop.Outlook;
using ContactItem = DraviBex.Common.ContactItem;
using OutlookContactItem = Microsoft.Office.Interop.Outlook.ContactItem;

namespace DraviBex.Outlook2013
{
    /// <summary>
    /// The only state is the Application, so one instance can serve repeated calls. Each method
    /// resolves stores and folders again rather than caching them, so renamed or moved folders are
    /// picked up on the next call.
    /// </summary>
    public class OutlookContact
    {
        /// <summary>
        /// The Outlook session every call goes through. The constructor sets it and nothing here
        /// reassigns it. It is never checked for null, so a null application shows up as exceptions
        /// inside the methods' try blocks.
        /// </summary>
        Application _Application = null;

        public OutlookContact(Application application)
        {
            
            _Application = application;
        }

        #region Methods: Deal with contactFolders

        /// <summary>
        /// Retrieve the contactfolders
        /// </summary>
        public List<string> GetContactFolders(string storeName)
        {
            // Collects full folder paths. An exception part way through still returns whatever was
            // added before it, so the caller may get a partial list. Null is returned only when
            // the store name matches no store.
            List<string> ContactFolders = new List<string>();
            try {
                OutlookBasics outlookBasics = new OutlookBasics(_Application);
                // The store is matched by name through OutlookBasics. A null result is the one
                // case that returns null instead of a list, so callers must handle both null and
                // empty.
                Store store = outlookBasics.GetStore(storeName);
                if (store == null)
                {
                    Logging.Add(null, "OutlookContact::GetContactFolders()", "Outlook store '" + storeName + "' not found.", string.Empty, MessageType.Warning);
                    return null;
                }

                // Only the store's default contacts folder and the folders
                // OutlookBasics.GetFolders returns for it are listed. If that folder is null, the
                // list stays empty and is returned as such.
                MAPIFolder rootContactFolder = store.GetDefaultFolder(OlDefaultFolders.olFolderContacts);
                if (rootContactFolder != null)
                {
                    List<MAPIFolder> folders = outlookBasics.GetFolders(rootContactFolder);
                    foreach (MAPIFolder folder in folders)
                    {
                        // Null entries are skipped. Each kept folder contributes its
                        // FullFolderPath, which is the same string form that
                        // GetContactFolder(string) later compares against exactly.
                        if (folder != null) ContactFolders.Add(folder.FullFolderPath);
                    }
                }

            }
            catch (System.Exception err)
            {
                Logging.Add(err, "OutlookContact::GetContactFolders()", "Get Outlook contact folder", "Store:" + storeName, MessageType.Error);     
            }
            return ContactFolders;
        }

        /// <summary>
        /// Retrieve the default contact folder
        /// </summary>
        public string GetContactDefaultFolder()
        {
            // Stays empty when there is no default store, no contacts folder, or a caught error.
            // Callers therefore have to treat an empty string as "not found", because no null is
            // ever returned.
            string folderName = string.Empty;

            try { 
                OutlookBasics outlookBasics = new OutlookBasics(_Application);
                Store store = outlookBasics.GetDefaultStore();
                if (store != null)
                { 
                    // Only the contacts folder of the default store is used. Contacts folders in
                    // other stores are never considered by this method.
                    Folder folder = (Folder)store.GetDefaultFolder(OlDefaultFolders.olFolderContacts);
                    if (folder != null) folderName = folder.FullFolderPath; 
                }
            } catch (System.Exception err)
            {
                Logging.Add(err, "OutlookContact::GetContactDefaultFolder()", "Error in getting Outlook contact default folder", string.Empty, MessageType.Warning);
            }
            return folderName;
        }

        /// <summary>
        /// locate the contactFolder
        /// </summary>
        public Folder GetContactFolder(string fullFolderName)
        {
            Folder rootContactFolder = null;

            // The result stays null unless a folder's full path equals the argument exactly. It is
            // declared outside the try so the not-found check after the catch can see it.
            Folder searchedFolder = null;
            try
            {
                OutlookBasics outlookBasics = new OutlookBasics(_Application);
                // The store is derived from the full path itself, so the path has to begin with a
                // store that OutlookBasics can resolve. An unresolved store returns early with
                // only its own warning, skipping the later not-found log.
                Store store = outlookBasics.GetStoreFromFullPath(fullFolderName);
                if (store != null)
                {
                    rootContactFolder = (Folder)store.GetDefaultFolder(OlDefaultFolders.olFolderContacts);
                    // Flattens the store's default contacts folder and every folder beneath it. A
                    // folder outside that tree is never matched, even if it sits in the same store
                    // and holds contacts.
                    List<Folder> folders = GetContactFolder(rootContactFolder);
                    foreach (Folder folder in folders)
                    {
                        if (folder != null)
                        {
                            // Comparison uses == on strings: ordinal and case-sensitive. A path
                            // differing only in letter case or a trailing separator is therefore
                            // not found. The first match ends the scan, so any later folder with
                            // the same path is never reached.
                            if (folder.FullFolderPath == fullFolderName) { searchedFolder = folder; break; }
                        }
                    }
                }
                else
                {
                    Logging.Add(null, "OutlookContact::GetContactFolder", "Outlook store not found. Please start Configuration Wizard to fix the issue.", "Folder: " + fullFolderName, MessageType.Warning);
                    return null;
                }


            }
            catch (System.Exception err)
            {
                Logging.Add(err, "OutlookContact::GetContactFolder()", "Get Outlook contact folder", "Full folder name:" + fullFolderName, MessageType.Warning);
            }
            // Runs both after a scan that found nothing and after a caught exception. An error
            // therefore produces two log entries, the exception and this not-found warning.
            if (searchedFolder == null) Logging.Add(null, "OutlookContact::GetContactFolder", "Outlook folder not found. Please start Configuration Wizard to fix the issue.", "Folder: " + fullFolderName, MessageType.Warning);

            return searchedFolder;
        }

        /// <summary>
        /// Retrieve all the contactfolders
        /// </summary>
        List<Folder> GetContactFolder(Folder folder)
        {
            // Builds a depth-first list with each parent before its children. For root R with
            // children A (which holds A1) and B, the result is [R, A, A1, B]. The argument itself
            // always comes first, so a non-null folder never yields an empty list. A null argument
            // throws on folder.Folders; the only caller reaches this inside its try block.
            List<Folder> folders = new List<Folder>();
            folders.Add(folder);
            foreach (Folder subfolder in folder.Folders)
            {
                // Null subfolders are skipped. Recursion depth equals folder nesting depth, and
                // each level allocates its own list before it is merged into the parent's list.
                if (subfolder != null) folders.AddRange(GetContactFolder(subfolder));
            }
            return folders;
        }
        #endregion

        #region Deal with contact items

        /// <summary>
        /// retrieve a contactItem by its ID
        /// </summary>
        public OutlookContactItem GetContactItem(string contactItemID)
        {
            OutlookContactItem contactItem = null;
            try
            {
                // Entry IDs are resolved through the MAPI namespace rather than through a folder,
                // so the caller needs no folder to find an item.
                NameSpace ns = _Application.GetNamespace("MAPI");
                // The cast throws when the ID names an item that is not a contact. That case, and
                // an ID Outlook cannot resolve, both end in the catch with a logged warning and a
                // null result. A null namespace also leaves the result null, without logging.
                if (ns != null) contactItem = (OutlookContactItem)(ns.GetItemFromID(contactItemID));
            }
            catch (System.Exception err)
            {
                Logging.Add(err, "OutlookContact::GetContactItem()", "Error getting Outlook contact item.", "ID: " + contactItemID, MessageType.Warning);
                return null;
            }
            return contactItem;
        }

        /// <summary>
        /// Retrieve all contactItems
        /// </summary>
        public List<ContactItem> GetAllContactItems(int maxResults = 0)
        {
            // Starts empty so the catch below can test Count. The variable is reassigned only
            // after GetAllContactItem returns.
            List<ContactItem> ContactItems = new List<DraviBex.Common.ContactItem>();
            try { 
                OutlookBasics outlookBasics = new OutlookBasics(_Application);
                // Only the default store is read. Its result is not null-checked: without a
                // default store the next line throws, and the catch handles it.
                Store store = outlookBasics.GetDefaultStore();
                Folder rootContactFolder = (Folder)store.GetDefaultFolder(OlDefaultFolders.olFolderContacts);
                // Reads the default contacts folder's own items only; subfolders are not visited.
                // A null folder leaves the empty list, which is returned as an empty result rather
                // than null.
                if (rootContactFolder != null) ContactItems = GetAllContactItem(rootContactFolder, maxResults);
            }
            catch (System.Exception err)
            {
                Logging.Add(err, "OutlookContact::GetAllContacts1()", "Error in retrievieng all contacts.", MessageType.Warning);
                // An exception can only occur before the assignment on the line above completes,
                // so ContactItems is still the initial empty list here. This path therefore always
                // returns null. A successful call that found no contacts returns an empty list
                // instead.
                if (ContactItems.Count == 0)
                {
                    return null;
                }
            }

            return ContactItems;
        }

        /// <summary>
        /// Retrieve all contactItems in a specific folder
        /// </summary>
        public List<ContactItem> GetAllContactItem(Folder contactFolder, int maxResults = 0)
        {
            // Holds the current 1-based index and, once the item is read, its Title. The outer
            // catch logs this, so a failure outside the per-item block still names the item being
            // handled.
            string mess = string.Empty;
            List<ContactItem> ContactItems = new List<DraviBex.Common.ContactItem>();
            try { 
                // A null folder returns null. Errors caught further down return the list gathered
                // so far instead.
                if (contactFolder == null)
                {
                    Logging.Add(null, "OutlookContact::GetAllContacts2()", "Outlook contact folder wrong.", MessageType.Warning);
                    return null;
                }
                // Outlook's Items collection is 1-based, hence j runs from 1 to Count inclusive.
                // Count is fetched again through contactFolder.Items on every pass of the loop
                // condition.
                for (int j = 1; j < contactFolder.Items.Count + 1; j++)
                {
                    mess = j.ToString() + " ";
                    try
                    {
                        // Each item is fetched by index from a fresh Items access. Null items are
                        // passed over without logging.
                        object item = contactFolder.Items[j];
                        if (item != null)
                        {
                            // The cast throws for items that are not contacts. The inner catch
                            // below absorbs that and moves on to the next index.
                            OutlookContactItem contactItem = (OutlookContactItem)item;

                            mess += contactItem.Title;

                            // Returns null when conversion fails. The converter logs its own
                            // warning, and here the item is just left out.
                            var result = ConvertOutlookContact2ContactItem(contactItem);

                            if (result != null) ContactItems.Add(result);

                            // A maxResults of zero or below means no limit. Only converted
                            // contacts count toward it. For example, with maxResults 2 and items
                            // [group, contact, contact], the group is skipped, and the loop stops
                            // at index 3 holding two results.
                            if (maxResults > 0)
                            {
                                if (ContactItems.Count >= maxResults)
                                {
                                    Logging.Add(null, "OutlookContact::GetAllContacts2()", "Warning: max number of Outlook contact items (" + maxResults.ToString() + ") reached.", MessageType.Information);
                                    break;
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Any exception for a single item, including the failed cast above, is
                        // logged at information level with this fixed text. The loop then
                        // continues with the next index, so one bad item never ends the scan.
                        Logging.Add(null, "OutlookContact::GetAllContactItem2()", "A contactgroup can't be synchronized to google because such a item type does not exist in Google.", MessageType.Information);
                    }
                }

            }
            catch (System.Exception err)
            {
                // Reached for failures outside the per-item block, such as reading Items.Count.
                // The list gathered before the failure is still returned, not null.
                Logging.Add(err, "OutlookContact::GetAllContactItem3()", "Error in retrievieng all contacts.", mess, MessageType.Warning);
            }

            return ContactItems;
        }

        /// <summary>
        /// Removes a contactItem
        /// </summary>
        public bool Delete(string contactItemID)
        {
            // Declared outside the try so the catch can include the name. It is still empty if the
            // failure happens before FullName is read.
            string contactItemName = string.Empty;
            try {
            OutlookContactItem contactItem = GetContactItem(contactItemID);
            // An unknown ID makes GetContactItem log its own warning and return null. Nothing is
            // deleted, and the method still returns true. False comes only from an exception
            // thrown here, such as one from Delete().
            if (contactItem != null)
                {
                    contactItemName = contactItem.FullName;
                    contactItem.Delete();
                }
            }
            catch (System.Exception err)
            {
                Logging.Add(err, "OutlookContact::DeleteContactItem()", "Error deleting contact item.", "Name: " + contactItemName, MessageType.Warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Update a ContactItem using its ID
        /// </summary>
        public DateTime Update(string outlookID, ContactItem contactItem)
        {
            // Fallback result. It is kept when the lookup yields no item or an exception is
            // caught. Callers can tell a failed update apart only by comparing against this same
            // constant.
            DateTime result = new DateTime(1972, 6, 8);
            try
            {
                // A failed lookup returns null. The overload below then returns its fallback date
                // without touching Outlook.
                OutlookContactItem outlookContactItem = GetContactItem(outlookID);
                result = Update(outlookContactItem, contactItem);
            }
            catch (System.Exception err)
            {
                Logging.Add(err, "OutlookContact::UpdateContactItem()", "Error", contactItem.FamilyName + " " + contactItem.GivenName, MessageType.Warning);
            }

            return result;
        }

        /// <summary>
        /// Update an Outlook ContactItem using a ContactItem
        /// </summary>
        public DateTime Update(OutlookContactItem updatedOutlookContactItem, ContactItem contactItem)
        {
            // Same fallback date as the ID overload, returned for a null item or any caught
            // exception. On success it is replaced by the saved item's modification time.
            DateTime result = new DateTime(1972, 6, 8);
            try
            {
                if (updatedOutlookContactItem == null) return result;

                // Names, company fields and notes are copied as they are, empty values included. A
                // value blanked in contactItem is therefore pushed to Outlook, while the converter
                // skips empty Outlook values when reading.
                updatedOutlookContactItem.LastName = contactItem.FamilyName;
                updatedOutlookContactItem.FirstName = contactItem.GivenName;

                updatedOutlookContactItem.CompanyName = contactItem.Company;
                updatedOutlookContactItem.JobTitle = contactItem.JobPosition;
                updatedOutlookContactItem.Department = contactItem.Department;
                // A missing birthday is written as the 4501-01-01 value.
                // ConvertOutlookContact2ContactItem checks for exactly that date and leaves
                // Birthday unset when reading it back.
                if (contactItem.Birthday.HasValue) updatedOutlookContactItem.Birthday = (System.DateTime)contactItem.Birthday;
                else updatedOutlookContactItem.Birthday = new System.DateTime(4501, 1, 1);   // removed: Outlook's "none"
                updatedOutlookContactItem.Body = contactItem.Notes;

                // First pass over the e-mails. A flag turns false once contactItem has at least
                // one e-mail of that kind. A flag that stays true means no e-mail of that kind
                // exists, so that kind's Outlook slot may take an overflow address of another
                // kind.
                bool workFill = true;
                bool homeFill = true;
                bool otherFill = true;
                foreach (CoIEmail iEmail in contactItem.Emails)
                {
                    switch (iEmail.RelationShip)
                    {
                        case CIRelationShip.Home1:
                        case CIRelationShip.Home2:
                            homeFill = false;
                            break;
                        case CIRelationShip.Work:
                        case CIRelationShip.Work1:
                        case CIRelationShip.Work2:
                            workFill = false;
                            break;
                        default:
                            otherFill = false;
                            break;
                    }
                }

                // Second pass: Email1 is the home slot, Email2 the work slot, Email3 the other
                // slot. An e-mail first tries its own slot, then a free slot whose kind has no
                // e-mail of its own, and is dropped when none is left. Example: [Home1 a, Home2 b,
                // Work c] sets workFill false, so a goes to Email1, b overflows to Email3, and c
                // still gets Email2.
                bool doneClearHome = false;
                bool doneClearWork = false;
                bool doneClearOther = false;
                foreach (CoIEmail iEmail in contactItem.Emails)
                {
                    switch (iEmail.RelationShip)
                    {
                        case CIRelationShip.Home1:
                        case CIRelationShip.Home2:
                            if (doneClearHome == false)
                            {
                                updatedOutlookContactItem.Email1Address = iEmail.Email;
                                // The display name is rebuilt from contactItem as family name, a
                                // space, then given name. It is not taken from the e-mail entry,
                                // so every filled slot gets the same display name.
                                updatedOutlookContactItem.Email1DisplayName = contactItem.FamilyName + " " + contactItem.GivenName;
                                doneClearHome = true;
                            }
                            else if (doneClearWork == false && workFill == true)
                            {
                                updatedOutlookContactItem.Email2Address = iEmail.Email;
                                updatedOutlookContactItem.Email2DisplayName = contactItem.FamilyName + " " + contactItem.GivenName;
                                doneClearWork = true;
                            }
                            else if (doneClearOther == false && otherFill == true)
                            {
                                updatedOutlookContactItem.Email3Address = iEmail.Email;
                                updatedOutlookContactItem.Email3DisplayName = contactItem.FamilyName + " " + contactItem.GivenName;
                                doneClearOther = true;
                            }
                            break;
                        // Work e-mails mirror the home chain. They try Email2 first, then Email1
                        // if no home e-mail exists, then Email3 if no other-kind e-mail exists.
                        case CIRelationShip.Work:
                        case CIRelationShip.Work1:
                        case CIRelationShip.Work2:
                            if (doneClearWork == false)
                            {
                                updatedOutlookContactItem.Email2Address = iEmail.Email;
                                updatedOutlookContactItem.Email2DisplayName = contactItem.FamilyName + " " + contactItem.GivenName;
                                doneClearWork = true;
                            }
                            else if (doneClearHome == false && homeFill == true)
                            {
                                updatedOutlookContactItem.Email1Address = iEmail.Email;
                                updatedOutlookContactItem.Email1DisplayName = contactItem.FamilyName + " " + contactItem.GivenName;
                                doneClearHome = true;
                            }
                            else if (doneClearOther == false && otherFill == true)
                            {
                                updatedOutlookContactItem.Email3Address = iEmail.Email;
                                updatedOutlookContactItem.Email3DisplayName = contactItem.FamilyName + " " + contactItem.GivenName;
                                doneClearOther = true;
                            }
                            break;
                        default:
                            // Every relationship other than home and work uses Email3 only. A
                            // second such e-mail is dropped even when Email1 or Email2 is still
                            // free, because this branch has no overflow chain.
                            if (doneClearOther == false)
                            {
                                updatedOutlookContactItem.Email3Address = iEmail.Email;
                                updatedOutlookContactItem.Email3DisplayName = contactItem.FamilyName + " " + contactItem.GivenName;
                                doneClearOther = true;
                            }
                            break;
                    }

                }

                // Slots that received no e-mail are blanked, so an e-mail removed from contactItem
                // also disappears from Outlook. The create path has no such clearing step.
                if (doneClearHome == false)
                {
                    updatedOutlookContactItem.Email1Address = string.Empty;
                    updatedOutlookContactItem.Email1DisplayName = string.Empty;
                }
                if (doneClearWork == false)
                {
                    updatedOutlookContactItem.Email2Address = string.Empty;
                    updatedOutlookContactItem.Email2DisplayName = string.Empty;
                }
                if (doneClearOther == false)
                {
                    updatedOutlookContactItem.Email3Address = string.Empty;
                    updatedOutlookContactItem.Email3DisplayName = string.Empty;
                }

                // each address goes to the slot of its kind; a slot without one of its kind takes the second of the other kind
                List<CIAdress> homeAdresses = contactItem.Adresses.FindAll(a => a.RelationShip != CIRelationShip.Work && a.RelationShip != CIRelationShip.Work1 && a.RelationShip != CIRelationShip.Work2);
                // The home list takes every address not marked Work, Work1 or Work2, including
                // other kinds; the work list takes the rest. Example: [Home1 A, Home2 B] gives
                // home [A, B] and an empty work list, so B is added to work, and Outlook gets home
                // A and business B. With [Work A] alone, home stays empty, because the borrow
                // needs at least two entries.
                List<CIAdress> workAdresses = contactItem.Adresses.FindAll(a => !homeAdresses.Contains(a));
                if (workAdresses.Count == 0 && homeAdresses.Count > 1) workAdresses.Add(homeAdresses[1]);
                if (homeAdresses.Count == 0 && workAdresses.Count > 1) homeAdresses.Add(workAdresses[1]);
                // Only the first address of each list is written; any later ones are dropped. An
                // empty list clears all four fields, so a removed address does not remain in
                // Outlook.
                if (homeAdresses.Count > 0)
                {
                    updatedOutlookContactItem.HomeAddressCity = homeAdresses[0].City;
                    updatedOutlookContactItem.HomeAddressCountry = homeAdresses[0].Country;
                    updatedOutlookContactItem.HomeAddressPostalCode = homeAdresses[0].Postcode;
                    updatedOutlookContactItem.HomeAddressStreet = homeAdresses[0].Street;

                }
                else
                {
                    updatedOutlookContactItem.HomeAddressCity = string.Empty;
                    updatedOutlookContactItem.HomeAddressCountry = string.Empty;
                    updatedOutlookContactItem.HomeAddressPostalCode = string.Empty;
                    updatedOutlookContactItem.HomeAddressStreet = string.Empty;
                }
                if (workAdresses.Count > 0)
                {
                    updatedOutlookContactItem.BusinessAddressCity = workAdresses[0].City;
                    updatedOutlookContactItem.BusinessAddressCountry = workAdresses[0].Country;
                    updatedOutlookContactItem.BusinessAddressPostalCode = workAdresses[0].Postcode;
                    updatedOutlookContactItem.BusinessAddressStreet = workAdresses[0].Street;
                }
                else
                {
                    updatedOutlookContactItem.BusinessAddressCity = string.Empty;
                    updatedOutlookContactItem.BusinessAddressCountry = string.Empty;
                    updatedOutlookContactItem.BusinessAddressPostalCode = string.Empty;
                    updatedOutlookContactItem.BusinessAddressStreet = string.Empty;
                }

                // Same pre-scan as for e-mails, with two differences. Work2 marks the company main
                // field instead of the business ones. Kinds other than home and work (mobile, car
                // and so on) fall to the default branch here and mark the other field.
                bool workNumberFill = true;
                bool homeNumberFill = true;
                bool companyMainNumberFill = true;
                bool otherNumberFill = true;
                foreach (CoIPhoneNumber iPhone in contactItem.Phones)
                {
                    switch (iPhone.RelationShip)
                    {
                        case CIRelationShip.Home1:
                        case CIRelationShip.Home2:
                            homeNumberFill = false;
                            break;
                        case CIRelationShip.Work:
                        case CIRelationShip.Work1:
                            workNumberFill = false;
                            break;
                        case CIRelationShip.Work2:
                            companyMainNumberFill = false;
                            break;
                        default:
                            otherNumberFill = false;
                            break;
                    }
                }
                // One flag per Outlook phone field. A field is written at most once, by the first
                // phone that reaches it, and any field left unwritten is cleared after the loop.
                bool doneAssistantNumber = false;
                bool doneBusinessTelephone = false;
                bool doneBusiness2Telephone = false;
                bool doneCallBackNumber = false;
                bool doneCarTelephone = false;
                bool doneCompanyMainNumber = false;
                bool doneHomeTelephone = false;
                bool doneHome2Telephone = false;
                bool doneMobileTelephone = false;
                bool doneOtherTelephone = false;
                bool donePrimaryTelephone = false;
                bool doneRadioTelephone = false;
                bool doneTelexNumber = false;
                bool doneTTYTDDTelephone = false;
                foreach (CoIPhoneNumber iPhone in contactItem.Phones)
                {
                    switch (iPhone.RelationShip)
                    {
                        // Home phones fill Home, then Home2. A third or later one overflows into
                        // Business, Business2, CompanyMain and Other, in that order, each only
                        // when contactItem has no phone of that field's kind. Example: three Home1
                        // phones and no work phones land in Home, Home2 and Business.
                        case CIRelationShip.Home1:
                        case CIRelationShip.Home2:
                            if (doneHomeTelephone == false)
                            {
                                updatedOutlookContactItem.HomeTelephoneNumber = iPhone.PhoneNumber;
                                doneHomeTelephone = true;
                            }
                            else if (doneHome2Telephone == false)
                            {
                                updatedOutlookContactItem.Home2TelephoneNumber = iPhone.PhoneNumber;
                                doneHome2Telephone = true;
                            }
                            else if (doneBusinessTelephone == false && workNumberFill == true)
                            {
                                updatedOutlookContactItem.BusinessTelephoneNumber = iPhone.PhoneNumber;
                                doneBusinessTelephone = true;
                            }
                            else if (doneBusiness2Telephone == false && workNumberFill == true)
                            {
                                updatedOutlookContactItem.Business2TelephoneNumber = iPhone.PhoneNumber;
                                doneBusiness2Telephone = true;
                            }
                            else if (doneCompanyMainNumber == false && companyMainNumberFill == true)
                            {
                                updatedOutlookContactItem.CompanyMainTelephoneNumber = iPhone.PhoneNumber;
                                doneCompanyMainNumber = true;
                            }
                            else if (doneOtherTelephone == false && otherNumberFill == true)
                            {
                                updatedOutlookContactItem.OtherTelephoneNumber = iPhone.PhoneNumber;
                                doneOtherTelephone = true;
                            }
                            break;
                        // Work, Work1 and Work2 share one chain: Business, Business2, CompanyMain,
                        // then the home fields and Other when they are free. Work2 is not routed
                        // straight to CompanyMain. With [Work a, Work2 b], a fills Business and b
                        // fills Business2.
                        case CIRelationShip.Work:
                        case CIRelationShip.Work1:
                        case CIRelationShip.Work2:
                            if (doneBusinessTelephone == false)
                            {
                                updatedOutlookContactItem.BusinessTelephoneNumber = iPhone.PhoneNumber;
                                doneBusinessTelephone = true;
                            }
                            else if (doneBusiness2Telephone == false)
                            {
                                updatedOutlookContactItem.Business2TelephoneNumber = iPhone.PhoneNumber;
                                doneBusiness2Telephone = true;
                            }
                            else if (doneCompanyMainNumber == false)
                            {
                                updatedOutlookContactItem.CompanyMainTelephoneNumber = iPhone.PhoneNumber;
                                doneCompanyMainNumber = true;
                            }
                            else if (doneHomeTelephone == false && homeNumberFill == true)
                            {
                                updatedOutlookContactItem.HomeTelephoneNumber = iPhone.PhoneNumber;
                                doneHomeTelephone = true;
                            }
                            else if (doneHome2Telephone == false && homeNumberFill == true)
                            {
                                updatedOutlookContactItem.Home2TelephoneNumber = iPhone.PhoneNumber;
                                doneHome2Telephone = true;
                            }
                            else if (doneOtherTelephone == false && otherNumberFill == true)
                            {
                                updatedOutlookContactItem.OtherTelephoneNumber = iPhone.PhoneNumber;
                                doneOtherTelephone = true;
                            }
                            break;
                        // This and the following single-field kinds keep only the first phone of
                        // their kind; later ones of the same kind are dropped, with no overflow.
                        case CIRelationShip.CallBack:
                            if (doneCallBackNumber == false)
                            {
                                updatedOutlookContactItem.CallbackTelephoneNumber = iPhone.PhoneNumber;
                                doneCallBackNumber = true;
                            }
                            break;
                        case CIRelationShip.Car:
                            if (doneCarTelephone == false)
                            {
                                updatedOutlookContactItem.CarTelephoneNumber = iPhone.PhoneNumber;
                                doneCarTelephone = true;
                            }
                            break;
                        case CIRelationShip.Mobile:
                            if (doneMobileTelephone == false)
                            {
                                updatedOutlookContactItem.MobileTelephoneNumber = iPhone.PhoneNumber;
                                doneMobileTelephone = true;
                            }
                            break;
                        // Pager phones are written to PrimaryTelephoneNumber, and the converter
                        // maps that field back to Pager, so this pairing survives a write and
                        // read.
                        case CIRelationShip.Pager:
                            if (donePrimaryTelephone == false)
                            {
                                updatedOutlookContactItem.PrimaryTelephoneNumber = iPhone.PhoneNumber;
                                donePrimaryTelephone = true;
                            }
                            break;
                        case CIRelationShip.Radio:
                            if (doneRadioTelephone == false)
                            {
                                updatedOutlookContactItem.RadioTelephoneNumber = iPhone.PhoneNumber;
                                doneRadioTelephone = true;
                            }
                            break;
                        case CIRelationShip.Telex:
                            if (doneTelexNumber == false)
                            {
                                updatedOutlookContactItem.TelexNumber = iPhone.PhoneNumber;
                                doneTelexNumber = true;
                            }
                            break;
                        case CIRelationShip.TTYTTD:
                            if (doneTTYTDDTelephone == false)
                            {
                                updatedOutlookContactItem.TTYTDDTelephoneNumber = iPhone.PhoneNumber;
                                doneTTYTDDTelephone = true;
                            }
                            break;
                        case CIRelationShip.Assistant:
                            if (doneAssistantNumber == false)
                            {
                                updatedOutlookContactItem.AssistantTelephoneNumber = iPhone.PhoneNumber;
                                doneAssistantNumber = true;
                            }
                            break;
                        // Any remaining kind, including Other, takes OtherTelephoneNumber only if
                        // it is still free. There is no overflow chain for these.
                        default:
                            if (doneOtherTelephone == false)
                            {
                                updatedOutlookContactItem.OtherTelephoneNumber = iPhone.PhoneNumber;
                                doneOtherTelephone = true;
                            }
                            break;
                    }
                }

                // Blanks every phone field that no phone reached, so numbers removed from
                // contactItem are removed from Outlook as well.
                if (doneAssistantNumber == false) updatedOutlookContactItem.AssistantTelephoneNumber = string.Empty;
                if (doneBusinessTelephone == false) updatedOutlookContactItem.BusinessTelephoneNumber = string.Empty;
                if (doneBusiness2Telephone == false) updatedOutlookContactItem.Business2TelephoneNumber = string.Empty;
                if (doneCallBackNumber == false) updatedOutlookContactItem.CallbackTelephoneNumber = string.Empty;
                if (doneCarTelephone == false) updatedOutlookContactItem.CarTelephoneNumber = string.Empty;
                if (doneCompanyMainNumber == false) updatedOutlookContactItem.CompanyMainTelephoneNumber = string.Empty;
                if (doneHomeTelephone == false) updatedOutlookContactItem.HomeTelephoneNumber = string.Empty;
                if (doneHome2Telephone == false) updatedOutlookContactItem.Home2TelephoneNumber = string.Empty;
                if (doneMobileTelephone == false) updatedOutlookContactItem.MobileTelephoneNumber = string.Empty;
                if (doneOtherTelephone == false) updatedOutlookContactItem.OtherTelephoneNumber = string.Empty;
                if (donePrimaryTelephone == false) updatedOutlookContactItem.PrimaryTelephoneNumber = string.Empty;
                if (doneRadioTelephone == false) updatedOutlookContactItem.RadioTelephoneNumber = string.Empty;
                if (doneTelexNumber == false) updatedOutlookContactItem.TelexNumber = string.Empty;
                if (doneTTYTDDTelephone == false) updatedOutlookContactItem.TTYTDDTelephoneNumber = string.Empty;

                // Save has to follow all property writes. The modification time read next then
                // reflects this save.
                updatedOutlookContactItem.Save();

                var updatedDateTime = updatedOutlookContactItem.LastModificationTime;
                // Truncated to whole seconds, the same way the converter builds LastUpdated, so
                // both report one value for a given save. For example, a time of 10:15:42.730
                // becomes 10:15:42.
                result = new DateTime(updatedDateTime.Year, updatedDateTime.Month, updatedDateTime.Day, updatedDateTime.Hour, updatedDateTime.Minute, updatedDateTime.Second);
            }
            catch (System.Exception err)
            {
                Logging.Add(err, "OutlookContact::UpdateContactItem2()", "Error", contactItem.FamilyName + " " + contactItem.GivenName, MessageType.Warning);
            }

            return result;
        }

        #endregion

        #region Create

        /// <summary>
        /// creates a new ContactItem
        /// </summary>
        public ContactItem CreateContactItem(DraviBex.Common.ContactItem contactItem)
        {
            // Outlook creates the item itself, without a folder being chosen here. Where Save
            // stores it is left to Outlook.
            OutlookContactItem outlookContact = null;
            
            try
            {
                outlookContact = (OutlookContactItem)_Application.CreateItem(OlItemType.olContactItem);
                // Returns the converted saved contact, or null when the shared overload fails.
                // Exceptions from CreateItem or the cast are logged here and also produce null.
                return CreateContactItem(contactItem, outlookContact);
            }
            catch (System.Exception err)
            {
                Logging.Add(err, "OutlookContact::Create1()", "Error creating Outlook contact.", "Item: " + contactItem.AsString(), MessageType.Warning);
            }

            return null;
        }

        /// <summary>
        /// creates a new ContactItem in an existing folder
        /// </summary>
        public ContactItem CreateContactItem(Folder contactFolder, DraviBex.Common.ContactItem contactItem)
        {
            OutlookContactItem newContactItem = null;
            try
            {
                // A null folder is rejected before any Outlook call, with a warning and a null
                // result.
                if (contactFolder == null)
                {
                    Logging.Add(null, "OutlookContact::CreatingContactItem", "Outlook folder not defined.", MessageType.Warning);
                    return null;
                }

                // Items.Add creates the contact inside contactFolder, so the later Save stores it
                // in that folder.
                newContactItem = (OutlookContactItem)(contactFolder.Items.Add(OlItemType.olContactItem));
                return CreateContactItem(contactItem, newContactItem);
            }
            catch (System.Exception err)
            {
                // contactFolder cannot be null here, because that case returned earlier.
                // newContactItem may still be null if Items.Add threw, hence the conditional
                // Subject.
                Logging.Add(err, "OutlookContact::CreatingContactItem", "Error creating Outlook contact item.", "Item: " + (newContactItem != null ? newContactItem.Subject : string.Empty) + " Folder: " + contactFolder.FullFolderPath, MessageType.Warning);
                return null;
            }
        }

        /// <summary>
        /// creates a new contactItem
        /// </summary>
        public ContactItem CreateContactItem(DraviBex.Common.ContactItem contactItem, OutlookContactItem newOutlookContact)
        {
            // Uses the same mapping rules as Update(OutlookContactItem, ContactItem), but only
            // writes values that exist. No birthday is set when it is absent, and slots with no
            // matching e-mail, address or phone are left untouched. A null newOutlookContact
            // throws on the first assignment and is logged, returning null.
            try
            {
                newOutlookContact.FirstName = contactItem.GivenName;
                newOutlookContact.LastName = contactItem.FamilyName;

                newOutlookContact.CompanyName = contactItem.Company;
                newOutlookContact.JobTitle = contactItem.JobPosition;
                newOutlookContact.Department = contactItem.Department;
                // Without a birthday nothing is written, unlike Update, which writes the
                // 4501-01-01 value.
                if (contactItem.Birthday.HasValue)
                {
                    newOutlookContact.Birthday = (System.DateTime)contactItem.Birthday;
                }
                newOutlookContact.Body = contactItem.Notes;

                // Same e-mail pre-scan and placement as in Update. A flag still true lets another
                // kind's surplus e-mail take that slot.
                bool workFill = true;
                bool homeFill = true;
                bool otherFill = true;
                foreach (CoIEmail iEmail in contactItem.Emails)
                {
                    switch (iEmail.RelationShip)
                    {
                        case CIRelationShip.Home1:
                        case CIRelationShip.Home2:
                            homeFill = false;
                            break;
                        case CIRelationShip.Work:
                        case CIRelationShip.Work1:
                        case CIRelationShip.Work2:
                            workFill = false;
                            break;
                        default:
                            otherFill = false;
                            break;
                    }
                }

                bool doneHome = false;
                bool doneWork = false;
                bool doneOther = false;
                foreach (CoIEmail iEmail in contactItem.Emails)
                {
                    switch (iEmail.RelationShip)
                    {
                        case CIRelationShip.Home1:
                        case CIRelationShip.Home2:
                            if (doneHome == false)
                            {
                                newOutlookContact.Email1Address = iEmail.Email;
                                newOutlookContact.Email1DisplayName = contactItem.FamilyName + " " + contactItem.GivenName;
                                doneHome = true;
                            }
                            else if (doneWork == false && workFill == true)
                            {
                                newOutlookContact.Email2Address = iEmail.Email;
                                newOutlookContact.Email2DisplayName = contactItem.FamilyName + " " + contactItem.GivenName;
                                doneWork = true;
                            }
                            else if (doneOther == false && otherFill == true)
                            {
                                newOutlookContact.Email3Address = iEmail.Email;
                                newOutlookContact.Email3DisplayName = contactItem.FamilyName + " " + contactItem.GivenName;
                                doneOther = true;
                            }
                            break;
                        case CIRelationShip.Work:
                        case CIRelationShip.Work1:
                        case CIRelationShip.Work2:
                            if (doneWork == false)
                            {
                                newOutlookContact.Email2Address = iEmail.Email;
                                newOutlookContact.Email2DisplayName = contactItem.FamilyName + " " + contactItem.GivenName;
                                doneWork = true;
                            }
                            else if (doneHome == false && homeFill == true)
                            {
                                newOutlookContact.Email1Address = iEmail.Email;
                                newOutlookContact.Email1DisplayName = contactItem.FamilyName + " " + contactItem.GivenName;
                                doneHome = true;
                            }
                            else if (doneOther == false && otherFill == true)
                            {
                                newOutlookContact.Email3Address = iEmail.Email;
                                newOutlookContact.Email3DisplayName = contactItem.FamilyName + " " + contactItem.GivenName;
                                doneOther = true;
                            }
                            break;
                        default:
                            if (doneOther == false)
                            {
                                newOutlookContact.Email3Address = iEmail.Email;
                                newOutlookContact.Email3DisplayName = contactItem.FamilyName + " " + contactItem.GivenName;
                                doneOther = true;
                            }
                            break;
                    }

                }

                // each address goes to the slot of its kind; a slot without one of its kind takes the second of the other kind
                List<CIAdress> homeAdresses = contactItem.Adresses.FindAll(a => a.RelationShip != CIRelationShip.Work && a.RelationShip != CIRelationShip.Work1 && a.RelationShip != CIRelationShip.Work2);
                // Example: [Work1 A, Work2 B] gives an empty home list and work [A, B], so B is
                // copied into home. Outlook then gets business A and home B.
                List<CIAdress> workAdresses = contactItem.Adresses.FindAll(a => !homeAdresses.Contains(a));
                if (workAdresses.Count == 0 && homeAdresses.Count > 1) workAdresses.Add(homeAdresses[1]);
                if (homeAdresses.Count == 0 && workAdresses.Count > 1) homeAdresses.Add(workAdresses[1]);
                // There is no else branch. A kind with no address leaves those fields as Outlook
                // created them, rather than writing empty strings.
                if (homeAdresses.Count > 0)
                {
                    newOutlookContact.HomeAddressCity = homeAdresses[0].City;
                    newOutlookContact.HomeAddressCountry = homeAdresses[0].Country;
                    newOutlookContact.HomeAddressPostalCode = homeAdresses[0].Postcode;
                    newOutlookContact.HomeAddressStreet = homeAdresses[0].Street;
                }
                if (workAdresses.Count > 0)
                {
                    newOutlookContact.BusinessAddressCity = workAdresses[0].City;
                    newOutlookContact.BusinessAddressCountry = workAdresses[0].Country;
                    newOutlookContact.BusinessAddressPostalCode = workAdresses[0].Postcode;
                    newOutlookContact.BusinessAddressStreet = workAdresses[0].Street;
                }
                // Same phone pre-scan as in Update: Work2 marks only the company main field, and
                // every non-home, non-work kind marks the other field.
                bool workNumberFill = true;
                bool homeNumberFill = true;
                bool companyMainNumberFill = true;
                bool otherNumberFill = true;
                foreach (CoIPhoneNumber iPhone in contactItem.Phones)
                {
                    switch (iPhone.RelationShip)
                    {
                        case CIRelationShip.Home1:
                        case CIRelationShip.Home2:
                            homeNumberFill = false;
                            break;
                        case CIRelationShip.Work:
                        case CIRelationShip.Work1:
                            workNumberFill = false;
                            break;
                        case CIRelationShip.Work2:
                            companyMainNumberFill = false;
                            break;
                        default:
                            otherNumberFill = false;
                            break;
                    }
                }

                // Each flag guards one Outlook phone field, so it is written at most once. Unlike
                // Update, there is no clearing pass afterwards.
                bool doneAssistantNumber = false;
                bool doneBusinessTelephone = false;
                bool doneBusiness2Telephone = false;
                bool doneCallBackNumber = false;
                bool doneCarTelephone = false;
                bool doneCompanyMainNumber = false;
                bool doneHomeTelephone = false;
                bool doneHome2Telephone = false;
                bool doneMobileTelephone = false;
                bool doneOtherTelephone = false;
                bool donePrimaryTelephone = false;
                bool doneRadioTelephone = false;
                bool doneTelexNumber = false;
                bool doneTTYTDDTelephone = false;
                foreach (CoIPhoneNumber iPhone in contactItem.Phones)
                {
                    switch (iPhone.RelationShip)
                    {
                        case CIRelationShip.Home1:
                        case CIRelationShip.Home2:
                            if (doneHomeTelephone == false)
                            {
                                newOutlookContact.HomeTelephoneNumber = iPhone.PhoneNumber;
                                doneHomeTelephone = true;
                            }
                            else if (doneHome2Telephone == false)
                            {
                                newOutlookContact.Home2TelephoneNumber = iPhone.PhoneNumber;
                                doneHome2Telephone = true;
                            }
                            else if (doneBusinessTelephone == false && workNumberFill == true)
                            {
                                newOutlookContact.BusinessTelephoneNumber = iPhone.PhoneNumber;
                                doneBusinessTelephone = true;
                            }
                            else if (doneBusiness2Telephone == false && workNumberFill == true)
                            {
                                newOutlookContact.Business2TelephoneNumber = iPhone.PhoneNumber;
                                doneBusiness2Telephone = true;
                            }
                            else if (doneCompanyMainNumber == false && companyMainNumberFill == true)
                            {
                                newOutlookContact.CompanyMainTelephoneNumber = iPhone.PhoneNumber;
                                doneCompanyMainNumber = true;
                            }
                            else if (doneOtherTelephone == false && otherNumberFill == true)
                            {
                                newOutlookContact.OtherTelephoneNumber = iPhone.PhoneNumber;
                                doneOtherTelephone = true;
                            }
                            break;
                        case CIRelationShip.Work:
                        case CIRelationShip.Work1:
                        case CIRelationShip.Work2:
                            if (doneBusinessTelephone == false)
                            {
                                newOutlookContact.BusinessTelephoneNumber = iPhone.PhoneNumber;
                                doneBusinessTelephone = true;
                            }
                            else if (doneBusiness2Telephone == false)
                            {
                                newOutlookContact.Business2TelephoneNumber = iPhone.PhoneNumber;
                                doneBusiness2Telephone = true;
                            }
                            else if (doneCompanyMainNumber == false)
                            {
                                newOutlookContact.CompanyMainTelephoneNumber = iPhone.PhoneNumber;
                                doneCompanyMainNumber = true;
                            }
                            else if (doneHomeTelephone == false && homeNumberFill == true)
                            {
                                newOutlookContact.HomeTelephoneNumber = iPhone.PhoneNumber;
                                doneHomeTelephone = true;
                            }
                            else if (doneHome2Telephone == false && homeNumberFill == true)
                            {
                                newOutlookContact.Home2TelephoneNumber = iPhone.PhoneNumber;
                                doneHome2Telephone = true;
                            }
                            else if (doneOtherTelephone == false && otherNumberFill == true)
                            {
                                newOutlookContact.OtherTelephoneNumber = iPhone.PhoneNumber;
                                doneOtherTelephone = true;
                            }
                            break;
                        case CIRelationShip.CallBack:
                            if (doneCallBackNumber == false)
                            {
                                newOutlookContact.CallbackTelephoneNumber = iPhone.PhoneNumber;
                                doneCallBackNumber = true;
                            }
                            break;
                        case CIRelationShip.Car:
                            if (doneCarTelephone == false)
                            {
                                newOutlookContact.CarTelephoneNumber = iPhone.PhoneNumber;
                                doneCarTelephone = true;
                            }
                            break;
                        case CIRelationShip.Mobile:
                            if (doneMobileTelephone == false)
                            {
                                newOutlookContact.MobileTelephoneNumber = iPhone.PhoneNumber;
                                doneMobileTelephone = true;
                            }
                            break;
                        case CIRelationShip.Pager:
                            if (donePrimaryTelephone == false)
                            {
                                newOutlookContact.PrimaryTelephoneNumber = iPhone.PhoneNumber;
                                donePrimaryTelephone = true;
                            }
                            break;
                        case CIRelationShip.Radio:
                            if (doneRadioTelephone == false)
                            {
                                newOutlookContact.RadioTelephoneNumber = iPhone.PhoneNumber;
                                doneRadioTelephone = true;
                            }
                            break;
                        case CIRelationShip.Telex:
                            if (doneTelexNumber == false)
                            {
                                newOutlookContact.TelexNumber = iPhone.PhoneNumber;
                                doneTelexNumber = true;
                            }
                            break;
                        case CIRelationShip.TTYTTD:
                            if (doneTTYTDDTelephone == false)
                            {
                                newOutlookContact.TTYTDDTelephoneNumber = iPhone.PhoneNumber;
                                doneTTYTDDTelephone = true;
                            }
                            break;
                        case CIRelationShip.Assistant:
                            if (doneAssistantNumber == false)
                            {
                                newOutlookContact.AssistantTelephoneNumber = iPhone.PhoneNumber;
                                doneAssistantNumber = true;
                            }
                            break;
                        default:
                            if (doneOtherTelephone == false)
                            {
                                newOutlookContact.OtherTelephoneNumber = iPhone.PhoneNumber;
                                doneOtherTelephone = true;
                            }
                            break;
                    }
                }

                // Save gives the new item its EntryID and modification time. The conversion below
                // copies these into ID and LastUpdated, so converting before Save would miss them.
                newOutlookContact.Save();

                // The caller gets a new ContactItem read back from Outlook, not the one passed in.
                // Overflowed or dropped values show up as Outlook stored them; for example, a
                // Home2 e-mail placed in Email2 comes back as Work.
                return ConvertOutlookContact2ContactItem(newOutlookContact);
            }
            catch (System.Exception err)
            {
                Logging.Add(err, "OutlookContact::Create3()", "Error creating Outlook contact.", "Item: " + contactItem.AsString(), MessageType.Warning);
                return null;
            }
        }

        /// <summary>
        /// Reverse mapping used by GetAllContactItem and the create path. Each non-empty Outlook
        /// field becomes one entry, so a result holds at most three e-mails, fourteen phones and
        /// two addresses. Empty Outlook strings leave the ContactItem's own defaults in place. Any
        /// exception is logged and returns null, which GetAllContactItem treats as an item to leave
        /// out.
        /// </summary>
        ContactItem ConvertOutlookContact2ContactItem(OutlookContactItem outlookContact)
        {
            try
            {
                var result = new ContactItem();

                if (!string.IsNullOrEmpty(outlookContact.LastName))
                {
                    result.FamilyName = outlookContact.LastName;
                }
                if (!string.IsNullOrEmpty(outlookContact.FirstName))
                {
                    result.GivenName = outlookContact.FirstName;
                }

                if (!string.IsNullOrEmpty(outlookContact.CompanyName))
                {
                    result.Company = outlookContact.CompanyName;
                }
                if (!string.IsNullOrEmpty(outlookContact.JobTitle))
                {
                    result.JobPosition = outlookContact.JobTitle;
                }
                if (!string.IsNullOrEmpty(outlookContact.Department))
                {
                    result.Department = outlookContact.Department;
                }
                // 4501-01-01 is the value Update writes for no birthday, so that exact date is
                // skipped. Any other date, including one set directly in Outlook, is copied.
                if (outlookContact.Birthday != new DateTime(4501, 1, 1))
                {
                    result.Birthday = outlookContact.Birthday;
                }
                if (!string.IsNullOrEmpty(outlookContact.Body))
                {
                    result.Notes = outlookContact.Body;
                }

                // EntryID becomes ID, the key that GetContactItem, Delete and Update(string,
                // ContactItem) take.
                result.ID = outlookContact.EntryID;
                var updatedDateTime = outlookContact.LastModificationTime;
                // Truncated to whole seconds, matching the value Update returns, so the two can be
                // compared for the same save.
                result.LastUpdated = new DateTime(updatedDateTime.Year, updatedDateTime.Month, updatedDateTime.Day, updatedDateTime.Hour, updatedDateTime.Minute, updatedDateTime.Second);

                // The slot decides the kind on the way back: Email1 reads as Home1, Email2 as Work
                // and Email3 as Other, whatever kind the address had when it was written.
                if (!string.IsNullOrEmpty(outlookContact.Email1Address)) result.Emails.Add(new CoIEmail(outlookContact.Email1Address, CIRelationShip.Home1));
                if (!string.IsNullOrEmpty(outlookContact.Email2Address)) result.Emails.Add(new CoIEmail(outlookContact.Email2Address, CIRelationShip.Work));
                if (!string.IsNullOrEmpty(outlookContact.Email3Address)) result.Emails.Add(new CoIEmail(outlookContact.Email3Address, CIRelationShip.Other));

                // Each phone field maps to one kind. Business2 returns as Work1 and CompanyMain as
                // Work2. Phones are added in this field order, not in the order they were written.
                if (!string.IsNullOrEmpty(outlookContact.AssistantTelephoneNumber)) result.Phones.Add(new CoIPhoneNumber(outlookContact.AssistantTelephoneNumber, CIRelationShip.Assistant));
                if (!string.IsNullOrEmpty(outlookContact.BusinessTelephoneNumber)) result.Phones.Add(new CoIPhoneNumber(outlookContact.BusinessTelephoneNumber, CIRelationShip.Work));
                if (!string.IsNullOrEmpty(outlookContact.Business2TelephoneNumber)) result.Phones.Add(new CoIPhoneNumber(outlookContact.Business2TelephoneNumber, CIRelationShip.Work1));
                if (!string.IsNullOrEmpty(outlookContact.CallbackTelephoneNumber)) result.Phones.Add(new CoIPhoneNumber(outlookContact.CallbackTelephoneNumber, CIRelationShip.CallBack));
                if (!string.IsNullOrEmpty(outlookContact.CarTelephoneNumber)) result.Phones.Add(new CoIPhoneNumber(outlookContact.CarTelephoneNumber, CIRelationShip.Car));
                if (!string.IsNullOrEmpty(outlookContact.CompanyMainTelephoneNumber)) result.Phones.Add(new CoIPhoneNumber(outlookContact.CompanyMainTelephoneNumber, CIRelationShip.Work2));

                if (!string.IsNullOrEmpty(outlookContact.HomeTelephoneNumber)) result.Phones.Add(new CoIPhoneNumber(outlookContact.HomeTelephoneNumber, CIRelationShip.Home1));
                if (!string.IsNullOrEmpty(outlookContact.Home2TelephoneNumber)) result.Phones.Add(new CoIPhoneNumber(outlookContact.Home2TelephoneNumber, CIRelationShip.Home2));

                if (!string.IsNullOrEmpty(outlookContact.MobileTelephoneNumber)) result.Phones.Add(new CoIPhoneNumber(outlookContact.MobileTelephoneNumber, CIRelationShip.Mobile));

                if (!string.IsNullOrEmpty(outlookContact.OtherTelephoneNumber)) result.Phones.Add(new CoIPhoneNumber(outlookContact.OtherTelephoneNumber, CIRelationShip.Other));
                if (!string.IsNullOrEmpty(outlookContact.PrimaryTelephoneNumber)) result.Phones.Add(new CoIPhoneNumber(outlookContact.PrimaryTelephoneNumber, CIRelationShip.Pager));
                if (!string.IsNullOrEmpty(outlookContact.RadioTelephoneNumber)) result.Phones.Add(new CoIPhoneNumber(outlookContact.RadioTelephoneNumber, CIRelationShip.Radio));
                if (!string.IsNullOrEmpty(outlookContact.TelexNumber)) result.Phones.Add(new CoIPhoneNumber(outlookContact.TelexNumber, CIRelationShip.Telex));
                if (!string.IsNullOrEmpty(outlookContact.TTYTDDTelephoneNumber)) result.Phones.Add(new CoIPhoneNumber(outlookContact.TTYTDDTelephoneNumber, CIRelationShip.TTYTTD));

                // An address is read only when the composed HomeAddress or BusinessAddress text is
                // non-empty. The four parts are then copied even if some of them are empty.
                CIAdress iAdress = new CIAdress();
                if (!string.IsNullOrEmpty(outlookContact.HomeAddress))
                {
                    iAdress = new CIAdress();
                    iAdress.City = outlookContact.HomeAddressCity;
                    iAdress.Country = outlookContact.HomeAddressCountry;
                    iAdress.Postcode = outlookContact.HomeAddressPostalCode;
                    iAdress.Street = outlookContact.HomeAddressStreet;
                    // The home fields always come back as Home1, even for an address written from
                    // another non-work kind or borrowed from the work list.
                    iAdress.RelationShip = CIRelationShip.Home1;
                    result.Adresses.Add(iAdress);
                }

                if (!string.IsNullOrEmpty(outlookContact.BusinessAddress))
                {
                    iAdress = new CIAdress();
                    iAdress.City = outlookContact.BusinessAddressCity;
                    iAdress.Country = outlookContact.BusinessAddressCountry;
                    iAdress.Postcode = outlookContact.BusinessAddressPostalCode;
                    iAdress.Street = outlookContact.BusinessAddressStreet;
                    // The business fields always come back as Work, whether the address was
                    // written as Work, Work1, Work2 or borrowed from the home list.
                    iAdress.RelationShip = CIRelationShip.Work;
                    result.Adresses.Add(iAdress);
                }

                return result;
            }
            catch (System.Exception err)
            {
                Logging.Add(err, "OutlookContact::ConvertOutlookContact2ContactItem()", "Error converting Outlook contact to ContactItem.", MessageType.Warning);
                return null;
            }
        }

        #endregion
    }
}
