/*
 * Runs one two-way synchronization pass between Outlook contacts and Google contacts, using the
 * pairs that SyncronizeState saved on the previous run. After checking the account and Google
 * access it loads both sides, narrows the Google side to chosen labels in the full version, and
 * turns each direction on or off by its setting and the contact limit. Known pairs are then
 * deleted or updated, unpaired Outlook contacts are linked by name or created at Google, and
 * unpaired Google contacts are handled the same way in Outlook. Whatever happens, the state is
 * saved, the log is written and a final progress report goes out through OnSendState.
 */
using System;
using System.Collections.Generic;
using DraviBex.Common;
using DraviBex.GoogleHandler;
using DraviBex.Outlook2013;
using DraviBex.Forms;

namespace DraviBex
{
    public class ContactSyncronize
    {
        /// <summary>
        /// The type value is passed through from the callers unchanged, and SendState thins out how
        /// often this is raised.
        /// </summary>
        public delegate void OnSendStateEventHandler(int type, int index, int maxIndex);
        public event OnSendStateEventHandler OnSendState;

        private Microsoft.Office.Interop.Outlook.Application _Application = null;
        private Settings Settings = null;
        private bool blnSynchronizeGoogle2Outlook = false;
        private bool blnSynchronizeOutlook2Google = false;
        private bool blnFullVersion = false;
        private int maxNumberOfItems = 250;
        private TextResources _TextResources = null;

        /// <summary>
        /// Directions, edition and contact limit are read once here, so settings changed later take
        /// effect only in a new instance.
        /// </summary>
        public ContactSyncronize(Microsoft.Office.Interop.Outlook.Application application, Settings settings)
        {
            _TextResources = frmWizard1.GetTextResources(application);

            Settings = settings;
            _Application = application;

            blnSynchronizeGoogle2Outlook = Settings.GetBool(Key.SynchronizeGoogle2Outlook, true);
            blnSynchronizeOutlook2Google = Settings.GetBool(Key.SynchronizeOutlook2Google, true);
            blnFullVersion = Settings.GetBool(Key.Feature16, false);
            maxNumberOfItems = Settings.GetInt(Key.SynchronizeConNumber, 250);
        }

        public void SyncronizeContactsOutlook2Google()
        {
            // One counter runs through all three loops, so they share a single progress range.
            int progressCounter = 0;
            // Set before each step and included in logged errors, so a log entry shows which step
            // failed.
            int errorCode = 0;
            string contactName = string.Empty;
            SyncronizeState syncState = null;

            try
            {
                // Returning here still runs finally: the log is written and completion is
                // reported, but no state is saved because syncState is still null.
                if (string.IsNullOrEmpty(Settings.Data.GoogleAccount))
                {
                    Logging.Add(null, "ContactSyncronize::SyncronizeContactsOutlook2Google()",
                            "Syncronization contacts stopped, please define a Google account in configuration.",
                            "Account: '" + Settings.Data.GoogleAccount + "'", MessageType.Warning);

                    return;
                }

                Logging.Add(null, "ContactSyncronize::SyncronizeContactsOutlook2Google()",
                        "Syncronization contacts.", "Account: " + Settings.Data.GoogleAccount + " starts.", MessageType.Debug);

                errorCode = 10;

                SendState(21, 0, 100);

                syncState = new SyncronizeState(SyncronizeState.SyncronizeStateType.OutlookToGoogleContacts, Settings.Folder);

                errorCode = 20;

                GoogleContactPeopleApi _GoogleContacts = new GoogleContactPeopleApi(Settings);

                // Connect alone does not sign in; the first request shows whether Google answers
                if (!_GoogleContacts.Connect(string.Empty) || !_GoogleContacts.CheckGetContactItems())
                {
                    // Connect or the test request failed: the modal dialog blocks until it is
                    // closed, and finally still calls WriteSerilizationState on the loaded state.
                    frmMessageBox _frmMessageBox = new frmMessageBox(_TextResources.GetTextResource("frmMessageBox_AuthErrGoogle"),
                                _TextResources.GetTextResource("frmMessageBox_AuthErrGoogleT1") + " Account: '" + Settings.Data.GoogleAccount + "'",
                                 _TextResources.GetTextResource("frmMessageBox_AuthErrGoogleT2"),
                                 _TextResources.GetTextResource("frmMessageBox_AuthErrGoogleLink"),
                                 _TextResources.GetTextResource("frmMessageBox_Cancel"), false, string.Empty, false, string.Empty);

                    _frmMessageBox.ShowDialog();

                    return;
                }

                errorCode = 30;

                // all Google contacts: pairs and names are checked against them
                List<ContactItem> listGoogleAllContacts = _GoogleContacts.GetAllContactItems();

                if (listGoogleAllContacts == null)
                {
                    Logging.Add(null, "ContactSyncronize::SyncronizeContactsOutlook2Google()",
                        "Retrieving Google contacts failed. Error(" + errorCode.ToString() + ")", string.Empty, MessageType.Warning);

                    return;
                }

                // Contacts without an ID can't be matched to a stored pair, so they take no part
                // in the sync.
                listGoogleAllContacts.RemoveAll(p => string.IsNullOrEmpty(p.ID));

                // the Google contacts to take to Outlook: all, or those of the chosen labels
                List<ContactItem> listGoogleContacts = listGoogleAllContacts;

                // Stays empty unless the full version finds the configured label, and in that case
                // new Google contacts are added to no group.
                string labelFromOutlook = string.Empty;

                // In the free version every Google contact goes to Outlook and no label is read.
                if (blnFullVersion)
                {
                    errorCode = 33;

                    List<P> labels = _GoogleContacts.GetAllContactGroups();

                    // The group whose V equals the configured name, which falls back to "No
                    // Label", supplies the K used to tag contacts created at Google.
                    P labelFromOutlookData = labels.Find(p => p.V == Settings.GetString(Key.GoogleContactLabelFromOutlook, "No Label"));

                    if (labelFromOutlookData != null) labelFromOutlook = labelFromOutlookData.K;

                    errorCode = 36;

                    List<P> labelsToOutlook = Settings.Data.ConfigData.FindAll(p => p.K == Key.GoogleContactLabelsToOutlook && !string.IsNullOrEmpty(p.V));

                    // Filters only when labels are set and none of them is "All Labels". For
                    // example, "Family" and "Work" take the members of both, while "Family" plus
                    // "All Labels" takes everyone.
                    if (labelsToOutlook.Count > 0 && labelsToOutlook.Find(p => p.V == "All Labels") == null)
                    {
                        listGoogleContacts = new List<ContactItem>();

                        foreach (P labelToOutlook in labelsToOutlook)
                        {
                            P label = labels.Find(p => p.V == labelToOutlook.V);

                            if (label == null)
                            {
                                Logging.Add(null, "ContactSyncronize::SyncronizeContactsOutlook2Google()",
                                    "Google contact label not found.", "Label: " + labelToOutlook.V, MessageType.Warning);

                                continue;
                            }

                            foreach (ContactItem labelContact in _GoogleContacts.GetContactsByGroup(label.K, label.V))
                            {
                                // Each member is replaced by the same object from the full list,
                                // and the Contains check keeps a contact with two chosen labels
                                // from being added twice.
                                ContactItem googleContact = listGoogleAllContacts.Find(p => p.ID == labelContact.ID);

                                if (googleContact != null && !listGoogleContacts.Contains(googleContact)) listGoogleContacts.Add(googleContact);
                            }
                        }
                    }
                }

                errorCode = 40;

                OutlookContact _OutlookContact = new OutlookContact(_Application);

                // one more than the limit, so that too many contacts show
                List<ContactItem> listOutlookContacts = _OutlookContact.GetAllContactItems(maxNumberOfItems + 1);

                // A null list means Outlook could not be read, and the run ends before any change
                // is made.
                if (listOutlookContacts == null)
                {
                    Logging.Add(null, "ContactSyncronize::SyncronizeContactsOutlook2Google()",
                        "Retrieving Outlook contacts failed. Error(" + errorCode.ToString() + ")", string.Empty, MessageType.Warning);

                    return;
                }

                errorCode = 50;

                // The && skips the limit check and its dialog when a direction is off; with a
                // limit of 250, the 251 contacts that come back turn Outlook to Google off.
                bool outlook2Google = blnSynchronizeOutlook2Google && !TooManyContacts(listOutlookContacts.Count, "Outlook");

                // The Google side is counted after label filtering, so only the contacts that
                // would go to Outlook count.
                bool google2Outlook = blnSynchronizeGoogle2Outlook && !TooManyContacts(listGoogleContacts.Count, "Google");

                List<SyncronizeState> syncStates = syncState.GetSyncStates();

                Logging.Add(null, "ContactSyncronize::SyncronizeContactsOutlook2Google()",
                     "Contacts in last sync: " + syncStates.Count.ToString(), MessageType.Debug);

                // This is the sum of the three loop lengths as known now; deletions shorten the
                // later loops, and finally reports completion regardless.
                int progressMax = syncStates.Count + listOutlookContacts.Count + listGoogleContacts.Count;

                // Collects the Outlook IDs of pairs to drop, which syncState.Delete removes only
                // after the loop over syncStates has ended.
                List<string> errorList = new List<string>();

                errorCode = 60;

                foreach (SyncronizeState syncStateItem in syncStates)
                {
                    SendState(22, progressCounter++, progressMax);

                    errorCode = 500;

                    ContactItem outlookContact = listOutlookContacts.Find(p => p.ID == syncStateItem.OutlookID);

                    // Searched in the full Google list, so pairs whose contact lies outside the
                    // chosen labels are still kept and updated.
                    ContactItem googleContact = listGoogleAllContacts.Find(p => p.ID == syncStateItem.GoogleID);

                    // The logged name comes from whichever side still exists, and it is null when
                    // both are gone.
                    contactName = (outlookContact ?? googleContact)?.AsString();

                    try
                    {
                        //delete item from sync which searched but not found on both sides
                        if (outlookContact == null && googleContact == null)
                        {
                            errorList.Add(syncStateItem.OutlookID);
                        }
                        else if (outlookContact == null)
                        {
                            errorCode = 510;

                            // The Outlook contact is gone, so the Google one is deleted only when
                            // that direction is on; if it is off or the delete fails, the pair
                            // stays for later runs.
                            if (outlook2Google && _GoogleContacts.DeleteContactItem(googleContact.ID, googleContact.FamilyName + ", " + googleContact.GivenName))
                            {
                                errorList.Add(syncStateItem.OutlookID);

                                // Removing it keeps the later loops from linking or copying it
                                // again; without a label filter both names point to one list, so
                                // the second Remove finds nothing.
                                listGoogleAllContacts.Remove(googleContact);

                                listGoogleContacts.Remove(googleContact);

                                Logging.Add(null, "ContactSyncronize::SyncronizeContactsOutlook2Google()",
                                       "Google contact deleted.", contactName, MessageType.Debug);
                            }
                        }
                        else if (googleContact == null)
                        {
                            errorCode = 520;

                            // The mirror case: the Google contact is gone, so the Outlook one is
                            // deleted only when Google to Outlook is on.
                            if (google2Outlook && _OutlookContact.Delete(outlookContact.ID))
                            {
                                errorList.Add(syncStateItem.OutlookID);

                                listOutlookContacts.Remove(outlookContact);

                                Logging.Add(null, "ContactSyncronize::SyncronizeContactsOutlook2Google()",
                                       "Outlook contact deleted.", contactName, MessageType.Debug);
                            }
                        }
                        else
                        {
                            errorCode = 530;

                            // A side counts as changed when its time differs from the time stored
                            // with the pair.
                            bool outlookChanged = outlookContact.LastUpdated != syncStateItem.OutlookUpdate;

                            bool googleChanged = googleContact.LastUpdated != syncStateItem.GoogleUpdate;

                            // both changed: the newer one wins (Outlook's time is local, Google's UTC)
                            if (outlookChanged && googleChanged)
                                outlookChanged = outlookContact.LastUpdated.ToUniversalTime() >= googleContact.LastUpdated;

                            // Example: Outlook at 10:00 local in UTC+2 is 08:00 UTC, older than
                            // Google's 09:00 UTC, so Google's copy goes to Outlook, and equal
                            // times favour Outlook. If Outlook wins but its direction is off, a
                            // changed Google contact still overwrites Outlook.
                            if (outlookChanged && outlook2Google)
                            {
                                errorCode = 540;

                                DateTime googleUpdated = _GoogleContacts.Update(googleContact.ID, outlookContact);

                                // A returned time that is not after the fixed cutoff counts as
                                // failure; the stored times stay, so the same change is tried
                                // again on the next run.
                                if (googleUpdated > new DateTime(1972, 6, 8))
                                {
                                    syncState.Update(outlookContact.ID, outlookContact.LastUpdated, googleContact.ID, googleUpdated);

                                    Logging.Add(null, "ContactSyncronize::SyncronizeContactsOutlook2Google()",
                                          "Google contact updated.", contactName, MessageType.Debug);
                                }
                            }
                            else if (googleChanged && google2Outlook)
                            {
                                errorCode = 550;

                                DateTime outlookUpdated = _OutlookContact.Update(outlookContact.ID, googleContact);

                                if (outlookUpdated > new DateTime(1972, 6, 8))
                                {
                                    syncState.Update(outlookContact.ID, outlookUpdated, googleContact.ID, googleContact.LastUpdated);

                                    Logging.Add(null, "ContactSyncronize::SyncronizeContactsOutlook2Google()",
                                          "Outlook contact updated.", contactName, MessageType.Debug);
                                }
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        // An error on one contact is logged, and the loop goes on with the next
                        // contact.
                        LogItemError(exp, "Error1", errorCode, contactName);
                    }
                }

                foreach (string guidError in errorList)
                {
                    syncState.Delete(guidError);
                }

                errorCode = 600;

                // Outlook contacts without pair: linked by name, else created at Google
                foreach (ContactItem outlookContact in listOutlookContacts)
                {
                    SendState(22, progressCounter++, progressMax);

                    // Skipped when this direction is off or when GetGoogleID shows the contact
                    // already has a pair.
                    if (!outlook2Google || syncState.GetGoogleID(outlookContact.ID) != null) continue;

                    contactName = outlookContact.AsString();

                    try
                    {
                        errorCode = 610;

                        // Links to the first Google contact with the same trimmed names that no
                        // pair uses yet, searching the full list so that contacts outside the
                        // chosen labels can also match.
                        ContactItem googleContact = listGoogleAllContacts.Find(p => SameName(p, outlookContact) && syncState.GetOutlookID(p.ID) == null);

                        if (googleContact == null)
                        {
                            errorCode = 620;

                            googleContact = _GoogleContacts.Create(outlookContact);

                            // Creation failed, so no pair is stored and the contact is tried again
                            // on the next run.
                            if (googleContact == null) continue;

                            if (!string.IsNullOrEmpty(labelFromOutlook))
                            {
                                errorCode = 630;

                                // Only newly created contacts get the label; contacts linked by
                                // name keep their groups.
                                _GoogleContacts.ContactGroupModifyMember(labelFromOutlook, googleContact.ID);
                            }

                            Logging.Add(null, "ContactSyncronize::SyncronizeContactsOutlook2Google()",
                                   "Google contact created.", contactName, MessageType.Debug);
                        }

                        errorCode = 640;

                        // The pair is stored with both contacts' current times, which the next run
                        // compares against.
                        syncState.Add(outlookContact.ID, outlookContact.LastUpdated, googleContact.ID, googleContact.LastUpdated,
                            "Google contact", contactName);
                    }
                    catch (Exception exp)
                    {
                        LogItemError(exp, "Error2", errorCode, contactName);
                    }
                }

                errorCode = 700;

                // Google contacts without pair: linked by name, else created in Outlook
                foreach (ContactItem googleContact in listGoogleContacts)
                {
                    SendState(21, progressCounter++, progressMax);

                    // Mirrors the Outlook loop but goes only through the label-filtered list, so
                    // Google contacts outside the labels are never created in Outlook.
                    if (!google2Outlook || syncState.GetOutlookID(googleContact.ID) != null) continue;

                    contactName = googleContact.AsString();

                    try
                    {
                        errorCode = 710;

                        // Uses the same name rule as above, restricted to Outlook contacts that
                        // GetGoogleID shows as unpaired.
                        ContactItem outlookContact = listOutlookContacts.Find(p => SameName(p, googleContact) && syncState.GetGoogleID(p.ID) == null);

                        if (outlookContact == null)
                        {
                            errorCode = 720;

                            outlookContact = _OutlookContact.CreateContactItem(googleContact);

                            if (outlookContact == null) continue;

                            Logging.Add(null, "ContactSyncronize::SyncronizeContactsOutlook2Google()",
                                   "Outlook contact created.", contactName, MessageType.Debug);
                        }

                        errorCode = 730;

                        syncState.Add(outlookContact.ID, outlookContact.LastUpdated, googleContact.ID, googleContact.LastUpdated,
                            "Outlook contact", contactName);
                    }
                    catch (Exception exp)
                    {
                        LogItemError(exp, "Error3", errorCode, contactName);
                    }
                }

                errorCode = 900;
            }
            catch (Exception exp)
            {
                // An error outside the per-contact try blocks ends the run here and is logged with
                // the last error code.
                LogItemError(exp, "Error4", errorCode, contactName);
            }
            finally
            {
                // Runs on every exit once the state exists, including the early returns, so pairs
                // changed before a failure are saved.
                if (syncState != null) syncState.WriteSerilizationState();

                Logging.WriteLogFile();

                // Index 100 of 100 always passes the throttle in SendState, so subscribers see
                // completion.
                SendState(22, 100, 100);
            }
        }

        /// <summary>
        /// Compares family and given names after trimming, with null treated as empty and case
        /// mattering: " Smith" equals "Smith" but "smith" does not, and two contacts without names
        /// match each other.
        /// </summary>
        private bool SameName(ContactItem contact1, ContactItem contact2)
        {
            return (contact1.FamilyName ?? string.Empty).Trim() == (contact2.FamilyName ?? string.Empty).Trim() &&
                   (contact1.GivenName ?? string.Empty).Trim() == (contact2.GivenName ?? string.Empty).Trim();
        }

        /// <summary>
        /// the free version stops a side with more contacts than allowed
        /// </summary>
        private bool TooManyContacts(int count, string side)
        {
            // A count equal to the limit still passes, so 250 contacts with a limit of 250 are
            // allowed.
            if (count <= maxNumberOfItems) return false;

            Logging.Add(null, "ContactSyncronize::SyncronizeContactsOutlook2Google()",
               "To many " + side + " contacts. Number of contacts is more than: " + maxNumberOfItems.ToString() +
               ". " + side + " contact synchronization stopped.", string.Empty, MessageType.Warning);

            // The side is stopped in both editions; only the free version shows this dialog, while
            // the full version just logs.
            if (!blnFullVersion)
            {
                frmMessageBox _frmMessageBox = new frmMessageBox(_TextResources.GetTextResource("frmMessageBox_Con3Error") + "(" + side + " Contacts)",
                        _TextResources.GetTextResource("frmMessageBox_Con3Text1"),
                        _TextResources.GetTextResource("frmMessageBox_Cal3Text2"),
                        _TextResources.GetTextResource("frmMessageBox_Cal3Link1"),
                        "OK", false, string.Empty, false, string.Empty);

                _frmMessageBox.ShowDialog();
            }

            return true;
        }

        private void LogItemError(Exception exp, string error, int errorCode, string contactName)
        {
            string exceptionMessage = exp.Message;

            if (exp.InnerException != null) exceptionMessage = exceptionMessage + " / " + exp.InnerException.Message;

            Logging.Add(null, "ContactSyncronize::SyncronizeContactsOutlook2Google()",
                error + "(" + errorCode.ToString() + ") in syncronization contacts. Exception: " + exceptionMessage,
                "Contact: " + contactName, MessageType.Warning);
        }

        private void SendState(int type, int index, int maxIndex)
        {
            // With maxIndex 250 the step is 2, so indices 0, 2, 4 and so on are sent; 150 gives
            // step 1, so every index is sent, and 100 or less gives step 10.
            int step = 10;

            if (maxIndex > 100) step = maxIndex / 100;

            // The last index, or any index past maxIndex, is always sent, capped to maxIndex.
            if (index % step == 0 || index >= maxIndex)
            {
                OnSendState?.Invoke(type, Math.Min(index, maxIndex), maxIndex);
            }
        }
    }
}
