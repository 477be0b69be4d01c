// Stands in for Google's servers behind the Calendar API v3 and the People API v1: each account's calendars, events,
// people and contact groups live in one JSON file per account (<account>.json) in the folder named by the environment
// variable DRAVIBEX_GOOGLE_DATA (default: "DraviBexGoogle" in the user's home folder). The account is the UserId of the
// UserCredential handed in by BaseClientService.Initializer.HttpClientInitializer.
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.PeopleService.v1.Data;
using Google.Apis.Requests;
using Google.Apis.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;

namespace Google.Apis.Stubs
{
    internal class AccountData
    {
        public List<CalendarListEntry> Calendars = new List<CalendarListEntry>();
        public Dictionary<string, List<Event>> Events = new Dictionary<string, List<Event>>();
        public List<Person> People = new List<Person>();
        public List<ContactGroup> ContactGroups = new List<ContactGroup>();
        public long LastNumber;
        public long LastChangeTicks;

        public long NextNumber() => ++LastNumber;

        /// <summary>The time of a change: now, but always later than the change before.</summary>
        public DateTime NextChange()
        {
            long ticks = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond * TimeSpan.TicksPerMillisecond;
            LastChangeTicks = Math.Max(ticks, LastChangeTicks + TimeSpan.TicksPerMillisecond);
            return new DateTime(LastChangeTicks, DateTimeKind.Utc);
        }
    }

    internal static class GoogleStore
    {
        private static readonly object Lock = new object();
        private static readonly JsonSerializerSettings Json = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Formatting = Formatting.Indented,
            ContractResolver = new OmitEmptyLists()
        };

        /// <summary>Google's answers leave out empty lists (an event's "overrides": [] comes back without overrides).</summary>
        private class OmitEmptyLists : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.ShouldSerialize = o => !(property.ValueProvider.GetValue(o) is ICollection c && c.Count == 0);
                return property;
            }
        }

        public static string Folder => Environment.GetEnvironmentVariable("DRAVIBEX_GOOGLE_DATA") is string folder && folder.Length > 0
            ? folder : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "DraviBexGoogle");

        /// <summary>Runs one call on the account's data; a call that changes it writes the file.</summary>
        public static T Run<T>(string service, BaseClientService.Initializer initializer, bool change, Func<AccountData, string, T> call)
        {
            // The account is the credential's UserId, and its token is never checked, unlike
            // Google, which knows the account only by the access token a call sends.
            string account = (initializer.HttpClientInitializer as UserCredential)?.UserId;
            if (string.IsNullOrEmpty(account))
                throw Error(service, HttpStatusCode.Unauthorized, "authError", "Request had invalid authentication credentials.");
            lock (Lock)
            {
                string file = Path.Combine(Folder, account + ".json");
                bool exists = File.Exists(file);
                AccountData data = exists ? JsonConvert.DeserializeObject<AccountData>(File.ReadAllText(file), Json) : NewAccount(account);
                T result = call(data, account);
                if (change || !exists)
                {
                    Directory.CreateDirectory(Folder);
                    File.WriteAllText(file, JsonConvert.SerializeObject(data, Json));
                }
                return result;
            }
        }

        public static T Clone<T>(T o) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(o, Json), Json);

        public static GoogleApiException Error(string service, HttpStatusCode code, string reason, string message)
        {
            return new GoogleApiException(service, message)
            {
                HttpStatusCode = code,
                Error = new RequestError
                {
                    Code = (int)code,
                    Message = message,
                    Errors = new List<SingleError> { new SingleError { Domain = "global", Reason = reason, Message = message } }
                }
            };
        }

        private static AccountData NewAccount(string account)
        {
            AccountData data = new AccountData();
            // A new account's primary calendar gets the local zone's id when that id has a '/' and
            // "UTC" otherwise (as with a Windows id such as "W. Europe Standard Time"), not the
            // zone set in the account as at Google.
            data.Calendars.Add(new CalendarListEntry
            {
                Id = account,
                Summary = account,
                AccessRole = "owner",
                Primary = true,
                TimeZone = TimeZoneInfo.Local.Id.Contains("/") ? TimeZoneInfo.Local.Id : "UTC",
                DefaultReminders = new List<EventReminder> { new EventReminder { Method = "popup", Minutes = 30 } }
            });
            string[][] groups =
            {
                new[] { "myContacts", "My Contacts" }, new[] { "starred", "Starred" }, new[] { "chatBuddies", "Chat contacts" },
                new[] { "all", "All Contacts" }, new[] { "friends", "Friends" }, new[] { "family", "Family" },
                new[] { "coworkers", "Coworkers" }, new[] { "blocked", "Blocked" }
            };
            data.ContactGroups.AddRange(groups.Select(g => new ContactGroup
            {
                ResourceName = "contactGroups/" + g[0],
                Name = g[0],
                FormattedName = g[1],
                GroupType = "SYSTEM_CONTACT_GROUP",
                MemberResourceNames = new List<string>()
            }));
            return data;
        }
    }
}
