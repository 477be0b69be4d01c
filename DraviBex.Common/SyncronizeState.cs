/*
 * Serves both as one stored pair and as the store of all pairs of one kind: the public constructor
 * loads the file into its list, and the private constructor makes the entries. Add appends, Update
 * changes the times of the pair matching both IDs or appends one, Delete removes by either ID, and
 * the two lookups map one ID to the other. WriteSerilizationState writes the whole list back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace DraviBex.Common
{
    /// <summary>
    /// The pairs of items the last sync of one kind (calendar, contacts) wired together: each pair is a SyncronizeState with
    /// OutlookID, OutlookUpdate, GoogleID and GoogleUpdate. The pairs are kept in one file per kind in the folder given;
    /// times are stored as ticks and kind, so they come back exactly as they went in.
    /// </summary>
    public class SyncronizeState
    {
        /// <summary>
        /// OutllookToGoogele selects the calendar file; the other value selects the contacts file.
        /// </summary>
        public enum SyncronizeStateType
        {
            OutllookToGoogele,
            OutlookToGoogleContacts
        }

        /// <summary>
        /// Used only for the file; renaming its DataMember names makes existing state files
        /// unreadable, which the loader treats as an empty state.
        /// </summary>
        [DataContract(Name = "SyncPair")]
        private class SyncPair
        {
            [DataMember(Name = "OutlookID")]
            public string OutlookID;
            [DataMember(Name = "OutlookTicks")]
            public long OutlookTicks;
            [DataMember(Name = "OutlookKind")]
            public int OutlookKind;
            [DataMember(Name = "GoogleID")]
            public string GoogleID;
            [DataMember(Name = "GoogleTicks")]
            public long GoogleTicks;
            [DataMember(Name = "GoogleKind")]
            public int GoogleKind;
        }

        public string OutlookID = string.Empty;
        public DateTime OutlookUpdate = new DateTime(1972, 6, 8);
        public string GoogleID = string.Empty;
        public DateTime GoogleUpdate = new DateTime(1972, 6, 8);

        private readonly string fileName = string.Empty;
        /// <summary>
        /// Only the store object's list is used; entries made by the private constructor keep an
        /// empty one.
        /// </summary>
        private readonly List<SyncronizeState> states = new List<SyncronizeState>();

        /// <summary>
        /// Loads the pairs of the last sync of this kind from the folder (a path ending in the separator, as Settings.Folder).
        /// </summary>
        public SyncronizeState(SyncronizeStateType type, string folder)
        {
            fileName = folder + (type == SyncronizeStateType.OutllookToGoogele ? "SyncStateCalendar.json" : "SyncStateContacts.json");
            try
            {
                if (File.Exists(fileName))
                {
                    // A file holding JSON null makes this loop throw, and the catch turns that
                    // into an empty state.
                    foreach (SyncPair pair in DeSerializeJson.DeserializeJson<List<SyncPair>>(fileName))
                    {
                        states.Add(new SyncronizeState(pair.OutlookID, new DateTime(pair.OutlookTicks, (DateTimeKind)pair.OutlookKind),
                            pair.GoogleID, new DateTime(pair.GoogleTicks, (DateTimeKind)pair.GoogleKind)));
                    }
                }
            }
            catch (Exception ex)
            {
                // A partly read file is dropped whole, so no half list guides the sync.
                states.Clear();
                Logging.Add(ex, "SyncronizeState::SyncronizeState()", "Error reading the state of the last sync; all items are compared anew.", fileName, MessageType.Error);
            }
        }

        private SyncronizeState(string outlookID, DateTime outlookUpdate, string googleID, DateTime googleUpdate)
        {
            OutlookID = outlookID;
            OutlookUpdate = outlookUpdate;
            GoogleID = googleID;
            GoogleUpdate = googleUpdate;
        }

        public List<SyncronizeState> GetSyncStates()
        {
            // A copy of the list, so callers may change the store while iterating it; the entries
            // are shared, so changing their fields changes the store.
            return new List<SyncronizeState>(states);
        }

        public void Add(string outlookID, DateTime outlookUpdate, string googleID, DateTime googleUpdate, string text, string detail)
        {
            // Add checks for no duplicate; a second Add with the same IDs makes a second pair, and
            // the ID lookups then return the first.
            states.Add(new SyncronizeState(outlookID, outlookUpdate, googleID, googleUpdate));
            Logging.Add(null, "SyncronizeState::Add()", text, detail, MessageType.Debug);
        }

        public void Update(string outlookID, DateTime outlookUpdate, string googleID, DateTime googleUpdate)
        {
            // Matching needs both IDs: if either ID changed, a new pair is appended and the old
            // one stays until Delete removes it.
            SyncronizeState state = states.Find(p => p.OutlookID == outlookID && p.GoogleID == googleID);
            if (state == null)
            {
                states.Add(new SyncronizeState(outlookID, outlookUpdate, googleID, googleUpdate));
                return;
            }
            state.OutlookUpdate = outlookUpdate;
            state.GoogleUpdate = googleUpdate;
        }

        /// <summary>
        /// Removes the pairs holding this id, Outlook's or Google's.
        /// </summary>
        public void Delete(string id)
        {
            // One call may remove several pairs, e.g. every pair that shares a Google ID.
            states.RemoveAll(p => p.OutlookID == id || p.GoogleID == id);
        }

        public string GetGoogleID(string outlookID)
        {
            // Returns null when no pair holds the ID; with several, the first one added wins.
            return states.Find(p => p.OutlookID == outlookID)?.GoogleID;
        }

        public string GetOutlookID(string googleID)
        {
            return states.Find(p => p.GoogleID == googleID)?.OutlookID;
        }

        public void WriteSerilizationState()
        {
            try
            {
                // The whole list replaces the file on each call; nothing reaches disk before this.
                List<SyncPair> pairs = states.ConvertAll(p => new SyncPair()
                {
                    OutlookID = p.OutlookID,
                    OutlookTicks = p.OutlookUpdate.Ticks,
                    OutlookKind = (int)p.OutlookUpdate.Kind,
                    GoogleID = p.GoogleID,
                    GoogleTicks = p.GoogleUpdate.Ticks,
                    GoogleKind = (int)p.GoogleUpdate.Kind
                });
                Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                File.WriteAllText(fileName, new DeSerializeJson().SerializeJsonString(pairs));
            }
            catch (Exception ex)
            {
                // A failed write is only logged; the caller is not told.
                Logging.Add(ex, "SyncronizeState::WriteSerilizationState()", "Error writing the state of the sync.", fileName, MessageType.Error);
            }
        }
    }
}
