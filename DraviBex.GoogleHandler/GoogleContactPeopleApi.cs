/*
 * Wraps the Google People API for one account and converts its people to and from the program's
 * ContactItem type. Connect must run first: it builds the shared peopleService, and every other
 * API call goes through it. The read methods page through connections, fetch single people or
 * fetch them in batches of up to 200, and pass each Person through
 * ConvertGooglePerson2ContactItem. Update and Create go the other way through
 * ConvertContactItem2Person. Most failures are logged rather than thrown. A message mentioning
 * quota makes the calling thread sleep before the method returns its failure value; nothing is
 * retried here.
 */
using System;
using System.Collections.Generic;
using Google.Apis.PeopleService.v1;
using System.Net;
using DraviBex.Common;
using Google;
using System.Linq;

namespace DraviBex.GoogleHandler
{
    public class GoogleContactPeopleApi
    {
        /// <summary>
        /// Sent as ApplicationName when the service client is built in Connect.
        /// </summary>
        readonly string _AppName = "DraviBex";

        /// <summary>
        /// Read mask passed as RequestMaskIncludeField on every list, get and batch-get request. It
        /// carries the "person." prefix and includes metadata, because the conversion reads the
        /// update time from Metadata.Sources.
        /// </summary>
        private readonly string requestMaskIncludeField = "person.names,person.organizations,person.birthdays,person.biographies,person.emailAddresses,person.PhoneNumbers,person.Addresses,person.metadata";
        /// <summary>
        /// Fields that UpdateContactRequest is told to overwrite. It is the read mask without the
        /// prefix and without metadata, and it matches the fields ConvertContactItem2Person
        /// rewrites.
        /// </summary>
        private readonly string updatePersonFields = "names,organizations,birthdays,biographies,emailAddresses,PhoneNumbers,Addresses";

        /// <summary>
        /// The default instance is replaced by the constructor argument, so Connect reads the
        /// account from the caller's settings.
        /// </summary>
        private Settings _Settings = new Settings();

        /// <summary>
        /// Stays null until Connect succeeds. Methods called before then fail inside their try
        /// blocks and log, except GetAllContactGroups, which has no handler.
        /// </summary>
        PeopleServiceService peopleService = null;

        public GoogleContactPeopleApi(Settings settings)
        {
            _Settings = settings;
        }

        /// <summary>
        /// Returns true once a service client exists. It does not test the credential with a
        /// request; CheckGetContactItems does that.
        /// </summary>
        public bool Connect(string googleAccount = "")
        {
            try
            {
                // An empty argument falls back to the account stored in the settings. If both are
                // empty, it logs an error and returns false without touching peopleService.
                if (string.IsNullOrEmpty(googleAccount))
                    googleAccount = _Settings.Data.GoogleAccount;

                if (string.IsNullOrEmpty(googleAccount))
                {
                    Logging.Add(null, "GoogleContactPeopleApi::Connect()", "Error Google Account emppty.", MessageType.Error);
                    return false;
                }

                GoogleBasics basic = new GoogleBasics();
                // GoogleBasics supplies the OAuth user credential for the account. The credential
                // becomes the HTTP initializer, so every later request is authorised by it.
                Google.Apis.Auth.OAuth2.UserCredential credential = basic.Connect(googleAccount);
                peopleService = new PeopleServiceService(new Google.Apis.Services.BaseClientService.Initializer()
                {
                    HttpClientInitializer = credential,
                    ApplicationName = _AppName,
                });
            }
            catch (System.Exception ex)
            {
                Logging.Add(ex, "GoogleContactPeopleApi::Connect()", "Error connecting with Google.", "Account: " + googleAccount, MessageType.Error);
                return false;
            }

            return true;
        }

        #region RelationShip

        /// <summary>
        /// Maps a contact relationship onto a Google type string. Fax gives "mobile". Business1,
        /// Business2, BusinessFax and Callback give "work". Pager, Car, Other, OtherFax and
        /// BusinessMobile give "other". Anything else, Home included, gives "home". It is used for
        /// emails, phones and addresses alike.
        /// </summary>
        private string GetRelationShip(CIRelationShip relationship)
        {
            System.String m_Result = System.String.Empty;

            switch (relationship)
            {
                case CIRelationShip.Fax:
                    m_Result = "mobile"; // mobile, work, other
                    break;
                case CIRelationShip.Business1:
                case CIRelationShip.Business2:
                case CIRelationShip.BusinessFax:
                case CIRelationShip.Callback:
                    m_Result = "work";
                    break;
                case CIRelationShip.Pager:
                case CIRelationShip.Car:
                case CIRelationShip.Other:
                case CIRelationShip.OtherFax:
                case CIRelationShip.BusinessMobile:
                    m_Result = "other";
                    break;
                default:
                    m_Result = "home"; // home, work, mobile, pager, fax, company, other
                    break;
            }

            return m_Result;
        }

        /// <summary>
        /// Reverse of GetRelationShip. The match ignores case because of ToLower, and unknown
        /// strings become Other. A round trip collapses groups: BusinessFax goes to "work" and
        /// comes back as Business1, and Car goes to "other" and comes back as Other.
        /// </summary>
        private CIRelationShip GetRelationShipByString(string relationship)
        {
            CIRelationShip m_Result = CIRelationShip.NoneSet;

            // Google can leave Type empty. That case is logged as a warning and treated as Home
            // instead of falling into the Other default.
            if (string.IsNullOrEmpty(relationship))
            {
                Logging.Add(null, "GoogleContactPeopleApi::GetRelationShipByString", "Relationship empty, set to Home.", MessageType.Warning);
                return CIRelationShip.Home;
            }

            switch (relationship.ToLower())
            {
                case "work":
                    m_Result = CIRelationShip.Business1; // mobile, work, other
                    break;
                case "mobile":
                    m_Result = CIRelationShip.Fax;
                    break;
                case "other":
                    m_Result = CIRelationShip.Other;
                    break;
                case "home":
                    m_Result = CIRelationShip.Home;
                    break;
                default:
                    m_Result = CIRelationShip.Other;
                    break;
            }

            return m_Result;
        }

        #endregion


        #region Lesen von Kontakten

        /// <summary>
        /// Public entry point for a full read. It starts the paged fetch with no token, sorts by
        /// FamilyName and logs the count. It returns null when the fetch fails, which is different
        /// from an empty list.
        /// </summary>
        public List<ContactItem> GetAllContactItems()
        {
            List<ContactItem> m_Result = new List<ContactItem>();

            try
            {
                // The recursive overload returns null on failure. OrderBy on null throws
                // ArgumentNullException, which lands in the general catch below and yields null.
                // The null check that follows therefore only guards a non-null sequence.
                var contatItems = GetAllContactItems(null).OrderBy(p => p.FamilyName);

                if (contatItems != null)
                {
                    Logging.Add(null, "GoogleContactPeopleApi::GetAllContactItems()", "Number of all Google contacts: " + contatItems.Count().ToString(), MessageType.Info);
                    foreach (ContactItem item in contatItems)
                    {
                        m_Result.Add(item);
                    }
                }

                return m_Result;
            }
            catch (Google.GoogleApiException gEx)
            {
                string detail = GoogleApiException2String(gEx);
                // This quota test is case-sensitive on the formatted detail, unlike the lowercase
                // checks elsewhere. On a match it blocks for 40 seconds and then returns null; the
                // caller has to try again.
                if (detail.Contains("quota"))
                {
                    Logging.Add(gEx, "GoogleContactPeopleApi::GetAllContactItems()", "Requesting contacts failed. Try it again in some seconds.", MessageType.Warning);
                    System.Threading.Thread.Sleep(40000);
                }
                else
                {
                    Logging.Add(gEx, "GoogleContactPeopleApi::GetAllContactItems()", "Error(1) requesting all contacts. " + detail, MessageType.Error);
                }
                // result null
            }
            catch (System.Exception ex)
            {
                if (ex.Message.ToLower().Contains("quota"))
                {
                    Logging.Add(ex, "GoogleContactPeopleApi::GetAllContactItems()", "Requesting contacts failed. Try it again in some seconds", MessageType.Warning);
                    System.Threading.Thread.Sleep(40000);
                }
                else Logging.Add(ex, "GoogleContactPeopleApi::GetAllContactItems()", "Error(2) requesting all contacts.", MessageType.Error);
                //result null
            }

            return null;
        }

        /// <summary>
        /// Flattens a GoogleApiException into one log string. It joins the HTTP status, the
        /// message, the inner exception message and each error's reason and message, numbered from
        /// 1 and separated by "/". With two errors the tail reads "1. Error Reason: a, Message:
        /// b/2. Error Reason: c, Message: d".
        /// </summary>
        private string GoogleApiException2String(GoogleApiException ex)
        {
            string innerEx = string.Empty;
            if (ex.InnerException != null) innerEx = ex.InnerException.Message;

            string errors = string.Empty;
            if (ex.Error != null)
            {
                int i = 1;
                foreach (var error in ex.Error.Errors)
                {
                    if (i > 1) errors += "/";
                    errors += i + ". Error Reason: " + error.Reason + ", Message: " + error.Message;
                    i++;
                }
            }

            string result = "' Statuscode: '" + ex.HttpStatusCode.ToString() + "' Message: '" + ex.Message + "' IExcept: '" + innerEx + "', Errors: " + errors;
            return result;
        }

        /// <summary>
        /// Fetches one page of the signed-in user's connections and recurses for each following
        /// page, so the result holds every page in order. If any deeper page returns null, this
        /// call returns null too, so a partial list is never handed back.
        /// </summary>
        public List<ContactItem> GetAllContactItems(string pageToken)
        {
            List<ContactItem> result = new List<ContactItem>();

            try
            {
                PeopleResource.ConnectionsResource.ListRequest request = peopleService.People.Connections.List("people/me");

                // A null token asks for the first page. Each recursive call passes the
                // NextPageToken from the previous response.
                if (pageToken != null)
                {
                    request.PageToken = pageToken;
                }

                request.RequestMaskIncludeField = requestMaskIncludeField;

                var pagedResults = request.Execute();
                // An empty or missing Connections list ends the recursion. The items gathered so
                // far are returned and the end of the list is logged.
                if (pagedResults != null && pagedResults.Connections != null && pagedResults.Connections.Count > 0)
                {
                    foreach (var person in pagedResults.Connections)
                    {
                        ContactItem cItem = ConvertGooglePerson2ContactItem(person);
                        // ConvertGooglePerson2ContactItem never returns null, so every connection
                        // adds an item. That includes people skipped by its name check, which
                        // arrive with no fields set.
                        if (cItem != null)
                            result.Add(cItem);
                    }

                    if (pagedResults.NextPageToken != null)
                    {
                        var nextPageResult = GetAllContactItems(pagedResults.NextPageToken);
                        if (nextPageResult != null)
                            result.AddRange(nextPageResult);
                        else return null;
                    }
                }
                else
                {
                    Logging.Add(null, "GoogleContactPeopleApi::GetAllContactItems1", "No people found / end of list", MessageType.Info);
                }

                return result;
            }
            catch (Google.GoogleApiException gEx)
            {
                string detail = GoogleApiException2String(gEx);
                // Quota errors sleep 40 seconds and fall through to return null. The outer call
                // then returns null as well.
                if (detail.Contains("quota"))
                {
                    Logging.Add(gEx, "GoogleContactPeopleApi::GetAllContactItemsQuota", "Requesting contacts failed. Try it again in some seconds.", MessageType.Warning);
                    System.Threading.Thread.Sleep(40000);
                }
                else
                {
                    Logging.Add(gEx, "GoogleContactPeopleApi::GetAllContactItems", "Error(3) requesting contacts. " + detail, MessageType.Error);
                }
                //result null
            }
            catch (System.Exception ex)
            {
                if (ex.Message.ToLower().Contains("quota"))
                {
                    Logging.Add(ex, "GoogleContactPeopleApi::GetAllContactItemsQuota", "Error requesting contacts.", MessageType.Error);
                    System.Threading.Thread.Sleep(40000);
                }
                else
                {
                    // Non-quota errors log the message and the inner exception message together,
                    // separated by spaces.
                    string detail = string.Empty;
                    if (!string.IsNullOrEmpty(ex.Message)) detail = detail + ex.Message + "   ";
                    if (ex.InnerException != null && !string.IsNullOrEmpty(ex.InnerException.Message)) detail += ex.InnerException.Message;
                    Logging.Add(ex, "GoogleContactPeopleApi::GetAllContactItems", "Error(4) requesting contacts. " + detail, MessageType.Error);
                }
                //result null
            }

            return null;
        }

        /// <summary>
        /// Probe for a working connection and credential. It runs one first-page list request and
        /// reports only whether it threw. The response content is ignored.
        /// </summary>
        public bool CheckGetContactItems()
        {
            try
            {
                PeopleResource.ConnectionsResource.ListRequest request = peopleService.People.Connections.List("people/me");
                request.RequestMaskIncludeField = requestMaskIncludeField;

                var pagedResults = request.Execute();
                if (pagedResults != null && pagedResults.Connections != null)
                {
                }
            }
            catch
            {
                return false;
            }

            return true;
        }



        #endregion


        #region Lesen, Ändern von Kontaktdaten

        /// <summary>
        /// Reads one person by resource name and converts it. It returns null when the request
        /// fails; after a quota error it first sleeps 5 seconds.
        /// </summary>
        public ContactItem GetContactItemByResourceName(string resourceName)
        {
            ContactItem result = null;

            try
            {
                PeopleResource.GetRequest req = new PeopleResource.GetRequest(peopleService, resourceName);
                req.RequestMaskIncludeField = requestMaskIncludeField;
                var person = req.Execute();
                result = ConvertGooglePerson2ContactItem(person);
            }
            catch (Google.GoogleApiException gEx)
            {
                if (gEx.Message.ToLower().Contains("quota"))
                {
                    Logging.Add(gEx, "GoogleContactPeopleApi::GetContactItemQuota", "Error(1) getting contact.", resourceName, MessageType.Error);
                    System.Threading.Thread.Sleep(5 * 1000);
                }
                else Logging.Add(gEx, "GoogleContactPeopleApi::GetContactItem", "Error(1) getting contact.", resourceName, MessageType.Error);
            }
            catch (System.Exception ex)
            {
                if (ex.Message.ToLower().Contains("quota"))
                {
                    Logging.Add(ex, "GoogleContactPeopleApi::GetContactItemQuota", "Error(2) getting contact.", resourceName, MessageType.Error);
                    System.Threading.Thread.Sleep(5 * 1000);
                }
                else Logging.Add(ex, "GoogleContactPeopleApi::GetContactItem", "Error(2) getting contact.", resourceName, MessageType.Error);
            }

            return result;
        }

        /// <summary>
        /// Splits any number of resource names into batch-get calls of at most 200 each. The buffer
        /// is flushed as soon as it reaches 200 entries: 450 names give calls of 200, 200 and 50.
        /// An empty input makes no call and returns an empty list.
        /// </summary>
        public List<ContactItem> BatchGetContactItemsUnlimited(List<string> resourceNames)
        {
            List<ContactItem> result = new List<ContactItem>();

            try
            {
                // At most 200 entries
                List<string> resList = new List<string>();
                foreach (var entry in resourceNames)
                {
                    resList.Add(entry);
                    if (resList.Count > 199)
                    {
                        // BatchGetContactItems catches its own errors and returns an empty list
                        // for them. A failed chunk therefore just leaves its people out while the
                        // other chunks still contribute.
                        result.AddRange(BatchGetContactItems(resList));
                        resList = new List<string>();
                    }
                }

                // rest
                if (resList.Count > 0) result.AddRange(BatchGetContactItems(resList));
            }
            catch (Google.GoogleApiException gEx)
            {
                Logging.Add(gEx, "GoogleContactPeopleApi::BatchGetContactItemsUnlimited", "Error(1) getting batch contact items", MessageType.Error);
            }
            catch (System.Exception ex)
            {
                Logging.Add(ex, "GoogleContactPeopleApi::BatchGetContactItemsUnlimited", "Error(2) getting batch contact items", MessageType.Error);
            }

            return result;
        }

        /// <summary>
        /// One batch-get request for the given names, at most 200 as the Unlimited wrapper keeps
        /// them. Responses without a Person are skipped. On error the method returns whatever was
        /// collected, which is empty because the response is read after Execute.
        /// </summary>
        public List<ContactItem> BatchGetContactItems(List<string> resourceNames)
        {
            List<ContactItem> result = new List<ContactItem>();

            try
            {
                PeopleResource.GetBatchGetRequest request = new PeopleResource.GetBatchGetRequest(peopleService);
                request.ResourceNames = resourceNames.ToArray();
                request.RequestMaskIncludeField = requestMaskIncludeField;

                var people = request.Execute();
                foreach (var person in people.Responses)
                {
                    var p = person.Person;
                    if (p == null) continue;
                    ContactItem c = ConvertGooglePerson2ContactItem(p);
                    if (c != null) result.Add(c);
                }
            }
            catch (Google.GoogleApiException gEx)
            {
                if (gEx.Message.ToLower().Contains("quota"))
                {
                    Logging.Add(gEx, "GoogleContactPeopleApi::BatchGetContactItemsQuota", "Error(1) getting batch contact items", MessageType.Error);
                    System.Threading.Thread.Sleep(5 * 1000);
                }
                else Logging.Add(gEx, "GoogleContactPeopleApi::BatchGetContactItems", "Error(1) getting batch contact items", MessageType.Error);
            }
            catch (System.Exception ex)
            {
                if (ex.Message.ToLower().Contains("quota"))
                {
                    Logging.Add(ex, "GoogleContactPeopleApi::BatchGetContactItemsQuota", "Error(2) getting batch contact items", MessageType.Error);
                    System.Threading.Thread.Sleep(5 * 1000);
                }
                else Logging.Add(ex, "GoogleContactPeopleApi::BatchGetContactItems", "Error(2) getting batch contact items", MessageType.Error);
            }

            return result;
        }

        /// <summary>
        /// Overwrites an existing contact with the item's data and returns the server's update
        /// time, truncated to whole seconds. If any step fails, the fixed date set on the next
        /// lines is returned unchanged. step records the last stage reached so the error log shows
        /// where it stopped.
        /// </summary>
        public DateTime Update(string resourcenName, ContactItem contactItem)
        {
            int step = 0;
            DateTime result = new DateTime(1972, 06, 08);
            string rName = "-";

            try
            {
                step = 10;
                PeopleResource.GetRequest req = new PeopleResource.GetRequest(peopleService, resourcenName);
                step = 20;
                req.RequestMaskIncludeField = requestMaskIncludeField;
                step = 30;
                // The current person is fetched first and used as the base for the conversion.
                // Fields the conversion does not rewrite, such as the resource name and metadata,
                // are then sent back as the server returned them.
                var toUpdate = req.Execute();
                step = 40;
                Google.Apis.PeopleService.v1.Data.Person person = ConvertContactItem2Person(contactItem, toUpdate);

                step = 50;
                PeopleResource.UpdateContactRequest updatereq = new PeopleResource.UpdateContactRequest(peopleService, person, resourcenName);
                step = 60;
                updatereq.UpdatePersonFields = updatePersonFields;
                step = 70;
                var result1 = updatereq.Execute();

                if (result1 != null)
                {
                    step = 100;
                    rName = result1.ResourceName;
                    step = 110;
                    // Takes the first metadata source's raw timestamp. RoundtripKind keeps its UTC
                    // kind. The rebuilt DateTime drops fractional seconds, so 10:15:30.250 becomes
                    // 10:15:30; the new value no longer carries the UTC kind.
                    var d = DateTime.Parse(result1.Metadata.Sources.FirstOrDefault().UpdateTimeRaw, null, System.Globalization.DateTimeStyles.RoundtripKind);
                    result = new DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second);
                }
            }
            catch (Google.GoogleApiException gEx)
            {
                if (gEx.Message.ToLower().Contains("quota"))
                {
                    Logging.Add(gEx, "GoogleContactPeopleApi::UpdateQuota()", "Updating contact failed(1). Try it again in some seconds.",
                        "'" + rName + "', Item:" + contactItem.AsString(), MessageType.Warning);
                    System.Threading.Thread.Sleep(40000);
                }
                else Logging.Add(gEx, "GoogleContactPeopleApi::Update()", "Error1(" + step.ToString() + ") updating contact.", "'" + rName + "', Item:" + contactItem.AsString(), MessageType.Error);
                //result 1972
            }
            catch (System.Exception ex)
            {
                if (ex.Message.ToLower().Contains("quota"))
                {
                    Logging.Add(ex, "GoogleContactPeopleApi::UpdateQuota()", "Updating contact failed(2). Try it again in some seconds.",
                        "'" + rName + "', Item:" + contactItem.AsString(), MessageType.Warning);
                    System.Threading.Thread.Sleep(40000);
                }
                else Logging.Add(ex, "GoogleContactPeopleApi::Update()", "Error2(" + step.ToString() + ") updating contact.", "'" + rName + "', Item:" + contactItem.AsString(), MessageType.Error);
                //result 1972
            }

            return result;
        }

        /// <summary>
        /// Creates a new Google contact from the item. It returns the created person converted
        /// back, so the result carries the new resource name and update time; on failure it returns
        /// null.
        /// </summary>
        public ContactItem Create(ContactItem contactItem)
        {
            int step = 0;
            string rName = string.Empty;

            // With both names empty, each is set to a single space before conversion. This changes
            // the caller's item, and the spaces stay on it after the call.
            if (string.IsNullOrEmpty(contactItem.FamilyName) && string.IsNullOrEmpty(contactItem.GivenName))
            {
                contactItem.FamilyName = " ";
                contactItem.GivenName = " ";
            }
            try
            {
                step = 10;
                Google.Apis.PeopleService.v1.Data.Person person = ConvertContactItem2Person(contactItem);
                step = 20;
                PeopleResource.CreateContactRequest req = new PeopleResource.CreateContactRequest(peopleService, person);
                step = 30;
                var result = req.Execute();
                step = 40;
                return ConvertGooglePerson2ContactItem(result);
            }
            catch (Google.GoogleApiException gEx)
            {
                string detail = GoogleApiException2String(gEx);
                // MY_CONTACTS_OVERFLOW_COUNT is handled the same way as a quota error: a warning
                // and a 40-second sleep before returning null.
                if (detail.ToLower().Contains("quota") || detail.Contains("MY_CONTACTS_OVERFLOW_COUNT"))
                {
                    Logging.Add(gEx, "GoogleContactPeopleApi::CreateContactItemQuota", "Creating Google contact failed(1). Try it again in some seconds.",
                        contactItem.FamilyName + ", " + contactItem.GivenName, MessageType.Warning);
                    System.Threading.Thread.Sleep(40000);
                }
                else
                {
                    Logging.Add(gEx, "GoogleContactPeopleApi::CreateContactItem", "Error1(" + step.ToString() + ") creating Google contact. '" + detail,
                        contactItem.FamilyName + ", " + contactItem.GivenName, MessageType.Error);
                }
                return null;
            }
            catch (System.Exception ex)
            {
                string innerEx = string.Empty;
                if (ex.InnerException != null) innerEx = ex.InnerException.Message;

                if (ex.Message.ToLower().Contains("quota"))
                {
                    Logging.Add(ex, "GoogleContactPeopleApi::CreateContactItemQuota", "Creating Google contact failed(2). Try it again in some seconds.", 
                        contactItem.FamilyName + ", " + contactItem.GivenName, 
                        MessageType.Warning);
                    System.Threading.Thread.Sleep(40000);
                }
                else
                {
                    Logging.Add(ex, "GoogleContactPeopleApi::CreateContactItem", "Error2(" + step.ToString() + ") creating Google contact. '" + ex.Message + "' / '" + innerEx + "'",
                        contactItem.FamilyName + ", " + contactItem.GivenName, MessageType.Error);
                }
                return null;
            }
        }

        /// <summary>
        /// Deletes a contact by resource name and returns whether the request threw. name is used
        /// only in log messages. Quota errors sleep 40 seconds before returning false.
        /// </summary>
        public bool DeleteContactItem(string resourceName, string name = "")
        {
            try
            {
                PeopleResource.DeleteContactRequest req = new PeopleResource.DeleteContactRequest(peopleService, resourceName);
                var result = req.Execute();
            }
            catch (System.Exception ex)
            {
                if (ex.Message.ToLower().Contains("quota"))
                {
                    Logging.Add(ex, "GoogleContactPeopleApi::DeleteContactItemQuota", "Deleting Google contact failed. Try it again in some seconds.",
                        "Name: " + name + "", MessageType.Warning);
                    System.Threading.Thread.Sleep(40000);
                }
                else
                {
                    string detail = ex.Message;
                    if (ex.InnerException != null)
                    {
                        detail = detail + " innerEx: " + ex.InnerException.Message;
                    }
                    Logging.Add(ex, "GoogleContactPeopleApi::DeleteContactItem", "Error deleting contact. " + detail, "Name: " + name, MessageType.Error);
                }
                return false;
            }

            return true;
        }

        #endregion


        #region Konvertieren von Google Person und ContactItem

        /// <summary>
        /// Writes the item's fields into a Person. With no person it builds a new one, as for
        /// Create. With the person fetched in Update it overwrites the updatable fields of that
        /// object in place and returns the same instance.
        /// </summary>
        public Google.Apis.PeopleService.v1.Data.Person ConvertContactItem2Person(ContactItem contactItem,
            Google.Apis.PeopleService.v1.Data.Person person = null)
        {
            if (person == null) person = new Google.Apis.PeopleService.v1.Data.Person();

            // Name
            List<Google.Apis.PeopleService.v1.Data.Name> names = new List<Google.Apis.PeopleService.v1.Data.Name>();
            // Names, organizations and biographies are replaced by a one-element list each. On
            // update, any further entries Google held for these fields are dropped.
            names.Add(new Google.Apis.PeopleService.v1.Data.Name() { GivenName = contactItem.GivenName, FamilyName = contactItem.FamilyName });
            person.Names = names;

            // Gemeinschaft
            List<Google.Apis.PeopleService.v1.Data.Organization> orgs = new List<Google.Apis.PeopleService.v1.Data.Organization>();
            orgs.Add(new Google.Apis.PeopleService.v1.Data.Organization() { Name = contactItem.Company, Title = contactItem.JobPosition, Department = contactItem.Department });
            person.Organizations = orgs;

            // Geburtstag
            if (contactItem.Birthday != null && contactItem.Birthday.HasValue)
            {
                List<Google.Apis.PeopleService.v1.Data.Birthday> birthdays = new List<Google.Apis.PeopleService.v1.Data.Birthday>();
                birthdays.Add(new Google.Apis.PeopleService.v1.Data.Birthday()
                {
                    Date = new Google.Apis.PeopleService.v1.Data.Date()
                    {
                        Year = contactItem.Birthday.Value.Year,
                        Month = contactItem.Birthday.Value.Month,
                        Day = contactItem.Birthday.Value.Day
                    }
                });
                person.Birthdays = birthdays;
            }
            else person.Birthdays = null;   // removed: the update clears it

            // Notizen
            List<Google.Apis.PeopleService.v1.Data.Biography> biographies = new List<Google.Apis.PeopleService.v1.Data.Biography>();
            // Notes always go out as one plain-text biography, even when Notes is empty.
            biographies.Add(new Google.Apis.PeopleService.v1.Data.Biography()
            {
                ContentType = "TEXT_PLAIN",
                Value = contactItem.Notes
            });
            person.Biographies = biographies;

            // EMail
            if (person.EmailAddresses == null) person.EmailAddresses = new List<Google.Apis.PeopleService.v1.Data.EmailAddress>();
            else person.EmailAddresses.Clear();
            foreach (var m in contactItem.Emails)
            {
                person.EmailAddresses.Add(new Google.Apis.PeopleService.v1.Data.EmailAddress()
                {
                    Value = m.Email,
                    Type = this.GetRelationShip(m.RelationShip) // home, work, mobile, pager, fax, company, other
                });
            }

            // Telefon
            if (person.PhoneNumbers == null) person.PhoneNumbers = new List<Google.Apis.PeopleService.v1.Data.PhoneNumber>();
            else person.PhoneNumbers.Clear();
            // Phones and Adresses are enumerated without a null check, so the item must carry
            // lists for them, even if empty.
            foreach (var n in contactItem.Phones)
            {
                person.PhoneNumbers.Add(new Google.Apis.PeopleService.v1.Data.PhoneNumber()
                {
                    Value = n.PhoneNumber,
                    Type = this.GetRelationShip(n.RelationShip) // home, work, mobile, pager, fax, company, other
                });
            }

            // Adressen
            if (person.Addresses == null) person.Addresses = new List<Google.Apis.PeopleService.v1.Data.Address>();
            else person.Addresses.Clear();
            foreach (var a in contactItem.Adresses)
            {
                person.Addresses.Add(new Google.Apis.PeopleService.v1.Data.Address()
                {
                    City = a.City,
                    Country = a.Country,
                    Region = a.Region,
                    PostalCode = a.Postcode,
                    StreetAddress = a.Street,
                    Type = GetRelationShip(a.RelationShip) // mobile, work, other // home, work, mobile, pager, fax, company, other
                });
            }

            return person;
        }

        /// <summary>
        /// Converts a Google Person into a new ContactItem and always returns an object, never
        /// null. If a step throws, the error is logged with its step number and the item is
        /// returned with only the fields filled before that step. A Person whose first name entry
        /// has the DisplayName "n/a", or which has no Names, is returned as an empty item without
        /// an ID.
        /// </summary>
        public ContactItem ConvertGooglePerson2ContactItem(Google.Apis.PeopleService.v1.Data.Person person)
        {
            ContactItem cItem = new ContactItem();
            int step = 10;

            try
            {
                // Names[0] is read before any count check. An empty Names list throws here and is
                // logged as step 10.
                if (person.Names != null && person.Names[0].DisplayName != "n/a")
                {
                    cItem.ID = person.ResourceName;
                    // LastUpdated comes from the first metadata source's raw update time,
                    // truncated to whole seconds as in Update. This is why the read mask includes
                    // person.metadata.
                    var d = DateTime.Parse(person.Metadata.Sources.FirstOrDefault().UpdateTimeRaw, null, System.Globalization.DateTimeStyles.RoundtripKind);
                    cItem.LastUpdated = new DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second);

                    // name
                    step = 20;
                    if (person.Names != null && person.Names.Count > 0)
                    {
                        // Only the first name and organization entries are read, and empty strings
                        // leave the item's existing values untouched.
                        if (!string.IsNullOrEmpty(person.Names[0].FamilyName)) cItem.FamilyName = person.Names[0].FamilyName;
                        if (!string.IsNullOrEmpty(person.Names[0].GivenName)) cItem.GivenName = person.Names[0].GivenName;
                    }
                    // organizations
                    step = 30;
                    if (person.Organizations != null && person.Organizations.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(person.Organizations[0].Name)) cItem.Company = person.Organizations[0].Name;
                        if (!string.IsNullOrEmpty(person.Organizations[0].Title)) cItem.JobPosition = person.Organizations[0].Title;
                        if (!string.IsNullOrEmpty(person.Organizations[0].Department)) cItem.Department = person.Organizations[0].Department;
                    }
                    // birthday
                    step = 40;
                    if (person.Birthdays != null && person.Birthdays.Count > 0)
                    {
                        var date = person.Birthdays[0].Date;
                        if (date != null)
                        {
                            int year = date.Year.GetValueOrDefault();
                            int month = date.Month.GetValueOrDefault();
                            int dd = date.Day.GetValueOrDefault();
                            // A birthday is kept only when year, month and day are all positive. A
                            // missing or zero year, as Google stores for birthdays without a year,
                            // is logged as a warning and leaves Birthday unset.
                            if (year > 0 && month > 0 && dd > 0)
                            {
                                cItem.Birthday = new DateTime(year, month, dd);
                            }
                            else
                            {
                                string txt = string.Empty;
                                if (!string.IsNullOrEmpty(person.Birthdays[0].Text)) txt = " ('" + person.Birthdays[0].Text + "')";
                                Logging.Add(null, "GoogleContactPeopleApi::ConvertGooglePerson2ContactItem", "Birthday in Google contacts without " +
                                    "year / wrong date " + txt + ". Outlook allows only bithdays with day, month and year. Warning 1", 
                                    "Please check contact: " + cItem.FamilyName + "," + cItem.GivenName, MessageType.Warning);
                            }
                        }
                        else if (!string.IsNullOrEmpty(person.Birthdays[0].Text))
                        {
                            // try to get text version
                            DateTime result;
                            // Without a structured date, the free-text birthday is parsed with
                            // DateTime.TryParse under the current culture, and the time of day is
                            // dropped. If parsing fails, a warning is logged.
                            if (DateTime.TryParse(person.Birthdays[0].Text, out result))
                            {
                                cItem.Birthday = new DateTime(result.Year, result.Month, result.Day);
                            }
                            else
                            {
                                string txt = string.Empty;
                                if (!string.IsNullOrEmpty(person.Birthdays[0].Text)) txt = "('" + person.Birthdays[0].Text + "')";
                                Logging.Add(null, "GoogleContactPeopleApi::ConvertGooglePerson2ContactItem", "Birthday in Google contacts without year / wrong date " + txt +
                                    ". Outlook allows only bithdays with day, month and year. Warning 2", "Please check contact: " + cItem.FamilyName + "," + cItem.GivenName,
                                    MessageType.Warning);
                            }
                        }
                    }
                    // notes
                    step = 50;
                    if (person.Biographies != null)
                    {
                        foreach (var b in person.Biographies)
                        {
                            // Only the first plain-text biography becomes Notes; HTML biographies
                            // are ignored.
                            if (b.ContentType == "TEXT_PLAIN") // TEXT_PLAIN, TEXT_HTML
                            {
                                cItem.Notes = b.Value;
                                break;
                            }
                        }
                    }
                    // EMail
                    step = 60;
                    // The email, phone and address lists are always rebuilt empty here, so a
                    // converted item never carries null lists for them. The reverse conversion
                    // relies on that when it enumerates them.
                    cItem.Emails = new List<CoIEmail>();
                    if (person.EmailAddresses != null)
                    {
                        foreach (var e in person.EmailAddresses)
                        {
                            cItem.Emails.Add(new CoIEmail(e.Value, this.GetRelationShipByString(e.Type)));
                        }
                    }

                    // Telefon
                    step = 70;
                    cItem.Phones = new List<CoIPhoneNumber>();
                    if (person.PhoneNumbers != null)
                    {
                        foreach (var n in person.PhoneNumbers)
                        {
                            cItem.Phones.Add(new CoIPhoneNumber(n.Value, this.GetRelationShipByString(n.Type)));
                        }
                    }

                    // Adressen
                    step = 80;
                    cItem.Adresses = new List<CIAdress>();
                    if (person.Addresses != null)
                    {
                        foreach (var a in person.Addresses)
                        {
                            // false is passed as the first CIAdress argument for every address,
                            // and the type string is mapped back through GetRelationShipByString.
                            cItem.Adresses.Add(new CIAdress(false, GetRelationShipByString(a.Type), a.StreetAddress, a.City, a.Region, a.PostalCode, a.Country));
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Logging.Add(ex, "GoogleContactPeopleApi::ConvertGooglePerson2ContactItem", "Error(" + step.ToString() + ") converting contact.", MessageType.Error);
            }

            return cItem;
        }

        #endregion


        #region ContactGroups

        /// <summary>
        /// Lists contact groups as P pairs of resource name and formatted name, sorted by the
        /// formatted name. It has no try/catch, so request errors propagate to the caller. Null
        /// group entries are skipped.
        /// </summary>
        public List<P> GetAllContactGroups()
        {
            List<P> m_Result = new List<P>();

            Google.Apis.PeopleService.v1.ContactGroupsResource res = new Google.Apis.PeopleService.v1.ContactGroupsResource(peopleService);
            Google.Apis.PeopleService.v1.ContactGroupsResource.ListRequest req = res.List();
            Google.Apis.PeopleService.v1.Data.ListContactGroupsResponse resp = req.Execute();

            List<string> m_ResNames = new List<string>();
            foreach (Google.Apis.PeopleService.v1.Data.ContactGroup g in resp.ContactGroups)
            {
                if (g != null)
                    m_Result.Add(new P(g.ResourceName, g.FormattedName));
            }

            return m_Result.OrderBy(p => p.V).ToList();
        }

        /// <summary>
        /// Removes every group whose formatted name exactly matches one of the listed English
        /// labels, leaving the groups the user created. The match is case-sensitive.
        /// </summary>
        public List<P> GetAllUserSpecificContactGroups()
        {
            List<P> m_result = GetAllContactGroups();
            m_result.RemoveAll(p => p.V == "Chat contacts");
            m_result.RemoveAll(p => p.V == "All Contacts");
            m_result.RemoveAll(p => p.V == "My Contacts");
            m_result.RemoveAll(p => p.V == "Friends");
            m_result.RemoveAll(p => p.V == "Family");
            m_result.RemoveAll(p => p.V == "Coworkers");
            m_result.RemoveAll(p => p.V == "Blocked");
            m_result.RemoveAll(p => p.V == "Starred");
            return m_result;
        }

        /// <summary>
        /// Reads a group's member resource names and fetches those people in batches of 200.
        /// groupName defaults to the resource name and only appears in logs. A group with no
        /// members logs a warning and returns an empty list.
        /// </summary>
        public List<ContactItem> GetContactsByGroup(string groupResourceName, string groupName = "")
        {
            if (string.IsNullOrEmpty(groupName)) groupName = groupResourceName;
            List<ContactItem> m_Result = new List<ContactItem>();

            try
            {
                Google.Apis.PeopleService.v1.ContactGroupsResource.GetRequest req = peopleService.ContactGroups.Get(groupResourceName);
                // Asks for up to 1000 member names in the single group request.
                req.MaxMembers = 1000;
                Google.Apis.PeopleService.v1.Data.ContactGroup resp = req.Execute();
                var members = resp.MemberResourceNames;
                if (members != null)
                {
                    m_Result = BatchGetContactItemsUnlimited(members.ToList());
                }
                else Logging.Add(null, "GoogleContactPeopleApi::GetContactsByGroup()", "Google contacts with label '" + groupName + "'(" + groupResourceName + ") not found.", MessageType.Warning);
            }
            catch (GoogleApiException gEx)
            {
                Logging.Add(gEx, "GoogleContactPeopleApi::GetContactsByGroup1()", GoogleApiException2String(gEx), MessageType.Error);
            }
            catch (System.Exception ex)
            {
                Logging.Add(ex, "GoogleContactPeopleApi::GetContactsByGroup2()", "Request '" + groupName + "'(" + groupResourceName + ") must not contain more than 200 resource names.", MessageType.Error);
            }

            return m_Result;
        }
        #endregion


        #region Labels

        /// <summary>
        /// Adds and/or removes one member of a group in a single modify request. With both names
        /// empty it returns without calling the API. Each list is created only for a non-empty
        /// name, so the unused side stays null. Failures are logged, not thrown.
        /// </summary>
        public void ContactGroupModifyMember(string groupResourceName, string memberResourceToAdd = "", string memberResourceToRemove = "")
        {
            if (string.IsNullOrEmpty(memberResourceToAdd) && string.IsNullOrEmpty(memberResourceToRemove))
                return;

            try
            {
                Google.Apis.PeopleService.v1.Data.ModifyContactGroupMembersRequest req = new Google.Apis.PeopleService.v1.Data.ModifyContactGroupMembersRequest();
                if (!string.IsNullOrEmpty(memberResourceToAdd))
                {
                    req.ResourceNamesToAdd = new List<string>();
                    req.ResourceNamesToAdd.Add(memberResourceToAdd);
                }
                if (!string.IsNullOrEmpty(memberResourceToRemove))
                {
                    req.ResourceNamesToRemove = new List<string>();
                    req.ResourceNamesToRemove.Add(memberResourceToRemove);
                }
                Google.Apis.PeopleService.v1.ContactGroupsResource.MembersResource.ModifyRequest ch = peopleService.ContactGroups.Members.Modify(req, groupResourceName);
                Google.Apis.PeopleService.v1.Data.ModifyContactGroupMembersResponse resp = ch.Execute();
            }
            catch (System.Exception ex)
            {
                Logging.Add(ex, "GoogleContactPeopleApi::ContactGroupModifyMember", "Modifying contact group. groupResourceName: " + groupResourceName + 
                    " memberResourceToAdd: " + memberResourceToAdd + " memberResourceToRemove: " + memberResourceToRemove, MessageType.Error);
            }
        }

        #endregion
    }
}
