/*
 * Wraps an Outlook application's session to list its stores, find a store by display name or by a
 * folder path, read the default store, and flatten a folder tree into a list. Every method reads
 * the session through the application passed to the constructor.
 */
using DraviBex.Common;
using Outlook = Microsoft.Office.Interop.Outlook;
using System.Collections.Generic;

namespace DraviBex.Outlook2013 {
	public class OutlookBasics {
		private Outlook.Application _Application = null;
		
		public OutlookBasics(Outlook.Application application) {
			_Application = application;
		}

		public List<string> GetStores() {
			List<string> returnList = new List<string>();
			var stores = _Application.Session.Stores;
			if (stores == null) {
				Logging.Add(null, "OutlookBasics::GetStores()", "Get stores error.", MessageType.error);
				return returnList;
			}

			// Null stores and stores with an empty display name are skipped, so the list may be
			// empty.
			foreach (Outlook.Store store in stores) {
				if (store == null) continue;
				string dispName = store.DisplayName;
				if (string.IsNullOrEmpty(dispName)) continue;
				returnList.Add(store.DisplayName);
			}
			return returnList;
		}

		public Outlook.Store GetStore(string displayName) {
			foreach (Outlook.Store store in _Application.Session.Stores) {
				if (store == null) continue;
				// The comparison is ordinal and case-sensitive, and the first match is returned;
				// null means no store has that name.
				if (store.DisplayName == displayName) return store;
			}
			return null;

		}

		/// <summary>
		/// Returns a store name from a full path.
		/// </summary>
		public string GetStoreNameFromFullPath(string fullpath) {
			string storeName = fullpath.TrimStart('\\');
			// For \\Mailbox\Inbox the search from index 3 finds the backslash at 9, so
			// Substring(2, 7) gives "Mailbox"; with no later backslash the whole path minus
			// leading backslashes is used.
			int index = fullpath.IndexOf("\\", 3);
			if (index > 0) storeName = fullpath.Substring(2, index - 2);
			return storeName;
		}

		/// <summary>
		/// Returns an Outlook Store object from a full path.
		/// </summary>
		public Outlook.Store GetStoreFromFullPath(string fullpath) {
			string storeName = fullpath.TrimStart('\\');
			int index = fullpath.IndexOf("\\", 3);
			if (index > 0) storeName = fullpath.Substring(2, index - 2);
			return GetStore(storeName);
		}

		public Outlook.Store GetDefaultStore() {
			Outlook.Store store = null;
			try {
				store = _Application.Session.DefaultStore;
			} catch (System.Exception ex) {
				Logging.Add(ex, "OutlookBasics::GetDefaultStore()", "Get default store error.", MessageType.error);
			}
			return store;
		}

		public string GetDefaultStoreDisplayName() {
			// "?" is returned when there is no default store or reading its name fails.
			string strName = "?";
			try {
				Outlook.Store defstore = GetDefaultStore();
				if (defstore != null) strName = defstore.DisplayName;
			} catch (System.Exception ex) {
				Logging.Add(ex, "OutlookBasics::GetDefaultStoreDisplayName()", "Get displayname error.", MessageType.error);
			}
			return strName;
		}

		public List<Outlook.MAPIFolder> GetFolders(Outlook.MAPIFolder folder) {
			// The folder itself comes first, then each subfolder followed by its descendants, in
			// depth-first order.
			List<Outlook.MAPIFolder> returnFolders = new List<Outlook.MAPIFolder>() { folder };
			foreach (Outlook.MAPIFolder fld in folder.Folders) {
				if (fld != null) returnFolders.AddRange(GetFolders(fld));
			}
			return returnFolders;
		}

	}
}
