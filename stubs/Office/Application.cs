// Stands in for Outlook itself (Microsoft.Office.Interop.Outlook: Application, NameSpace, Stores, Store, Folders,
// MAPIFolder/Folder, Items). The stores live in memory, loaded from one JSON data file and written back after every
// change (Save, Delete, Move of an item, a new folder) and by Save. A new data file starts with the default store
// "Outlook" holding the default folders Calendar, Contacts and Deleted Items; full folder paths read "\\Outlook\Calendar".
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Loads the stores from the JSON data file, or builds the default store when there is none,
    /// and links every folder and item back to its store and parent folder. Save rewrites the whole
    /// file. Lock guards the in-memory data for the folder and item classes below. Reads through
    /// Items and GetItemFromID hand out copies, so a change reaches the stored data only when the
    /// item is saved, unlike Outlook's live item objects. Each Application here is one data file,
    /// and the profile is named after that file.
    /// </summary>
    public class Application
    {
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            Formatting = Formatting.Indented,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            Converters = { new StringEnumConverter() }
        };

        private readonly string _DataFile;
        private readonly StoreFile _Data;
        private readonly NameSpace _Session;
        internal readonly object Lock = new object();

        /// <summary>
        /// Opens the stores of a data file; a missing file is created with the default store.
        /// </summary>
        public Application(string dataFile)
        {
            _DataFile = Path.GetFullPath(dataFile);
            if (File.Exists(_DataFile))
            {
                _Data = JsonConvert.DeserializeObject<StoreFile>(File.ReadAllText(_DataFile), JsonSettings);
            }
            else
            {
                _Data = new StoreFile();
                Store store = new Store("Outlook");
                store.Root.SubFolders.Add(new Folder("Calendar", OlDefaultFolders.olFolderCalendar));
                store.Root.SubFolders.Add(new Folder("Contacts", OlDefaultFolders.olFolderContacts));
                store.Root.SubFolders.Add(new Folder("Deleted Items", OlDefaultFolders.olFolderDeletedItems));
                _Data.Stores.Add(store);
            }
            foreach (Store store in _Data.Stores)
            {
                store.Link(this);
            }
            _Session = new NameSpace(this, Path.GetFileNameWithoutExtension(_DataFile));
            Save();
        }

        internal List<Store> StoreList
        {
            get { return _Data.Stores; }
        }

        public NameSpace Session
        {
            get { return _Session; }
        }

        public LanguageSettings LanguageSettings
        {
            get { return new LanguageSettings(); }
        }

        public NameSpace GetNamespace(string type)
        {
            // Any type string gives the session here, while Outlook supports only "MAPI".
            return _Session;
        }

        /// <summary>
        /// A new item outside any folder; contacts and appointments go into the default folder of their kind on Save.
        /// </summary>
        public object CreateItem(OlItemType itemType)
        {
            return _Session.GetDefaultFolder(itemType == OlItemType.olContactItem ? OlDefaultFolders.olFolderContacts : OlDefaultFolders.olFolderCalendar).Items.Add(itemType);
        }

        /// <summary>
        /// Writes the data file.
        /// </summary>
        public void Save()
        {
            lock (Lock)
            {
                File.WriteAllText(_DataFile, JsonConvert.SerializeObject(_Data, JsonSettings));
            }
        }

        /// <summary>
        /// The folder holding the item with this EntryID, in any store, or null.
        /// </summary>
        internal MAPIFolder FindItemFolder(string entryID)
        {
            if (string.IsNullOrEmpty(entryID)) return null;
            foreach (Store store in _Data.Stores)
            {
                MAPIFolder folder = store.Root.AllFolders().FirstOrDefault(p => p.StoredItems().Any(i => i.EntryID == entryID));
                if (folder != null) return folder;
            }
            return null;
        }

        private class StoreFile
        {
            public List<Store> Stores = new List<Store>();
        }
    }

    public class NameSpace
    {
        private readonly Application _Application;
        private readonly string _ProfileName;

        internal NameSpace(Application application, string profileName)
        {
            _Application = application;
            _ProfileName = profileName;
        }

        public Stores Stores
        {
            get { return new Stores(_Application.StoreList); }
        }

        public Store DefaultStore
        {
            get { return _Application.StoreList[0]; }
        }

        /// <summary>
        /// The stores' root folders.
        /// </summary>
        public Folders Folders
        {
            get { return new Folders(null, _Application.StoreList.Select(p => p.Root).ToList()); }
        }

        public string CurrentProfileName
        {
            get { return _ProfileName; }
        }

        /// <summary>
        /// The profile's user, an SMTP (not an Exchange) account.
        /// </summary>
        public Recipient CurrentUser
        {
            // The current user here is the operating-system user name, not the profile's mail
            // account as in Outlook.
            get { return new Recipient(_Application, Environment.UserName); }
        }

        public Recipient CreateRecipient(string recipientName)
        {
            return new Recipient(_Application, recipientName);
        }

        public MAPIFolder GetSharedDefaultFolder(Recipient recipient, OlDefaultFolders folderType)
        {
            // Always throws in this stub, whereas Outlook opens another user's default folder when
            // the profile has an Exchange account.
            throw new COMException("Shared folders need an Exchange account; this profile has none.");
        }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders folderType)
        {
            return DefaultStore.GetDefaultFolder(folderType);
        }

        /// <summary>
        /// The item with this EntryID, found in any store.
        /// </summary>
        public object GetItemFromID(string entryIDItem, object entryIDStore = null)
        {
            lock (_Application.Lock)
            {
                MAPIFolder folder = _Application.FindItemFolder(entryIDItem);
                if (folder == null) throw new COMException("The item with the ID '" + entryIDItem + "' was not found.");
                ItemBase item = folder.StoredItems().First(p => p.EntryID == entryIDItem).Copy();
                item.Folder = folder;
                return item;
            }
        }
    }

    public class Stores : IEnumerable
    {
        private readonly List<Store> _Stores;

        internal Stores(List<Store> stores)
        {
            _Stores = stores;
        }

        public IEnumerator GetEnumerator()
        {
            return _Stores.GetEnumerator();
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class Store
    {
        [JsonProperty("DisplayName")]
        private string _DisplayName;
        [JsonProperty("Root")]
        internal Folder Root;
        internal Application Application;

        private Store()
        {
        }

        internal Store(string displayName)
        {
            _DisplayName = displayName;
            Root = new Folder(displayName, null);
        }

        public string DisplayName
        {
            get { return _DisplayName; }
        }

        internal void Link(Application application)
        {
            Application = application;
            Root.Link(this, null);
        }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders folderType)
        {
            MAPIFolder folder = Root.AllFolders().FirstOrDefault(p => p.DefaultFolder == folderType);
            if (folder == null) throw new COMException("The store '" + _DisplayName + "' has no default folder " + folderType.ToString() + ".");
            return folder;
        }
    }

    public class Folders : IEnumerable
    {
        private readonly MAPIFolder _Parent;
        private readonly List<Folder> _Folders;

        internal Folders(MAPIFolder parent, List<Folder> folders)
        {
            _Parent = parent;
            _Folders = folders;
        }

        /// <summary>
        /// A new subfolder holding items of the parent's kind.
        /// </summary>
        public MAPIFolder Add(string name)
        {
            if (_Parent == null) throw new COMException("A store can't be added here.");
            Folder folder = new Folder(name, null);
            lock (_Parent.Store.Application.Lock)
            {
                if (_Folders.Any(p => p.Name == name)) throw new COMException("The folder '" + name + "' already exists.");
                _Folders.Add(folder);
                folder.Link(_Parent.Store, _Parent);
                _Parent.Store.Application.Save();
            }
            return folder;
        }

        public IEnumerator GetEnumerator()
        {
            return _Folders.ToList().GetEnumerator();
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class MAPIFolder
    {
        [JsonProperty("Name", Order = -2)]
        private string _Name;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        internal OlDefaultFolders? DefaultFolder;
        [JsonProperty("Folders")]
        internal List<Folder> SubFolders = new List<Folder>();
        [JsonProperty]
        internal List<AppointmentItem> Appointments = new List<AppointmentItem>();
        [JsonProperty]
        internal List<ContactItem> Contacts = new List<ContactItem>();
        private MAPIFolder _ParentFolder;
        internal Store Store;

        internal MAPIFolder()
        {
        }

        internal MAPIFolder(string name, OlDefaultFolders? defaultFolder)
        {
            _Name = name;
            DefaultFolder = defaultFolder;
        }

        public string Name
        {
            get { return _Name; }
        }

        public string FullFolderPath
        {
            get { return (_ParentFolder == null ? "\\\\" : _ParentFolder.FullFolderPath + "\\") + _Name; }
        }

        public string FolderPath
        {
            get { return FullFolderPath; }
        }

        public Folders Folders
        {
            get { return new Folders(this, SubFolders); }
        }

        public Items Items
        {
            get { return new Items(this); }
        }

        /// <summary>
        /// Shows the folder's items in a window.
        /// </summary>
        public void Display()
        {
            IEnumerable<string> lines;
            lock (Store.Application.Lock)
            {
                lines = Appointments.Select(p => p.Start.ToString("yyyy-MM-dd HH:mm") + "  " + p.Subject).Concat(Contacts.Select(p => p.FullName)).ToList();
            }
            Window.Show(FullFolderPath, string.Join("\r\n", lines), false);
        }

        internal void Link(Store store, MAPIFolder parentFolder)
        {
            Store = store;
            _ParentFolder = parentFolder;
            foreach (Folder folder in SubFolders)
            {
                folder.Link(store, this);
            }
            foreach (ItemBase item in StoredItems())
            {
                item.Folder = this;
            }
        }

        internal IEnumerable<MAPIFolder> AllFolders()
        {
            return new[] { this }.Concat(SubFolders.SelectMany(p => p.AllFolders()));
        }

        internal IEnumerable<ItemBase> StoredItems()
        {
            return Appointments.Cast<ItemBase>().Concat(Contacts);
        }

        internal IList ListFor(ItemBase item)
        {
            return item is AppointmentItem ? (IList)Appointments : Contacts;
        }
    }

    public class Folder : MAPIFolder
    {
        private Folder()
        {
        }

        internal Folder(string name, OlDefaultFolders? defaultFolder)
            : base(name, defaultFolder)
        {
        }
    }

    /// <summary>
    /// A folder's saved items, appointments first; each read hands out the item as saved.
    /// </summary>
    public class Items : IEnumerable
    {
        private readonly MAPIFolder _Folder;

        internal Items(MAPIFolder folder)
        {
            _Folder = folder;
        }

        public int Count
        {
            get
            {
                lock (_Folder.Store.Application.Lock)
                {
                    return _Folder.Appointments.Count + _Folder.Contacts.Count;
                }
            }
        }

        /// <summary>
        /// The item at a 1-based index.
        /// </summary>
        public object this[int index]
        {
            get
            {
                lock (_Folder.Store.Application.Lock)
                {
                    if (index < 1 || index > _Folder.Appointments.Count + _Folder.Contacts.Count) throw new COMException("Array index out of bounds.");
                    ItemBase item = index <= _Folder.Appointments.Count ? _Folder.Appointments[index - 1] : (ItemBase)_Folder.Contacts[index - 1 - _Folder.Appointments.Count];
                    return item.Copy();
                }
            }
        }

        /// <summary>
        /// A new item of this folder, stored in it by Save.
        /// </summary>
        public dynamic Add(OlItemType type)
        {
            switch (type)
            {
                case OlItemType.olAppointmentItem:
                    return new AppointmentItem(_Folder);
                case OlItemType.olContactItem:
                    return new ContactItem(_Folder);
                default:
                    // Every other item type gives a MailItem in this stub, whereas Outlook creates
                    // an item of the kind asked for.
                    return new MailItem();
            }
        }

        public IEnumerator GetEnumerator()
        {
            lock (_Folder.Store.Application.Lock)
            {
                return _Folder.StoredItems().Select(p => p.Copy()).ToList().GetEnumerator();
            }
        }
    }

    /// <summary>
    /// The plain window in which the stand-in shows a folder or a mail.
    /// </summary>
    internal static class Window
    {
        internal static void Show(string title, string text, bool modal)
        {
            Form form = new Form() { Text = title, Width = 600, Height = 400 };
            form.Controls.Add(new TextBox() { Text = text, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill });
            if (modal)
            {
                form.ShowDialog();
                form.Dispose();
            }
            else
            {
                form.Show();
            }
        }
    }
}
