/*
 * Connects to a Google account and lets the rest of the program read, create, update and delete
 * its contacts as ContactItem objects. Connect must succeed first: it gets an OAuth credential
 * from the Google class, copies its tokens into a ContactsRequest, and the methods that talk to
 * the service then all go through that shared request. Contacts read from the service pass through
 * CovertGoogleContact2ContactItem. Create and Update map a ContactItem's fields the other way, and
 * the two relationship lookups translate kinds to and from rel URIs. Both also put a contact with
 * no group into the default group, creating the group first if it is missing. Most failures are
 * logged and become null, false, an empty list or a sentinel date instead of an exception.
 */
using DraviBex.Common;
using Google.Contacts;
using Google.GData.Client;
using Google.GData.Contacts;
using Google.GData.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;


namespace DraviBex.Google
{
    /// <summary>
    /// Holds one authorised contacts session per instance; the account name in the settings is also
    /// used to build every per-contact and group feed address.
    /// </summary>
    public class GoogleContact
    {
        /// <summary>
        /// Stays null until Connect succeeds; any call made before then fails inside its try block
        /// and is only logged.
        /// </summary>
        private ContactsRequest contactsRequest;
        /// <summary>
        /// Application name sent with every request through RequestSettings.
        /// </summary>
        private string _AppName = "DraviBexs";
        /// <summary>
        /// Title of the group that Create and Update add a contact to when it has no group
        /// membership; the group lookups compare titles exactly, case included.
        /// </summary>
        private string DefaultGroupName = "System Group: My Contacts";
        /// <summary>
        /// Replaced by the constructor argument, so this default instance only exists until
        /// construction finishes.
        /// </summary>
        private Settings _Settings = new Settings();

        /// <summary>
        /// The settings supply the account name used in feed addresses and the SynchronizeConNumber
        /// limit read by GetAllContactItems.
        /// </summary>
        public GoogleContact(Settings settings)
        {
            _Settings = settings;
        }

        /// <summary>
        /// Returns true only when a credential was obtained and the contacts request was built; a
        /// null credential or any exception gives false, and contactsRequest then keeps its
        /// previous value.
        /// </summary>
        public bool Connect()
        {
            try
            {
                Google GoogleAccount = new Google();
                var credential = GoogleAccount.Connect(_Settings.GoogleAccount);
                if (credential != null)
                {
                    global::Google.Apis.Services.BaseClientService.Initializer initializer = new global::Google.Apis.Services.BaseClientService.Initializer();
                    initializer.HttpClientInitializer = credential;
                    initializer.ApplicationName = this._AppName;

                    // The GData contacts client takes OAuth2Parameters rather than the credential
                    // object, so the current access and refresh tokens are copied across.
                    OAuth2Parameters parameters = new OAuth2Parameters();
                    parameters.AccessToken = credential.Token.AccessToken;
                    parameters.RefreshToken = credential.Token.RefreshToken;
                    RequestSettings rs = new RequestSettings(_AppName, parameters);
                    // Every later call in this class uses this request, so reconnecting replaces
                    // the session for all of them at once.
                    contactsRequest = new ContactsRequest(rs);

                }
                else return false;
            }
            catch (GDataRequestException GDataException)
            {
                // The GData-specific handler comes before the general one, because C# does not
                // allow a specific catch after a catch of Exception; it adds the server's response
                // text to the log.
                Logging.Add(GDataException, "GoogleContact::ConnectCalendar2", "GDataRequestException-Error authorization account", "Account: " + _Settings.GoogleAccount + " Response String: " + GDataException.ResponseString, MessageType.Error);
                return false;
            }
            catch (Exception e)
            {
                Logging.Add(e, "GoogleContact::ConnectCalendar1", "Error authorization account.", "Account: " + _Settings.GoogleAccount, MessageType.Error);
                return false;

            }
            return true;
        }

        /// <summary>
        /// Turns a relationship kind into the rel URI that GData uses for emails, phones and
        /// addresses. Kinds with no case of their own, such as other or none, fall to the default
        /// and become home, so other is written out as home and comes back as home through
        /// GetRelationShipByString.
        /// </summary>
        private string GetRelationShip(DraviBex.Common.CIRelationShip relationship)
        {
            // Every branch overwrites this start value, so the switch alone decides the result.
            string ri = "http://schemas.google.com/g/2005#home";
            switch (relationship)
            {
                case Common.CIRelationShip.assistant:
                    ri = "http://schemas.google.com/g/2005#assistant";
                    break;
                case Common.CIRelationShip.work:
                    ri = "http://schemas.google.com/g/2005#work";
                    break;
                case Common.CIRelationShip.work_mobile:
                    ri = "http://schemas.google.com/g/2005#work_mobile";
                    break;
                case Common.CIRelationShip.callback:
                    ri = "http://schemas.google.com/g/2005#callback";
                    break;
                case Common.CIRelationShip.car:
                    ri = "http://schemas.google.com/g/2005#car";
                    break;
                case Common.CIRelationShip.company_main:
                    ri = "http://schemas.google.com/g/2005#company_main";
                    break;
                // general has no URI of its own here and is sent as home.
                case Common.CIRelationShip.general:
                case Common.CIRelationShip.home:
                    ri = "http://schemas.google.com/g/2005#home";
                    break;
                case Common.CIRelationShip.main:
                    ri = "http://schemas.google.com/g/2005#main";
                    break;
                case Common.CIRelationShip.mobile:
                    ri = "http://schemas.google.com/g/2005#mobile";
                    break;
                case Common.CIRelationShip.radio:
                    ri = "http://schemas.google.com/g/2005#radio";
                    break;
                case Common.CIRelationShip.telex:
                    ri = "http://schemas.google.com/g/2005#telex";
                    break;
                case Common.CIRelationShip.tty_tdd:
                    ri = "http://schemas.google.com/g/2005#tty_tdd";
                    break;
                default:
                    ri = "http://schemas.google.com/g/2005#home";
                    break;
            }
            return ri;
        }

        /// <summary>
        /// Reverse of GetRelationShip. An unknown rel, and a null one, since a null string switch
        /// falls to default, gives none; both the general and the home URI give home, and other is
        /// matched here even though GetRelationShip never writes it.
        /// </summary>
        private DraviBex.Common.CIRelationShip GetRelationShipByString(string relationship)
        {
            DraviBex.Common.CIRelationShip ri = DraviBex.Common.CIRelationShip.none;
            switch (relationship)
            {
                case "http://schemas.google.com/g/2005#assistant":
                    ri = Common.CIRelationShip.assistant;
                    break;
                case "http://schemas.google.com/g/2005#work":
                    ri = Common.CIRelationShip.work;
                    break;
                case "http://schemas.google.com/g/2005#work_mobile":
                    ri = Common.CIRelationShip.work_mobile;
                    break;
                case "http://schemas.google.com/g/2005#callback":
                    ri = Common.CIRelationShip.callback;
                    break;
                case "http://schemas.google.com/g/2005#car":
                    ri = Common.CIRelationShip.car;
                    break;
                case "http://schemas.google.com/g/2005#company_main":
                    ri = Common.CIRelationShip.company_main;
                    break;
                case "http://schemas.google.com/g/2005#general":
                case "http://schemas.google.com/g/2005#home":
                    ri = Common.CIRelationShip.home;
                    break;
                case "http://schemas.google.com/g/2005#main":
                    ri = Common.CIRelationShip.main;
                    break;
                case "http://schemas.google.com/g/2005#mobile":
                    ri = Common.CIRelationShip.mobile;
                    break;
                case "http://schemas.google.com/g/2005#other":
                    ri = Common.CIRelationShip.other;
                    break;
                case "http://schemas.google.com/g/2005#radio":
                    ri = Common.CIRelationShip.radio;
                    break;
                case "http://schemas.google.com/g/2005#telex":
                    ri = Common.CIRelationShip.telex;
                    break;
                case "http://schemas.google.com/g/2005#tty_tdd":
                    ri = Common.CIRelationShip.tty_tdd;
                    break;
                default:
                    break;
            }
            return ri;
        }

        /// <summary>
        /// Get all google contact items, repeating the query the given number of times
        /// </summary>
        public List<DraviBex.Common.ContactItem> GetAllContactItem(int number)
        {
            // Runs GetAllContactItems number times and merges the results by ID, so entries
            // missing from an earlier pass can still be collected; number 0 or less gives an empty
            // list. Example: with number 3, pass 0 returns A and B and pass 1 returns A, B and C,
            // so only C is added and it is logged as a late delivery for pass 1.
            List<DraviBex.Common.ContactItem> cis = new List<DraviBex.Common.ContactItem>();

            for (int i = 0; i < number; i++)
            {
                var newCis = GetAllContactItems();
                foreach (var ci in newCis)
                {
                    // Linear search per contact, so the cost grows with the square of the list
                    // size; the first copy of an ID wins and later copies are ignored.
                    if (cis.Find(p => p.ID == ci.ID) == null)
                    {
                        cis.Add(ci);
                        // Only passes after the first can turn up late entries, so pass 0 never
                        // logs.
                        if (i>0) Logging.Add(null, "", "Late delivery " + i + " Name: " + ci.GivenName +", " + ci.FamilyName, MessageType.Debug);
                    }
                    
                }
            }
            Logging.Add(null, "GoogleContact::GetAllContactItems()", cis.Count + " Google contact items found.", MessageType.Debug);
            return cis;
        }

        /// <summary>
        /// Retrieve all google contact items
        /// </summary>
        public List<DraviBex.Common.ContactItem> GetAllContactItems()
        {
            // Fetches one page of the account's default contacts feed from the first entry and
            // converts it, keeping at most about SynchronizeConNumber items. Errors in a single
            // contact skip only that contact, while a request error returns whatever was gathered
            // so far, usually an empty list.
            List<DraviBex.Common.ContactItem> cis = new List<DraviBex.Common.ContactItem>();
            // Holds the current contact's name only for the log message if its conversion throws.
            string SaveName = string.Empty;
               
            try
            {
                var query = new ContactsQuery(ContactsQuery.CreateContactsUri("default"));
                // The limit falls back to 250 when the setting is absent.
                int synCon = _Settings.GetInt(Key.SynchronizeConNumber, 250);
                // Asks for five entries more than the limit but stays under 10000. Example: 250
                // requests 255, while 9995 would give 10000 and so requests 9999.
                if (synCon + 5 < 10000) query.NumberToRetrieve = synCon + 5; else query.NumberToRetrieve = 9999;
                query.StartIndex = 1;
                // Only one page is requested, so contacts past the requested count are never seen
                // here.
                var feed = contactsRequest.Get<global::Google.Contacts.Contact>(query);
                if (feed.Entries != null && feed.Entries.Count() > 0)
                {
                    foreach (global::Google.Contacts.Contact contact in feed.Entries)
                    {
                        try
                        {
                            // Reset for each contact so a failure logs this contact's name and not
                            // the last one's.
                            SaveName = string.Empty;
                            if (contact.Name!=null)
                            {
                                // Builds the log name as "Family;Given", leaving out any empty
                                // part.
                                if (!string.IsNullOrEmpty(contact.Name.FamilyName)) SaveName += contact.Name.FamilyName + ";";
                                if (!string.IsNullOrEmpty(contact.Name.GivenName)) SaveName += contact.Name.GivenName;
                                // A contact without a Name is logged as a warning and not added.
                                if (cis.Count<=synCon)
                                cis.Add(CovertGoogleContact2ContactItem(contact));
                            }
                            else
                            {
                                Logging.Add(null,"","Kein Name für ID: " + contact.Id,MessageType.Warning);
                            }
                            
                            // Stops once the list reaches the limit. Example: with 250, the loop
                            // breaks right after the 250th contact is added and logs a warning,
                            // even if the feed held more.
                            if (cis.Count >= synCon)
                            {
                                Logging.Add(null, "GoogleContact::GetAllContactItems()", "Warning: max number of Google contact items (" + synCon + ") reached.", MessageType.Warning);
                                break;
                            }
                        }
                        catch (Exception e)
                        {
                            // Logged only at debug level, and the loop goes on with the next
                            // contact.
                            Logging.Add(e, "GoogleContacts::GetAllContactItems1", "Bad settings in contact. Please check all dates in contact.", "Contact: " + SaveName, MessageType.Debug);
                        }
                    }
                }
            }
            catch (global::Google.GData.Client.GDataRequestException GDataException)
            {
                Logging.Add(GDataException, "GoogleContacts::GetAllContactItems2", "GDataRequestException-Error", " Response String: " + GDataException.ResponseString, MessageType.Error);
            }
            catch (Exception e)
            {
                // Outside the per-contact try, so SaveName shows the last contact reached when
                // this fired.
                Logging.Add(e, "GoogleContacts::GetAllContactItems3", "Bad settings in contact. Please check all dates in contact.", "Contact: " + SaveName, MessageType.Debug);
            }
            return cis;
        }


        /// <summary>
        /// Delete all google contact items
        /// </summary>
        public void DeleteAllContactItem()
        {

            try
            {
                // Lists contacts through the library's default contacts query, then deletes them
                // one at a time.
                var feed = contactsRequest.GetContacts();
                if (feed.Entries != null && feed.Entries.Count() > 0)
                {
                    foreach (global::Google.Contacts.Contact contact in feed.Entries)
                    {
                        // The contact's ID is the text after the last '/' of its entry ID, for
                        // example "x/full/abc" gives "abc". DeleteContactItem logs its own
                        // failures, so one failed delete does not stop the loop.
                        DeleteContactItem(contact.Id.Substring(contact.Id.LastIndexOf(@"/") + 1));
                    }
                }
            }
            catch (global::Google.GData.Client.GDataRequestException GDataException)
            {
                Logging.Add(GDataException, "GoogleContacts::DeleteAllContactItem2", "GDataRequestException-Error", "Response string: " + GDataException.ResponseString, MessageType.Error);
            }
            catch (Exception e)
            {
                Logging.Add(e, "GoogleContacts::DeleteAllContactItem1", "Error", MessageType.Debug);
            }
        }


        /// <summary>
        /// Get contact by id
        /// </summary>
        public DraviBex.Common.ContactItem GetContactItem(string id)
        {
            try
            {

                // Builds the contact's address in the account's full projection from the account
                // name and the bare ID.
                string resourcePath = "https://www.google.com/m8/feeds/contacts/" + _Settings.GoogleAccount + "/full/" + id;
                var contact = contactsRequest.Retrieve<global::Google.Contacts.Contact>(new Uri(resourcePath));
                return CovertGoogleContact2ContactItem(contact);
            }
            catch (GDataRequestException GDataException)
            {
                // A "Contact not found." reply is an expected outcome and is logged at debug
                // level; every other request error is logged as an error. Both paths return null.
                if (GDataException.ResponseString.Contains("Contact not found."))
                Logging.Add(GDataException, "GoogleContacts::GetContactItem2", "GDataRequestException-Information", " Response string: " + GDataException.ResponseString, MessageType.Debug);
                else
                Logging.Add(GDataException, "GoogleContacts::GetContactItem2", "GDataRequestException-Error", "Response string: " + GDataException.ResponseString, MessageType.Error);


            }
            catch (Exception e)
            {
                Logging.Add(e, "GoogleContacts::GetContactItem1", "Error", MessageType.Debug);
            }
            // Reached only after an exception, so null always means the lookup failed.
            return null;
        }


        /// <summary>
        /// Update contacts to Google Contacts
        /// </summary>
        public DateTime Update(string id, DraviBex.Common.ContactItem contactItem)
        {
            // Progress marker put into every log message, so a failure shows which part of the
            // update it reached.
            string Step = "0";
            // Failure value: it is returned unchanged unless the server confirms the update, and
            // it is the same date that Create and Update treat as "no birthday".
            DateTime uTime = new DateTime(1972, 6, 8);
            try
            {
                string resourcePath = "https://www.google.com/m8/feeds/contacts/" + _Settings.GoogleAccount + "/full/" + id;
                // Fetches the stored entry first, so the fields this method does not map stay as
                // they were when it is sent back.
                var contact = contactsRequest.Retrieve<global::Google.Contacts.Contact>(new Uri(resourcePath));

                Step = "10";

                //Name
                contact.Name.FullName = contactItem.FamilyName + " " + contactItem.GivenName;
                contact.Name.GivenName = contactItem.GivenName;
                contact.Name.FamilyName = contactItem.FamilyName;

                //Organisation
                contact.Organizations.Clear();
                // The organisation list was just cleared, so the contact ends up with exactly this
                // one organisation and any others are dropped.
                Organization organization = new Organization();
                organization.Name = contactItem.Company;
                organization.Title = contactItem.JobPosition;
                organization.Department = contactItem.Department;
                contact.Organizations.Add(organization);

                //Birthday
                var birthday = contactItem.Birthday;
                // The sentinel date means the item has no birthday; in that case the stored
                // birthday is left alone and is not cleared.
                if (contactItem.Birthday != new DateTime(1972, 6, 8))
                    contact.ContactEntry.Birthday = contactItem.Birthday.ToString("yyyy-MM-dd");

                //Notes
                contact.Content = contactItem.Notes;

                Step = "20";
                #region Emails
                // Removal happens in two phases: collect addresses the item no longer has, then
                // remove them, so the indexed loop is not walking a list that is shrinking.
                List<global::Google.GData.Extensions.EMail> deleteList = new List<EMail>();
                if (contact.Emails != null)
                    for (int i = 0; i < contact.Emails.Count; i++)
                    {
                        try
                        {
                            var eM = contact.Emails[i];
                            // Matches by exact address text, so a change in case or spacing counts
                            // as a different address, which is removed and added again.
                            if ((eM != null) && (contactItem.Emails.Find(p => p.Email == eM.Address)) == null)
                            {

                                deleteList.Add(eM);
                            }
                        }
                        catch
                        {
                            // One unreadable email entry is logged and skipped, and the rest are
                            // still checked.
                            Logging.Add(null, "GoogleContact::Update4", "updating contact email converting issue " + contactItem.AsString() + " [" + Step + "]", "", MessageType.Warning);
                        }
                    }

                Step = "25";
                foreach (var contactDelete in deleteList)
                {
                    contact.Emails.Remove(contactDelete);
                }

                Step = "30";
                // Then every email of the item that the contact lacks is added; ones that match
                // keep their stored settings.
                foreach (DraviBex.Common.CoIEmail ciEmail in contactItem.Emails)
                {
                    Step = "31";
                    var emailFound = false;
                    if (contact.Emails != null)
                        for (int i = 0; i < contact.Emails.Count; i++)
                        {
                            try
                            {
                                var eM = contact.Emails[i];
                                if ((eM != null) && (!string.IsNullOrEmpty(eM.Address)) && (eM.Address == ciEmail.Email))
                                {
                                    emailFound = true;
                                    // A custom label is left untouched; only an entry without a
                                    // label gets its rel set from the item's relationship.
                                    if (string.IsNullOrEmpty(eM.Label)) eM.Rel = GetRelationShip(ciEmail.RelationShip);
                                }
                            }
                            catch
                            {
                                Logging.Add(null, "GoogleContact::Update5", "updating contact email converting issue. [" + Step + "]", contactItem.AsString(), MessageType.Warning);
                            }
                        }
                    Step = "32";
                    if (!emailFound)
                    {
                        // New addresses are never marked primary, so an existing primary flag
                        // stays where it is.
                        contact.Emails.Add(new global::Google.GData.Extensions.EMail
                        {
                            Primary = false,
                            Rel = GetRelationShip(ciEmail.RelationShip),
                            Address = ciEmail.Email,
                        });
                    }
                }
                #endregion

                Step = "40";
                #region Phone Numbers
                // Phone numbers follow the same collect, remove, then add pattern as emails.
                List<global::Google.GData.Extensions.PhoneNumber> deleteListP = new List<global::Google.GData.Extensions.PhoneNumber>();
                if (contact.Phonenumbers != null)
                    foreach (var phoneNumber in contact.Phonenumbers)
                    {
                        // The foreach only reads the list, because removal is deferred to the next
                        // loop. Matching is by exact text, so "0123 456" and "0123456" count as
                        // different numbers.
                        if ((contactItem.Phones.Find(p => p.PhoneNumber == phoneNumber.Value)) == null)
                        {
                            deleteListP.Add(phoneNumber);
                        }
                    }

                Step = "45";
                foreach (var contactDeleteP in deleteListP)
                {
                    contact.Phonenumbers.Remove(contactDeleteP);
                }

                Step = "50";
                foreach (DraviBex.Common.CoIPhoneNumber ciPhoneNumber in contactItem.Phones)
                {
                    Step = "51";
                    var phoneNumberFound = false;
                    if (contact.Phonenumbers != null)
                        for (int i = 0; i < contact.Phonenumbers.Count(); i++)
                        {
                            var phoneNumber = contact.Phonenumbers[i];
                            if ((phoneNumber != null) && (!string.IsNullOrEmpty(phoneNumber.Value)) && (phoneNumber.Value == ciPhoneNumber.PhoneNumber))
                            {
                                phoneNumberFound = true;
                                // The relationship goes into the step marker so a failed mapping
                                // shows which kind caused it.
                                Step = "51 (" + ciPhoneNumber.RelationShip.ToString() + ")";
                                // As with emails, a labelled number keeps its label and only
                                // unlabelled ones get a new rel.
                                if (string.IsNullOrEmpty(phoneNumber.Label)) phoneNumber.Rel = GetRelationShip(ciPhoneNumber.RelationShip);
                            }
                        }
                    Step = "52";
                    if (!phoneNumberFound)
                    {
                        contact.Phonenumbers.Add(new global::Google.GData.Extensions.PhoneNumber
                        {
                            Primary = false,
                            Rel = GetRelationShip(ciPhoneNumber.RelationShip),
                            Value = ciPhoneNumber.PhoneNumber
                        });
                    }
                }
                #endregion

                Step = "60";
                #region Adress
                // Addresses are matched by position, not by content. Example: the item has two and
                // the contact three, so addresses 0 and 1 are updated in place and address 2 is
                // removed below; the item has two and the contact one, so address 1 is added as
                // new.
                if (contactItem.Adresses!=null)
                for (int i = 0; i < contactItem.Adresses.Count; i++)
                {
                    var cia = contactItem.Adresses[i];
                    // The PostalAddresses null test short-circuits the count check; any index at
                    // or past the end is appended.
                    if ((contact.PostalAddresses == null) || (contact.PostalAddresses.Count() <= i))
                    {
                        Step = "61";
                        contact.PostalAddresses.Add(CreateNewPostalAdress(cia));
                    }
                    else
                    {
                        Step = "62";
                        if (contact.PostalAddresses.Count() <= i) contact.PostalAddresses.Add(CreateNewPostalAdress(cia));
                        // Only non-empty item fields overwrite, so a field cleared in the item
                        // keeps its old value on the contact.
                        if (!string.IsNullOrEmpty(cia.Street)) contact.PostalAddresses[i].Street = cia.Street;
                        if (!string.IsNullOrEmpty(cia.City)) contact.PostalAddresses[i].City = cia.City;
                        if (!string.IsNullOrEmpty(cia.Region)) contact.PostalAddresses[i].Region = cia.Region;
                        if (!string.IsNullOrEmpty(cia.Postcode)) contact.PostalAddresses[i].Postcode = cia.Postcode;
                        if (!string.IsNullOrEmpty(cia.Country)) contact.PostalAddresses[i].Country = cia.Country;
                    }
                }
                Step = "63";
                // Removes from the end down to the item's count, so the lower indices stay valid
                // while removing.
                for (int i = contact.PostalAddresses.Count - 1; i >= contactItem.Adresses.Count; i--)
                    contact.PostalAddresses.RemoveAt(i);
                #endregion

                Step = "70";
                // Only a contact with no group at all is put into the default group. Each helper
                // call reads the group feed again, so this can take up to three group requests.
                if (contact.GroupMembership.Count==0)
                {
                    // ExistContactGroup also returns false after a lookup error, and
                    // CreateContactGroup is then tried.
                    if (!ExistContactGroup(DefaultGroupName))
                        CreateContactGroup(DefaultGroupName);
                    // The membership's HRef is the group's entry ID; if the group is still not
                    // found it is the empty string.
                    contact.GroupMembership.Add(new GroupMembership()
                    {
                        HRef = ContactGroupHREF(DefaultGroupName)
                    });
                }

                Step = "100";
                // The server's Updated time on the returned entry is what the caller gets as proof
                // of success.
                var updatedContact = contactsRequest.Update(contact);
                uTime = updatedContact.Updated;
            }
            catch (global::Google.GData.Client.GDataVersionConflictException GDataConflictException)
            {
                // Listed before the general request handler so version conflicts get their own log
                // entry.
                Logging.Add(GDataConflictException, "GoogleContact::Update3", "GDataVersionConflictException-Error in updating contact: " + contactItem.AsString() + " [" + Step + "]", " Response String: " + GDataConflictException.ResponseString, MessageType.Error);
            }
            catch (global::Google.GData.Client.GDataRequestException GDataException)
            {
                Logging.Add(GDataException, "GoogleContact::Update2", "GDataRequestException-Error in updating contact. [" + Step + "]", "Item: " + contactItem.AsString() + " Response String: " + GDataException.ResponseString, MessageType.Error);
            }
            catch (Exception e)
            {
                Logging.Add(e, "GoogleContact::Update1", "Error in updating contact. [" + Step + "]", contactItem.AsString(), MessageType.Error);
            }
            return uTime;
        }

        /// <summary>
        /// Builds a new non-primary address with its rel mapped from the relationship. Unlike the
        /// addresses built in Create, it sets no formatted address.
        /// </summary>
        private StructuredPostalAddress CreateNewPostalAdress(CIAdress cia)
        {
            return new StructuredPostalAddress()
            {
                Rel = GetRelationShip(cia.RelationShip),
                Primary=false,
                Street = cia.Street,
                City = cia.City,
                Region = cia.Region,
                Postcode = cia.Postcode,
                Country = cia.Country
            };
        }

        /// <summary>
        /// Create new contact item in Google Contacts
        /// </summary>
        /// <param name="contactItem"></param>
        public DraviBex.Common.ContactItem Create(DraviBex.Common.ContactItem contactItem)
        {
            // Numeric progress marker, logged in brackets the same way as the string Step in
            // Update.
            int Step = 0;
            // Returns the entry as stored by the server, converted back so the caller gets the new
            // ID and update time; any failure gives null.
            try
            {
                var contact = new global::Google.Contacts.Contact();
                // The full name is stored as "Family Given", matching what Update writes.
                contact.Name = new Name()
                {
                    FullName = contactItem.FamilyName + " " + contactItem.GivenName,
                    GivenName = contactItem.GivenName,
                    FamilyName = contactItem.FamilyName,
                };
                Step = 20;
                var organization = new Organization();
                organization.Name = contactItem.Company;
                organization.Title = contactItem.JobPosition;
                organization.Department = contactItem.Department;
                contact.Organizations.Add(organization);

                var birthday = contactItem.Birthday;
                // Birthday is written as "yyyy-MM-dd" only when the item's birthday is not the
                // sentinel date.
                if (contactItem.Birthday != new DateTime(1972, 6, 8))
                {
                    contact.ContactEntry.Birthday = contactItem.Birthday.ToString("yyyy-MM-dd");
                }
                contact.Content = contactItem.Notes;


                Step = 25;
                // Every email, phone and address from the item is added as non-primary with its
                // rel mapped; here nothing is compared or removed, since the contact is new.
                foreach (DraviBex.Common.CoIEmail ciEmail in contactItem.Emails)
                {
                    contact.Emails.Add(new global::Google.GData.Extensions.EMail
                    {
                        Primary = false,
                        Rel = GetRelationShip(ciEmail.RelationShip),
                        Address = ciEmail.Email
                    });
                }
                Step = 40;
                foreach (DraviBex.Common.CoIPhoneNumber ciPhoneNumber in contactItem.Phones)
                {
                    contact.Phonenumbers.Add(new global::Google.GData.Extensions.PhoneNumber
                    {
                        Primary = false,
                        Rel = GetRelationShip(ciPhoneNumber.RelationShip),
                        Value = ciPhoneNumber.PhoneNumber
                    });
                }
                Step = 60;
                foreach (DraviBex.Common.CIAdress ciAddress in contactItem.Adresses)
                {
                    // The formatted address joins postcode, city and street with spaces, for
                    // example "12345 Town Main St 1"; missing parts leave extra spaces.
                    contact.PostalAddresses.Add(new global::Google.GData.Extensions.StructuredPostalAddress
                    {
                        Primary = false,
                        Rel = GetRelationShip(ciAddress.RelationShip),
                        Street = ciAddress.Street,
                        City = ciAddress.City,
                        Region = ciAddress.Region,
                        Postcode = ciAddress.Postcode,
                        Country = ciAddress.Country,
                        FormattedAddress = ciAddress.Postcode + " " + ciAddress.City + " " + ciAddress.Street
                    });
                }

                Step = 80;
                // Adds the default group the same way as Update, creating the group first if the
                // title lookup finds nothing.
                if (contact.GroupMembership.Count == 0)
                {
                    Step = 81;
                    if (!ExistContactGroup(DefaultGroupName))
                        CreateContactGroup(DefaultGroupName);
                    contact.GroupMembership.Add(new GroupMembership()
                    {
                        HRef = ContactGroupHREF(DefaultGroupName)
                    });
                }

                Step = 100;
                // Inserts into the authorised user's own contacts feed.
                var entryUri = new Uri(ContactsQuery.CreateContactsUri("default"));
                var createdEntry = contactsRequest.Insert(entryUri, contact);

                Step = 120;
                // The inserted entry carries the server's ID and Updated time, which the
                // conversion copies into the result.
                return CovertGoogleContact2ContactItem(createdEntry);
            }

            catch (global::Google.GData.Client.GDataVersionConflictException GDataConflictException)
            {
                Logging.Add(GDataConflictException, "GoogleContact::Create3", "GDataVersionConflictException-Error creating Google contact: " + contactItem.AsString() + " [" + Step + "]", " Response String: " + GDataConflictException.ResponseString, MessageType.Error);

            }
            catch (global::Google.GData.Client.GDataRequestException GDataException)
            {
                Logging.Add(GDataException, "GoogleContact::Create2", "GDataRequestException-Error creating Google contact [" + Step + "]", "Item: " + contactItem.AsString() + " Response String: " + GDataException.ResponseString, MessageType.Error);
            }
            catch (Exception e)
            {
                Logging.Add(e, "GoogleContact::Create1", "Error creating Google contact [" + Step + "]", "Item: " + contactItem.AsString(), MessageType.Error);
            }
            return null;
        }


        /// <summary>
        /// Delete a contact items matching an id.
        /// </summary>
        /// <param name="id"></param>
        public void DeleteContactItem(string id)
        {

            try
            {
                // Fetches the entry before deleting it, so each delete costs two requests and an
                // unknown ID fails at the fetch with a request error.
                string resourcePath = "https://www.google.com/m8/feeds/contacts/" + _Settings.GoogleAccount + "/full/" + id;
                contactsRequest.Delete(contactsRequest.Retrieve<global::Google.Contacts.Contact>(new Uri(resourcePath)));
            }
            catch (global::Google.GData.Client.GDataRequestException GDataException)
            {
                Logging.Add(GDataException, "GoogleContact::DeleteContactItem2", "GDataRequestException-Error deleting Google contact.", "ID: " + id + " Response String: " + GDataException.ResponseString, MessageType.Error);
            }
            catch (Exception e)
            {
                Logging.Add(e, "GoogleContact::DeleteContactItem1", "Error creating Google contact.", "ID: " + id, MessageType.Error);
            }

        }

        /// <summary>
        /// Convert a google contact item to ContactItem 
        /// </summary>
        /// <param name="googleContact"></param>
        public DraviBex.Common.ContactItem CovertGoogleContact2ContactItem(global::Google.Contacts.Contact googleContact)
        {
            var cic = new DraviBex.Common.ContactItem();
            try
            {
                // The ID is the text after the last '/', with one trailing ';' removed. Example:
                // "x/full/abc;" becomes "abc".
                var ci = googleContact.Id.Substring(googleContact.Id.LastIndexOf(@"/") + 1);
                if (ci.EndsWith(";")) cic.ID = ci.Substring(0, ci.Length - 1); else cic.ID = ci;
                // A contact with a null Name throws here; the catch below then returns an item
                // that has only the ID set.
                if (!string.IsNullOrEmpty(googleContact.Name.FamilyName))
                    cic.FamilyName = googleContact.Name.FamilyName;
                if (!string.IsNullOrEmpty(googleContact.Name.GivenName))
                    cic.GivenName = googleContact.Name.GivenName;

                var updatetime = googleContact.Updated;
                // The server's update time is kept so callers can compare it with their own copy.
                cic.LastUpdated = googleContact.Updated;
                if (googleContact.Organizations != null)
                if (googleContact.Organizations.Count > 0)
                {
                   // Only the first organisation is read; any others are ignored.
                   var organizazion = googleContact.Organizations[0];

                    if (!string.IsNullOrEmpty(organizazion.Name))
                    {
                        cic.Company = organizazion.Name;
                    }
                    if (!string.IsNullOrEmpty(organizazion.Title))
                    {
                        cic.JobPosition = organizazion.Title;
                    }
                    if (!string.IsNullOrEmpty(organizazion.Department))
                    {
                        cic.Department = organizazion.Department;
                    }
                }

                if (!string.IsNullOrEmpty(googleContact.ContactEntry.Birthday))
                {
                    // The start value is discarded by TryParse, so a birthday that cannot be
                    // parsed leaves the item's Birthday at whatever ContactItem sets by default.
                    DateTime tempTime = new DateTime(1972,6,8);                    
                    // Parses with the current culture's rules; the "yyyy-MM-dd" form written by
                    // Create and Update parses in every culture.
                    if (DateTime.TryParse(googleContact.ContactEntry.Birthday, out tempTime))
                    {
                        cic.Birthday = tempTime;
                    }
                }
                if (!string.IsNullOrEmpty(googleContact.Content))
                {
                    cic.Notes = googleContact.Content;

                }

                // The lists are always replaced, so the result holds exactly what this contact
                // has.
                cic.Emails = new List<DraviBex.Common.CoIEmail>();
                foreach (var email in googleContact.Emails)
                {
                    // Unknown rels, including a null rel on a labelled entry, map to none.
                    cic.Emails.Add(new DraviBex.Common.CoIEmail(email.Address, GetRelationShipByString(email.Rel)));
                }

                cic.Phones = new List<DraviBex.Common.CoIPhoneNumber>();
                foreach (var phonenumber in googleContact.Phonenumbers)
                {
                    cic.Phones.Add(new DraviBex.Common.CoIPhoneNumber(phonenumber.Value, GetRelationShipByString(phonenumber.Rel)));
                }

                cic.Adresses = new List<DraviBex.Common.CIAdress>();
                // The primary address goes first when it has a street, so it comes out at index 0.
                if ((googleContact.PrimaryPostalAddress != null)&&(!string.IsNullOrEmpty(googleContact.PrimaryPostalAddress.Street)))
                {
                    cic.Adresses.Add(new DraviBex.Common.CIAdress(googleContact.PrimaryPostalAddress.Primary, GetRelationShipByString(googleContact.PrimaryPostalAddress.Rel),
                        googleContact.PrimaryPostalAddress.Street, googleContact.PrimaryPostalAddress.City, googleContact.PrimaryPostalAddress.Region, googleContact.PrimaryPostalAddress.Postcode, googleContact.PrimaryPostalAddress.Country));
                }
                foreach (var ad in googleContact.PostalAddresses)
                {
                    // Skips the primary address when it was already added above. A primary address
                    // with an empty street is neither added first nor skipped, so it appears in
                    // its normal position.
                    if ((ad == googleContact.PrimaryPostalAddress) && (!string.IsNullOrEmpty(ad.Street))) continue;
                    cic.Adresses.Add(new DraviBex.Common.CIAdress(ad.Primary, GetRelationShipByString(ad.Rel),
                        ad.Street, ad.City, ad.Region,ad.Postcode,ad.Country));
                }

            }
            catch (Exception e)
            {
                // Conversion stops at the first error, but the partly filled item is still
                // returned, so callers get a non-null result even after a failure.
                Logging.Add(e, "GoogleContact::CovertGoogleContact2ContactItem", "Error in the conversion.", "Name: " + cic.FamilyName + ", Givenname: " + cic.GivenName, MessageType.Error);
            }
            return cic;
        }

        /// <summary>
        /// Get all the contact groups
        /// </summary>
        public List<string> GetAllContactGroups()
        {
            // Collects the titles of the groups in the group feed; groups without a title are left
            // out, and any error returns the titles gathered so far.
            List<string> cgs = new List<string>();
            try
            {
                var feed = contactsRequest.GetGroups();
                if (feed.Entries != null && feed.Entries.Count() > 0)
                {
                    foreach (global::Google.Contacts.Group group in feed.Entries)
                    {
                        if (group.Title != null) cgs.Add(group.Title);
                    }
                }
            }
            catch (Exception e)
            {
                string msg = string.Empty;
                // The inner exception's message is logged because it often holds the server's
                // reason.
                if (e.InnerException!=null) msg = e.InnerException.Message;
                Logging.Add(e, "GoogleContact::GetAllContactGroups()", "Error getting all contact groups.", msg, MessageType.Error);
            } 
            return cgs;
        }


        /// <summary>
        /// Exact, case-sensitive title match over the group feed; no match and a failed request
        /// both return false.
        /// </summary>
        private bool ExistContactGroup(string groupName)
        {
            try
            {
                var feed = contactsRequest.GetGroups();
                if (feed.Entries != null && feed.Entries.Count() > 0)
                {
                    foreach (global::Google.Contacts.Group group in feed.Entries)
                    {
                        if (group.Title == groupName) return true;
                    }
                }
            }
            catch (Exception e)
            {
                string msg = string.Empty;
                if (e.InnerException != null) msg = e.InnerException.Message;
                Logging.Add(e, "GoogleContact::ExistContactGroup()", "Error checking Google contact group", "Groupname: " + groupName + " iem:" + msg, MessageType.Error);
            }
            return false;
        }

        /// <summary>
        /// Returns the entry ID of the first group with this title, which Create and Update use as
        /// the membership HRef; no match or an error gives the empty string.
        /// </summary>
        private string ContactGroupHREF(string groupName)
        {
            try
            {
                var feed = contactsRequest.GetGroups();
                if (feed.Entries != null && feed.Entries.Count() > 0)
                {
                    foreach (global::Google.Contacts.Group group in feed.Entries)
                    {
                        if (group.Title == groupName) return group.Id;
                    }
                }
            }
            catch (Exception e)
            {
                string msg = string.Empty;
                if (e.InnerException != null) msg = e.InnerException.Message;
                Logging.Add(e, "GoogleContact::ContactGroupHREF()", "Error checking Google contact group", "Groupname: " + groupName + " iem:" + msg, MessageType.Error);
            }
            return string.Empty;
        }


        /// <summary>
        /// Inserts a group with this title into the account's group feed and returns the server's
        /// copy, or null on failure. No duplicate check is made, so callers test ExistContactGroup
        /// first.
        /// </summary>
        public global::Google.Contacts.Group CreateContactGroup(string groupName)
        {
            try
            {
                var ngroup = new global::Google.Contacts.Group();
                ngroup.Title = groupName;

                // The feed address is built from the account name in the settings, like the
                // contact addresses.
                string uri = "https://www.google.com/m8/feeds/groups/" + _Settings.GoogleAccount + "/full/";
                return contactsRequest.Insert(new Uri(uri), ngroup);
            }
            catch (Exception e)
            {
                string msg = string.Empty;
                if (e.InnerException != null) msg = e.InnerException.Message;
                Logging.Add(e, "GoogleContact::CreateContactGroup()", "Error creating Google contact group", "Groupname: " + groupName + " iem:" + msg, MessageType.Error);
            }
            return null;
        }
    }
}
