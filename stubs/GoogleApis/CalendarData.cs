// Stands in for the data classes of Google's Calendar API v3 client library (Google.Apis.Calendar.v3.Data),
// with the members DraviBex calls. The library is not served by NuGet here.
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Google.Apis.Calendar.v3.Data
{
    /// <summary>
    /// No class here carries the library's JSON property names, so Json.NET writes these under
    /// their C# names (Items, NextPageToken), where the library's attributes give Google's names
    /// (items, nextPageToken).
    /// </summary>
    public class CalendarList
    {
        public IList<CalendarListEntry> Items { get; set; }
    }

    public class CalendarListEntry
    {
        public string Id { get; set; }
        public string Summary { get; set; }
        public string AccessRole { get; set; }
        public bool? Primary { get; set; }
        public string TimeZone { get; set; }
        public IList<EventReminder> DefaultReminders { get; set; }
    }

    public class Events
    {
        public IList<Event> Items { get; set; }
        public string NextPageToken { get; set; }
    }

    public class Event
    {
        public string Id { get; set; }
        public string Status { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public EventDateTime Start { get; set; }
        public EventDateTime End { get; set; }
        public IList<string> Recurrence { get; set; }
        public RemindersData Reminders { get; set; }
        public string UpdatedRaw { get; set; }

        [JsonIgnore]
        public DateTimeOffset? UpdatedDateTimeOffset =>
            UpdatedRaw == null ? (DateTimeOffset?)null : DateTimeOffset.Parse(UpdatedRaw, CultureInfo.InvariantCulture);

        public class RemindersData
        {
            public bool? UseDefault { get; set; }
            public IList<EventReminder> Overrides { get; set; }
        }
    }

    public class EventDateTime
    {
        public string Date { get; set; }
        public string DateTimeRaw { get; set; }
        public string TimeZone { get; set; }
    }

    public class EventReminder
    {
        public string Method { get; set; }
        public int? Minutes { get; set; }
    }
}
