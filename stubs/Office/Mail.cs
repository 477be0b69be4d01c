// Stands in for Outlook's mail and address book (Microsoft.Office.Interop.Outlook: _MailItem, MailItem, Recipient,
// AddressEntry, ExchangeUser). The profile is an SMTP account: there is no Exchange directory, a recipient resolves
// against the stores' contacts, a mail is shown in a plain window.
using System;
using System.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public interface _MailItem
    {
        string To { get; set; }
        string Subject { get; set; }
        string Body { get; set; }
        void Display(bool Modal = false);
    }

    public class MailItem : _MailItem
    {
        internal MailItem()
        {
        }

        public string To { get; set; } = string.Empty;

        public string Subject { get; set; } = string.Empty;

        public string Body { get; set; } = string.Empty;

        /// <summary>
        /// Shows the mail in a window; modal: until the window is closed.
        /// </summary>
        public void Display(bool Modal = false)
        {
            Window.Show(Subject, "To: " + To + "\r\nSubject: " + Subject + "\r\n\r\n" + Body, Modal);
        }
    }

    public class Recipient
    {
        private readonly Application _Application;
        private readonly string _Name;

        internal Recipient(Application application, string name)
        {
            _Application = application;
            _Name = name;
        }

        public AddressEntry AddressEntry
        {
            get { return new AddressEntry(); }
        }

        /// <summary>
        /// True when a contact of any store has this name or e-mail address.
        /// </summary>
        public bool Resolve()
        {
            lock (_Application.Lock)
            {
                // Only exact, case-sensitive equality against contact fields is tried here.
                // Outlook's own Resolve also matches partial names through its address lists.
                return _Application.StoreList.SelectMany(p => p.Root.AllFolders()).SelectMany(p => p.Contacts)
                    .Any(p => p.FullName == _Name || p.Email1Address == _Name || p.Email2Address == _Name || p.Email3Address == _Name);
            }
        }
    }

    public class AddressEntry
    {
        internal AddressEntry()
        {
        }

        /// <summary>
        /// "SMTP"; Exchange entries would be "EX".
        /// </summary>
        public string Type
        {
            get { return "SMTP"; }
        }

        /// <summary>
        /// Null: the entry is no Exchange user.
        /// </summary>
        public ExchangeUser GetExchangeUser()
        {
            return null;
        }
    }

    /// <summary>
    /// An Exchange directory user; the stand-in has no directory, so none is ever handed out.
    /// </summary>
    public class ExchangeUser
    {
        private ExchangeUser()
        {
        }

        public string Name { get; }

        public ExchangeUser GetExchangeUserManager()
        {
            return null;
        }
    }
}
