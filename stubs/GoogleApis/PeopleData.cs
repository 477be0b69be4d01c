// Stands in for the data classes of Google's People API v1 client library (Google.Apis.PeopleService.v1.Data),
// with the members DraviBex calls. The library is not served by NuGet here.
using System.Collections.Generic;

namespace Google.Apis.PeopleService.v1.Data
{
    /// <summary>
    /// As in the calendar classes, no JSON property names are declared, so Json.NET uses the C#
    /// names (ResourceName, ETag), where the library's attributes give Google's names
    /// (resourceName, etag).
    /// </summary>
    public class Person
    {
        public string ResourceName { get; set; }
        public string ETag { get; set; }
        public PersonMetadata Metadata { get; set; }
        public IList<Name> Names { get; set; }
        public IList<Organization> Organizations { get; set; }
        public IList<Birthday> Birthdays { get; set; }
        public IList<Biography> Biographies { get; set; }
        public IList<EmailAddress> EmailAddresses { get; set; }
        public IList<PhoneNumber> PhoneNumbers { get; set; }
        public IList<Address> Addresses { get; set; }
    }

    public class PersonMetadata
    {
        public IList<Source> Sources { get; set; }
    }

    public class Source
    {
        public string UpdateTimeRaw { get; set; }
    }

    public class Name
    {
        public string DisplayName { get; set; }
        public string GivenName { get; set; }
        public string FamilyName { get; set; }
    }

    public class Organization
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public string Department { get; set; }
    }

    public class Birthday
    {
        public Date Date { get; set; }
        public string Text { get; set; }
    }

    public class Date
    {
        public int? Year { get; set; }
        public int? Month { get; set; }
        public int? Day { get; set; }
    }

    public class Biography
    {
        public string ContentType { get; set; }
        public string Value { get; set; }
    }

    public class EmailAddress
    {
        public string Value { get; set; }
        public string Type { get; set; }
    }

    public class PhoneNumber
    {
        public string Value { get; set; }
        public string Type { get; set; }
    }

    public class Address
    {
        public string StreetAddress { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string Type { get; set; }
    }

    public class ListConnectionsResponse
    {
        public IList<Person> Connections { get; set; }
        public string NextPageToken { get; set; }
    }

    public class GetPeopleResponse
    {
        public IList<PersonResponse> Responses { get; set; }
    }

    public class PersonResponse
    {
        public Person Person { get; set; }
    }

    public class ContactGroup
    {
        public string ResourceName { get; set; }
        public string Name { get; set; }
        public string FormattedName { get; set; }
        public string GroupType { get; set; }
        public IList<string> MemberResourceNames { get; set; }
    }

    public class ListContactGroupsResponse
    {
        public IList<ContactGroup> ContactGroups { get; set; }
    }

    public class ModifyContactGroupMembersRequest
    {
        public IList<string> ResourceNamesToAdd { get; set; }
        public IList<string> ResourceNamesToRemove { get; set; }
    }

    /// <summary>
    /// Empty in this stub, unlike the library's response, which lists the names that weren't found
    /// (NotFoundResourceNames).
    /// </summary>
    public class ModifyContactGroupMembersResponse
    {
    }

    public class Empty
    {
    }
}
