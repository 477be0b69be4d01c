// Stands in for Google's People API v1 client library (Google.Apis.PeopleService.v1): PeopleServiceService with the
// people (connections, get, batch get, create, update, delete) and contact group calls DraviBex makes, answered as
// Google's servers answer them from the account's file (see GoogleStore).
using Google.Apis.PeopleService.v1.Data;
using Google.Apis.Services;
using Google.Apis.Stubs;
using Google.Apis.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;

namespace Google.Apis.PeopleService.v1
{
    public class PeopleServiceService
    {
        internal readonly BaseClientService.Initializer Initializer;

        public PeopleServiceService(BaseClientService.Initializer initializer)
        {
            Initializer = initializer;
            People = new PeopleResource(this);
            ContactGroups = new ContactGroupsResource(this);
        }

        public PeopleResource People { get; }
        public ContactGroupsResource ContactGroups { get; }

        internal T Run<T>(bool change, Func<AccountData, T> call) => GoogleStore.Run("people", Initializer, change, (data, account) => call(data));

        internal static GoogleApiException Error(HttpStatusCode code, string reason, string message) => GoogleStore.Error("people", code, reason, message);

        internal static Person Find(AccountData data, string resourceName)
        {
            Person person = data.People.Find(p => p.ResourceName == resourceName);
            if (person == null) throw Error(HttpStatusCode.NotFound, "notFound", "Requested entity was not found.");
            return person;
        }

        internal static ContactGroup FindGroup(AccountData data, string resourceName)
        {
            ContactGroup group = data.ContactGroups.Find(g => g.ResourceName == resourceName);
            if (group == null) throw Error(HttpStatusCode.NotFound, "notFound", "Requested entity was not found.");
            return group;
        }

        /// <summary>Copies the fields a mask names ("names,person.emailAddresses,...", any case).</summary>
        internal static void Copy(Person from, Person to, string mask)
        {
            if (string.IsNullOrEmpty(mask)) throw Error(HttpStatusCode.BadRequest, "badRequest", "Request must set a field mask.");
            HashSet<string> fields = new HashSet<string>(mask.Split(',').Select(f => f.Trim().ToLowerInvariant().Replace("person.", string.Empty)));
            if (fields.Contains("metadata")) to.Metadata = from.Metadata;
            if (fields.Contains("names")) to.Names = from.Names;
            if (fields.Contains("organizations")) to.Organizations = from.Organizations;
            if (fields.Contains("birthdays")) to.Birthdays = from.Birthdays;
            if (fields.Contains("biographies")) to.Biographies = from.Biographies;
            if (fields.Contains("emailaddresses")) to.EmailAddresses = from.EmailAddresses;
            if (fields.Contains("phonenumbers")) to.PhoneNumbers = from.PhoneNumbers;
            if (fields.Contains("addresses")) to.Addresses = from.Addresses;
        }

        internal static Person Masked(Person person, string mask)
        {
            Person masked = new Person { ResourceName = person.ResourceName, ETag = person.ETag };
            Copy(person, masked, mask);
            return masked;
        }

        /// <summary>A change: new etag, display names and metadata; the source's update time moves on.</summary>
        internal static void Touch(AccountData data, Person person)
        {
            DateTime now = data.NextChange();
            person.ETag = "%" + now.Ticks.ToString("x", CultureInfo.InvariantCulture);
            foreach (Name name in person.Names ?? new List<Name>())
                name.DisplayName = (name.GivenName + " " + name.FamilyName).Trim();
            person.Metadata = new PersonMetadata
            {
                Sources = new List<Source> { new Source { UpdateTimeRaw = now.ToString("yyyy-MM-dd'T'HH:mm:ss.ffffff'Z'", CultureInfo.InvariantCulture) } }
            };
        }
    }

    public class PeopleResource
    {
        private readonly PeopleServiceService service;

        public PeopleResource(PeopleServiceService service)
        {
            this.service = service;
            Connections = new ConnectionsResource(service);
        }

        public ConnectionsResource Connections { get; }

        public class ConnectionsResource
        {
            private readonly PeopleServiceService service;

            public ConnectionsResource(PeopleServiceService service) { this.service = service; }

            public ListRequest List(string resourceName) => new ListRequest(service, resourceName);

            public class ListRequest
            {
                private readonly PeopleServiceService service;

                /// <summary>
                /// resourceName is ignored, so any value lists the account's contacts; Google
                /// accepts only "people/me" here.
                /// </summary>
                public ListRequest(PeopleServiceService service, string resourceName) { this.service = service; }

                public string PageToken { get; set; }
                public string RequestMaskIncludeField { get; set; }

                /// <summary>The contacts, least recently changed first, one page (Google's default: 100 people) at a time.</summary>
                public ListConnectionsResponse Execute() => service.Run(false, data =>
                {
                    // The page token is the index of the first person on the page, so with 250
                    // contacts the tokens run "100", "200", then null. A token that isn't a number
                    // throws FormatException here, where Google answers 400. A missing field mask
                    // fails only if the page holds anyone, because Masked checks it for each
                    // person.
                    int start = string.IsNullOrEmpty(PageToken) ? 0 : int.Parse(PageToken, CultureInfo.InvariantCulture);
                    int size = 100;
                    List<Person> people = data.People.OrderBy(p => p.Metadata.Sources[0].UpdateTimeRaw, StringComparer.Ordinal).ToList();
                    return new ListConnectionsResponse
                    {
                        Connections = people.Skip(start).Take(size).Select(p => PeopleServiceService.Masked(p, RequestMaskIncludeField)).ToList(),
                        NextPageToken = start + size < people.Count ? (start + size).ToString(CultureInfo.InvariantCulture) : null
                    };
                });
            }
        }

        public class GetRequest
        {
            private readonly PeopleServiceService service;
            private readonly string resourceName;

            public GetRequest(PeopleServiceService service, string resourceName) { this.service = service; this.resourceName = resourceName; }

            public string RequestMaskIncludeField { get; set; }

            public Person Execute() => service.Run(false, data => PeopleServiceService.Masked(PeopleServiceService.Find(data, resourceName), RequestMaskIncludeField));
        }

        public class GetBatchGetRequest
        {
            private readonly PeopleServiceService service;

            public GetBatchGetRequest(PeopleServiceService service) { this.service = service; }

            public Repeatable<string> ResourceNames { get; set; }
            public string RequestMaskIncludeField { get; set; }

            public GetPeopleResponse Execute() => service.Run(false, data =>
            {
                List<string> names = ResourceNames?.ToList() ?? new List<string>();
                if (names.Count > 200) throw PeopleServiceService.Error(HttpStatusCode.BadRequest, "badRequest", "Request must not contain more than 200 resource names.");
                // An unknown name gives a PersonResponse whose Person is null and nothing more,
                // where Google's response also carries a not-found status and the requested
                // resource name.
                return new GetPeopleResponse
                {
                    Responses = names.Select(n => new PersonResponse
                    {
                        Person = data.People.Where(p => p.ResourceName == n).Select(p => PeopleServiceService.Masked(p, RequestMaskIncludeField)).FirstOrDefault()
                    }).ToList()
                };
            });
        }

        /// <summary>A new contact gets a resource name "people/c…" and joins My Contacts.</summary>
        public class CreateContactRequest
        {
            private readonly PeopleServiceService service;
            private readonly Person body;

            public CreateContactRequest(PeopleServiceService service, Person body) { this.service = service; this.body = body; }

            public Person Execute() => service.Run(true, data =>
            {
                Person person = GoogleStore.Clone(body);
                person.ResourceName = "people/c" + data.NextNumber().ToString(CultureInfo.InvariantCulture);
                PeopleServiceService.Touch(data, person);
                data.People.Add(person);
                ContactGroup myContacts = PeopleServiceService.FindGroup(data, "contactGroups/myContacts");
                myContacts.MemberResourceNames = myContacts.MemberResourceNames ?? new List<string>();
                myContacts.MemberResourceNames.Add(person.ResourceName);
                return person;
            });
        }

        /// <summary>Changes the fields named in UpdatePersonFields; the etag must be the current one.</summary>
        public class UpdateContactRequest
        {
            private readonly PeopleServiceService service;
            private readonly Person body;
            private readonly string resourceName;

            public UpdateContactRequest(PeopleServiceService service, Person body, string resourceName) { this.service = service; this.body = body; this.resourceName = resourceName; }

            public string UpdatePersonFields { get; set; }

            public Person Execute() => service.Run(true, data =>
            {
                Person person = PeopleServiceService.Find(data, resourceName);
                if (body.ETag != person.ETag)
                    throw PeopleServiceService.Error(HttpStatusCode.BadRequest, "failedPrecondition", "Request person.etag is different than the current person.etag. Clear local cache and get the latest person.");
                PeopleServiceService.Copy(GoogleStore.Clone(body), person, UpdatePersonFields);
                PeopleServiceService.Touch(data, person);
                return person;
            });
        }

        public class DeleteContactRequest
        {
            private readonly PeopleServiceService service;
            private readonly string resourceName;

            public DeleteContactRequest(PeopleServiceService service, string resourceName) { this.service = service; this.resourceName = resourceName; }

            public Empty Execute() => service.Run(true, data =>
            {
                data.People.Remove(PeopleServiceService.Find(data, resourceName));
                foreach (ContactGroup group in data.ContactGroups) group.MemberResourceNames?.Remove(resourceName);
                return new Empty();
            });
        }
    }

    public class ContactGroupsResource
    {
        private readonly PeopleServiceService service;

        public ContactGroupsResource(PeopleServiceService service)
        {
            this.service = service;
            Members = new MembersResource(service);
        }

        public MembersResource Members { get; }

        public ListRequest List() => new ListRequest(service);
        public GetRequest Get(string resourceName) => new GetRequest(service, resourceName);

        /// <summary>
        /// Copies only the resource name, formatted name and members, so Name and GroupType are
        /// null in every List and Get answer, unlike Google, which returns both.
        /// </summary>
        private static ContactGroup WithMembers(ContactGroup group, int maxMembers)
        {
            return new ContactGroup
            {
                ResourceName = group.ResourceName,
                FormattedName = group.FormattedName,
                MemberResourceNames = maxMembers > 0 && group.MemberResourceNames?.Count > 0 ? group.MemberResourceNames.Take(maxMembers).ToList() : null
            };
        }

        /// <summary>All groups, without their members.</summary>
        public class ListRequest
        {
            private readonly PeopleServiceService service;

            public ListRequest(PeopleServiceService service) { this.service = service; }

            public ListContactGroupsResponse Execute() => service.Run(false, data =>
                new ListContactGroupsResponse { ContactGroups = data.ContactGroups.Select(g => WithMembers(g, 0)).ToList() });
        }

        /// <summary>One group with at most MaxMembers members (Google's default: none).</summary>
        public class GetRequest
        {
            private readonly PeopleServiceService service;
            private readonly string resourceName;

            public GetRequest(PeopleServiceService service, string resourceName) { this.service = service; this.resourceName = resourceName; }

            public int? MaxMembers { get; set; }

            public ContactGroup Execute() => service.Run(false, data => WithMembers(PeopleServiceService.FindGroup(data, resourceName), MaxMembers ?? 0));
        }

        public class MembersResource
        {
            private readonly PeopleServiceService service;

            public MembersResource(PeopleServiceService service) { this.service = service; }

            public ModifyRequest Modify(ModifyContactGroupMembersRequest body, string resourceName) => new ModifyRequest(service, body, resourceName);

            /// <summary>Adds and removes members of a user label, My Contacts or Starred.</summary>
            public class ModifyRequest
            {
                private readonly PeopleServiceService service;
                private readonly ModifyContactGroupMembersRequest body;
                private readonly string resourceName;

                public ModifyRequest(PeopleServiceService service, ModifyContactGroupMembersRequest body, string resourceName) { this.service = service; this.body = body; this.resourceName = resourceName; }

                public ModifyContactGroupMembersResponse Execute() => service.Run(true, data =>
                {
                    ContactGroup group = PeopleServiceService.FindGroup(data, resourceName);
                    if (group.GroupType == "SYSTEM_CONTACT_GROUP" && group.Name != "myContacts" && group.Name != "starred")
                        throw PeopleServiceService.Error(HttpStatusCode.BadRequest, "badRequest", "Cannot modify members of a system contact group.");
                    if (group.MemberResourceNames == null) group.MemberResourceNames = new List<string>();
                    foreach (string name in body.ResourceNamesToAdd ?? new List<string>())
                    {
                        // A name that isn't one of the account's people is skipped without notice,
                        // where Google reports it in the response's notFoundResourceNames; a name
                        // already present isn't added twice.
                        if (data.People.Any(p => p.ResourceName == name) && !group.MemberResourceNames.Contains(name)) group.MemberResourceNames.Add(name);
                    }
                    foreach (string name in body.ResourceNamesToRemove ?? new List<string>()) group.MemberResourceNames.Remove(name);
                    return new ModifyContactGroupMembersResponse();
                });
            }
        }
    }
}
