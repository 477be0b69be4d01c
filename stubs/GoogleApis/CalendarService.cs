// Stands in for Google's Calendar API v3 client library (Google.Apis.Calendar.v3): CalendarService with the CalendarList
// and Events calls DraviBex makes, answered as Google's servers answer them from the account's file (see GoogleStore).
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Services;
using Google.Apis.Stubs;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;

namespace Google.Apis.Calendar.v3
{
    /// <summary>
    /// Answers the Calendar API v3 calendar-list and event calls from the account data that
    /// GoogleStore.Run hands each call, and reports failures as GoogleApiException with Google's
    /// status and reason. Each request object keeps its arguments until Execute. Writes pass change
    /// as true to Run. Stored events get only a status, reminders, an update time and an id here;
    /// there is no Created, ETag or iCalUID of their own.
    /// </summary>
    public class CalendarService
    {
        internal readonly BaseClientService.Initializer Initializer;

        public CalendarService(BaseClientService.Initializer initializer)
        {
            Initializer = initializer;
            CalendarList = new CalendarListResource(this);
            Events = new EventsResource(this);
        }

        public CalendarListResource CalendarList { get; }
        public EventsResource Events { get; }

        internal T Run<T>(bool change, Func<AccountData, string, T> call) => GoogleStore.Run("calendar", Initializer, change, call);

        internal static GoogleApiException Error(HttpStatusCode code, string reason, string message) => GoogleStore.Error("calendar", code, reason, message);

        /// <summary>The calendar of a call ("primary" names the account's own); writing needs the role writer or owner.</summary>
        internal static CalendarListEntry Calendar(AccountData data, string account, string calendarId, bool write)
        {
            if (calendarId == "primary") calendarId = account;
            CalendarListEntry calendar = data.Calendars.Find(c => c.Id == calendarId);
            if (calendar == null) throw Error(HttpStatusCode.NotFound, "notFound", "Not Found");
            if (write && calendar.AccessRole != "owner" && calendar.AccessRole != "writer")
                throw Error(HttpStatusCode.Forbidden, "requiredAccessLevel", "You need to have writer access to this calendar.");
            if (!data.Events.ContainsKey(calendar.Id)) data.Events[calendar.Id] = new List<Event>();
            return calendar;
        }

        /// <summary>The stored copy of an event sent in: "confirmed" and the calendar's reminders unless it says otherwise.</summary>
        internal static Event Stored(AccountData data, Event body)
        {
            Event stored = GoogleStore.Clone(body);
            if (stored.Status == null) stored.Status = "confirmed";
            if (stored.Reminders == null) stored.Reminders = new Event.RemindersData { UseDefault = true };
            Touch(data, stored);
            return stored;
        }

        /// <summary>A change: Updated moves on.</summary>
        internal static void Touch(AccountData data, Event e) => e.UpdatedRaw = data.NextChange().ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);

        internal static Event Find(AccountData data, CalendarListEntry calendar, string eventId)
        {
            Event found = data.Events[calendar.Id].Find(e => e.Id == eventId);
            if (found == null) throw Error(HttpStatusCode.NotFound, "notFound", "Not Found");
            return found;
        }
    }

    public class CalendarListResource
    {
        private readonly CalendarService service;

        public CalendarListResource(CalendarService service) { this.service = service; }

        public ListRequest List() => new ListRequest(service);

        public class ListRequest
        {
            private readonly CalendarService service;

            public ListRequest(CalendarService service) { this.service = service; }

            /// <summary>
            /// Every calendar of the account comes back on a single page with no NextPageToken,
            /// whereas Google pages calendarList.list.
            /// </summary>
            public CalendarList Execute() => service.Run(false, (data, account) => new CalendarList { Items = data.Calendars });
        }
    }

    public class EventsResource
    {
        private readonly CalendarService service;

        public EventsResource(CalendarService service) { this.service = service; }

        public ListRequest List(string calendarId) => new ListRequest(service, calendarId);
        public GetRequest Get(string calendarId, string eventId) => new GetRequest(service, calendarId, eventId);
        public InsertRequest Insert(Event body, string calendarId) => new InsertRequest(service, body, calendarId);
        public UpdateRequest Update(Event body, string calendarId, string eventId) => new UpdateRequest(service, body, calendarId, eventId);
        public DeleteRequest Delete(string calendarId, string eventId) => new DeleteRequest(service, calendarId, eventId);

        public class ListRequest
        {
            private readonly CalendarService service;
            private readonly string calendarId;

            public ListRequest(CalendarService service, string calendarId) { this.service = service; this.calendarId = calendarId; }

            /// <summary>Lower bound (exclusive) for an event's end.</summary>
            public DateTimeOffset? TimeMinDateTimeOffset { get; set; }
            /// <summary>Upper bound (exclusive) for an event's start.</summary>
            public DateTimeOffset? TimeMaxDateTimeOffset { get; set; }
            /// <summary>At most this many events on a page (Google's default 250, at most 2500).</summary>
            public int? MaxResults { get; set; }
            /// <summary>The page that NextPageToken of the page before names.</summary>
            public string PageToken { get; set; }
            public bool? ShowDeleted { get; set; }

            public Events Execute() => service.Run(false, (data, account) =>
            {
                CalendarListEntry calendar = CalendarService.Calendar(data, account, calendarId, false);
                List<Event> items = data.Events[calendar.Id]
                    .Where(e => ShowDeleted == true || e.Status != "cancelled")
                    .Where(e => e.Start == null || e.End == null || InWindow(e, calendar.TimeZone)).ToList();
                // The page token in this stub is the decimal index of the page's first event,
                // unlike Google's opaque tokens. For example, with 600 matching events and no
                // MaxResults, the first page holds items 0 to 249 and names "250".
                int start = string.IsNullOrEmpty(PageToken) ? 0 : int.Parse(PageToken, CultureInfo.InvariantCulture);
                int size = Math.Min(MaxResults ?? 250, 2500);
                return new Events
                {
                    Items = items.Skip(start).Take(size).ToList(),
                    NextPageToken = start + size < items.Count ? (start + size).ToString(CultureInfo.InvariantCulture) : null
                };
            });

            private bool InWindow(Event e, string calendarZone)
            {
                DateTimeOffset start = When(e.Start, calendarZone);
                DateTimeOffset end = When(e.End, calendarZone);
                string rule = e.Recurrence?.FirstOrDefault(r => r.StartsWith("RRULE", StringComparison.OrdinalIgnoreCase));
                if (rule != null) end = Until(rule, end - start);    // a series reaches to its last instance
                return (TimeMaxDateTimeOffset == null || start < TimeMaxDateTimeOffset) && (TimeMinDateTimeOffset == null || end > TimeMinDateTimeOffset);
            }

            private static DateTimeOffset When(EventDateTime d, string calendarZone)
            {
                if (d.DateTimeRaw != null) return DateTimeOffset.Parse(d.DateTimeRaw, CultureInfo.InvariantCulture);
                DateTime day = DateTime.ParseExact(d.Date, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                TimeZoneInfo zone = TimeZoneInfo.Utc;
                try { zone = TimeZoneInfo.FindSystemTimeZoneById(d.TimeZone ?? calendarZone); } catch (Exception) { }
                return new DateTimeOffset(day, zone.GetUtcOffset(day));
            }

            private static DateTimeOffset Until(string rule, TimeSpan duration)
            {
                string until = rule.Split(':', ';').FirstOrDefault(p => p.StartsWith("UNTIL=", StringComparison.OrdinalIgnoreCase));
                // Only UNTIL ends a series here, so a rule limited by COUNT counts as reaching
                // without end and matches every later window, whereas Google ends such a series at
                // its last instance.
                if (until == null) return DateTimeOffset.MaxValue;
                until = until.Substring(6);
                DateTimeOffset last = DateTimeOffset.ParseExact(until, until.Length == 8 ? "yyyyMMdd" : "yyyyMMdd'T'HHmmss'Z'",
                    CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
                return until.Length == 8 ? last.AddDays(1) + duration : last + duration;
            }
        }

        public class GetRequest
        {
            private readonly CalendarService service;
            private readonly string calendarId, eventId;

            public GetRequest(CalendarService service, string calendarId, string eventId) { this.service = service; this.calendarId = calendarId; this.eventId = eventId; }

            public Event Execute() => service.Run(false, (data, account) =>
                CalendarService.Find(data, CalendarService.Calendar(data, account, calendarId, false), eventId));
        }

        public class InsertRequest
        {
            private readonly CalendarService service;
            private readonly Event body;
            private readonly string calendarId;

            public InsertRequest(CalendarService service, Event body, string calendarId) { this.service = service; this.body = body; this.calendarId = calendarId; }

            public Event Execute() => service.Run(true, (data, account) =>
            {
                CalendarListEntry calendar = CalendarService.Calendar(data, account, calendarId, true);
                Event created = CalendarService.Stored(data, body);
                // A fresh 32-hex-digit id replaces any id the body carries, while Google accepts
                // an event id chosen by the client.
                created.Id = Guid.NewGuid().ToString("N");
                data.Events[calendar.Id].Add(created);
                return created;
            });
        }

        public class UpdateRequest
        {
            private readonly CalendarService service;
            private readonly Event body;
            private readonly string calendarId, eventId;

            public UpdateRequest(CalendarService service, Event body, string calendarId, string eventId)
            {
                this.service = service; this.body = body; this.calendarId = calendarId; this.eventId = eventId;
            }

            public Event Execute() => service.Run(true, (data, account) =>
            {
                CalendarListEntry calendar = CalendarService.Calendar(data, account, calendarId, true);
                Event old = CalendarService.Find(data, calendar, eventId);
                Event updated = CalendarService.Stored(data, body);
                updated.Id = old.Id;
                List<Event> events = data.Events[calendar.Id];
                events[events.IndexOf(old)] = updated;
                return updated;
            });
        }

        public class DeleteRequest
        {
            private readonly CalendarService service;
            private readonly string calendarId, eventId;

            public DeleteRequest(CalendarService service, string calendarId, string eventId) { this.service = service; this.calendarId = calendarId; this.eventId = eventId; }

            /// <summary>Leaves the event "cancelled", as Google does; a second delete is 410 Gone.</summary>
            public string Execute() => service.Run(true, (data, account) =>
            {
                Event deleted = CalendarService.Find(data, CalendarService.Calendar(data, account, calendarId, true), eventId);
                if (deleted.Status == "cancelled") throw CalendarService.Error(HttpStatusCode.Gone, "deleted", "Resource has been deleted");
                deleted.Status = "cancelled";
                CalendarService.Touch(data, deleted);
                return string.Empty;
            });
        }
    }
}
