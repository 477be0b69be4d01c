/*
 * Reads, creates, updates and deletes Google Calendar events for a synchronization program,
 * converting between Google's Event type and the shared CalendarItem type. Connect must succeed
 * first, because every request goes through the CalendarService it stores. Calendar metadata (the
 * calendar list, one time zone and default reminders) is kept in instance fields, so lookups by
 * ID, by the "primary" alias or by access role do not always need a new request. Write operations
 * first check the calendar's access role from that cached list, then convert a CalendarItem to an
 * Event, send it and convert the reply back. Failures are logged and turned into null, false or 0
 * instead of being thrown, and a "Rate Limit Exceeded" reply blocks the thread for 40 seconds
 * before the method returns.
 */
using DraviBex.Common;
using Google;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Requests;
using Google.Apis.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using TimeZoneConverter;

namespace DraviBex.GoogleHandler
{
    /// <summary>
    /// Holds one authorized calendar service plus lazily filled caches; the calendar list and
    /// reminder caches are only ever added to by the methods here.
    /// </summary>
    public class GoogleCalendar
    {
        /// <summary>
        /// Null until Connect gets a credential, and set back to null when Connect gets none;
        /// Connect must succeed before any event method is used.
        /// </summary>
        private CalendarService calendarConnection = null;
        /// <summary>
        /// Replaced by the constructor argument; it supplies the default account name, the day
        /// offsets of the sync window and the rules used by ToSynchronize.
        /// </summary>
        private readonly Settings _Settings = new Settings();
        /// <summary>
        /// Together with TimeZoneCalendarID this caches one calendar's time zone: the value is
        /// valid only for the ID stored beside it, where an empty ID stands for the primary
        /// calendar.
        /// </summary>
        private string CalendarTimeZone = string.Empty;
        private string TimeZoneCalendarID = string.Empty;
        /// <summary>
        /// Filled by GetAllCalendars on the first call that finds it empty; calendars with an empty
        /// title are never stored, so ID lookups against this list miss them.
        /// </summary>
        private readonly List<GoogleCalendarInfo> Calendars = new List<GoogleCalendarInfo>();
        /// <summary>
        /// Default reminder minutes per calendar, keyed by the ID string exactly as passed in,
        /// including the literal "primary"; only successful lookups are stored.
        /// </summary>
        private readonly List<GoogleCalendarDefaultReminder> listGoogleCalendarDefaultReminder = new List<GoogleCalendarDefaultReminder>();

        public GoogleCalendar(Settings settings)
        {
            _Settings = settings;
        }

        /// <summary>
        /// Connect with Google calendar
        /// </summary>
        /// <returns></returns>
        public bool Connect(string googleAccount="")
        {
            try
            {
                // An empty argument falls back to the configured account, so Connect() with no
                // argument authorizes the account from the settings.
                if (string.IsNullOrEmpty(googleAccount)) googleAccount = _Settings.Data.GoogleAccount;
                GoogleBasics googleBasics = new GoogleBasics();

                // GoogleBasics performs the OAuth authorization; a null credential means the
                // account could not be authorized and is reported as false without an exception.
                UserCredential credential = googleBasics.Connect(googleAccount);

                if (credential != null)
                {
                    // Create Google Calendar API service.
                    var service = new BaseClientService.Initializer()
                    {
                        HttpClientInitializer = credential,
                        ApplicationName = "DraviBex",
                    };
                    // Replaces any earlier service; the cached calendar list, time zone and
                    // reminders are kept rather than reset.
                    calendarConnection = new CalendarService(service);
                }
                else
                {
                    // Clearing the service here makes later calls fail or log "connection missed"
                    // instead of using an older account's service.
                    calendarConnection = null;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // If the exception happens before the service is assigned, calendarConnection
                // keeps its previous value while the method reports false.
                Logging.Add(ex, "GoogleCalendar::Connect", "Error authorization account.", "Account: " + googleAccount , MessageType.rwError);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Get all user calendars
        /// </summary> 
        /// <returns></returns>
        public List<GoogleCalendarInfo> GetAllCalendars()
        {
            // errStep records how far the request got (10 resource, 11 list request, 15 response,
            // 20 iterating), so the log entry shows where an exception happened.
            int errStep = 0;

            // The list is built only once; later calls return the cached entries without
            // contacting Google, even if calendars were added or roles changed since.
            if (Calendars.Count() == 0)   // Neu erzeugen
            {
                try
                {
                    if (calendarConnection != null)
                    {
                        errStep = 10;
                        var calendarListResource = calendarConnection.CalendarList;
                        if (calendarListResource != null)
                        {
                            errStep = 11;

                            // A single List call is executed without a page token, so only the
                            // entries of its first result page are read.
                            var calendarList = calendarListResource.List().Execute(); // Alle Calendar holen

                            errStep = 15;

                            if (calendarList != null)
                            {
                                var items = calendarList.Items;

                                errStep = 20;

                                // AccessRole and Primary are kept per entry because
                                // CalendarIsWriteProtected and the "primary" lookups depend on
                                // them.
                                foreach (CalendarListEntry c in items)
                                {
                                    string title = c.Summary;
                                    if (!string.IsNullOrEmpty(title))
                                        Calendars.Add(new GoogleCalendarInfo( c.Id, c.AccessRole, c.Summary, c.Primary));
                                }
                            }
                        } 
                        else
                        {
                            Logging.Add(null, "GoogleCalendar::GetAllCalendars()", $"Calender Connection missed(1).", MessageType.rwError);
                        }
                        
                    }
                    else
                        Logging.Add(null, "GoogleCalendar::GetAllCalendars()", $"Calender Connection missed(2).", MessageType.rwError);
                }
                catch (GoogleApiException ex)
                {
                    // The expanded error text adds each SingleError's domain and reason, which the
                    // plain exception message may not show.
                    string errMessage = GoogleApiException2String(ex);
                    Logging.Add(ex, "GoogleCalendar::GetAllCalendars()", "Error(" + errStep.ToString() + ") getting Google calendars. Error: " + errMessage, MessageType.rwError);
                }
                catch (Exception ex)
                {
                    Logging.Add(ex, "GoogleCalendar::GetAllCalendars()", "Error(" + errStep.ToString() + ") getting Google calendars.", MessageType.rwError);
                }
            }

            // The cached list itself is returned, so a caller that modifies it changes the cache;
            // after a failure it may be empty, and the next call tries again.
            return Calendars;
        }


        /// <summary>
        /// get default reminder of calendar (time before event occurs as pop-up in google calendar)
        /// </summary>
        /// <param name="calendar"></param>
        /// <returns></returns>
        private int GetDefaultReminderOfCalendar(string calendar)
        {
            // Zero is the result of every path that finds no minutes, meaning no reminder.
            int ret = 0;

            // A cache hit returns the stored minutes without an API call; the same lambda runs
            // twice, once to test and once to read.
            if (listGoogleCalendarDefaultReminder.Count > 0 && listGoogleCalendarDefaultReminder.Find(p => p.Calendar == calendar) != null)
                return listGoogleCalendarDefaultReminder.Find(p => p.Calendar == calendar).Reminder;

            try
            {
                if (calendarConnection != null)
                {
                    var calendarListResource = calendarConnection.CalendarList;
                    if (calendarListResource != null)
                    {

                        // On a cache miss the whole calendar list is requested again,
                        // independently of the Calendars cache.
                        var calendarList = calendarListResource.List().Execute(); // Alle Calendar holen

                        if (calendarList != null)
                        {
                            var items = calendarList.Items;

                            if (items != null)
                            {
                                foreach (CalendarListEntry c in items)
                                {
                                    // Entries without a title are skipped, the same rule
                                    // GetAllCalendars uses.
                                    if (c == null || c.Summary == null) continue;
                                    string summary = c.Summary;
                                    // The literal "primary" matches whichever entry has Primary
                                    // set, so callers may pass either the alias or the real ID.
                                    if (c.Id == calendar || (calendar == "primary" && c.Primary.GetValueOrDefault()))
                                    {
                                        // c.Reminders has default value. No just reminders!
                                        if (c.DefaultReminders != null && c.DefaultReminders.Count > 0)
                                        {
                                            // Only the first default reminder is used; a calendar
                                            // with popups at 10 and 30 minutes yields whichever
                                            // Google lists first.
                                            int? min = c.DefaultReminders[0].Minutes;
                                            if (min != null)
                                            {
                                                ret = min.Value;
                                                // The value is cached under the ID as passed, so
                                                // "primary" and the primary calendar's real ID get
                                                // separate cache entries.
                                                listGoogleCalendarDefaultReminder.Add(new GoogleCalendarDefaultReminder(calendar, ret));
                                                // The loop stops only once minutes were found;
                                                // otherwise it keeps scanning the remaining entries.
                                                break;
                                            }
                                        } 
                                        else
                                        {
                                            // A calendar without default reminders is not cached,
                                            // so every later event from it that uses the default
                                            // triggers another list request.
                                            Logging.Add(null, "GoogleCalendar::GetDefaultReminderOfCalendar()", "Default reminder for calender not found. Set reminter to 0 minutes.", "Calendar: " + summary, MessageType.rwWarning);
                                        }
                                    }
                                }
                            } 
                            // else no entries for calendar
                        }
                        else
                        {
                            Logging.Add(null, "GoogleCalendar::GetDefaultReminderOfCalendar()", $"No Calender(s) found(2). Set reminter to 0 minutes.",  MessageType.rwWarning);
                        }
                    }
                    else
                    {
                        Logging.Add(null, "GoogleCalendar::GetDefaultReminderOfCalendar()", $"Calender Connection missed(1). Set reminter to 0 minutes.", MessageType.rwWarning);
                    }

                }
                    else
                    Logging.Add(null, "GoogleCalendar::GetDefaultReminderOfCalendar()", $"Calender Connection missed(2). Set reminter to 0 minutes.", MessageType.rwWarning);
            }
            catch (Exception ex)
            {
                // Only logged as a warning, since a missing default reminder simply yields 0
                // minutes.
                Logging.Add(ex, "GoogleCalendar::GetDefaultReminderOfCalendar()", "Warning: Google calendar default reminder not found. Set reminter to 0 minutes.", MessageType.rwWarning);
            }

            return ret;
        }


        /// <summary>
        /// Lesen der Stamm-Termin ID des Google Accounts holen
        /// </summary>
        /// <returns></returns>
        public string GetPrimaryCalendarID()
        {
            List<GoogleCalendarInfo> items = GetAllCalendars();
            GoogleCalendarInfo info = null;

            // The placeholder text, not null, is returned when no cached calendar is flagged
            // primary, so callers that test for null will not notice the miss.
            string ret = "calendar ID unknown";

            info = items.Find(p => p.Primary.GetValueOrDefault());
            if (info != null) ret = info.ID;

            return ret;
        }


        /// <summary>
        /// Is calendar write protected
        /// </summary>
        /// <param name="calendarID"></param>
        /// <returns>1=Fehler 2=Write potected 3=Write granted</returns>
        public int CalendarIsWriteProtected(string calendarID)
        {
            // Uses the cached list, so the access role reflects the state at the time the list was
            // first loaded.
            List<GoogleCalendarInfo> items = GetAllCalendars();
            if (items == null) return 1;

            string AccessRole = string.Empty;

            // The alias "primary" is resolved through the Primary flag, because the cached entries
            // carry real IDs.
            if (calendarID == "primary")
            {
                GoogleCalendarInfo info1 = items.Find(p => p.Primary.GetValueOrDefault());
                if (info1 == null)
                {
                    return 1;   // Calender not found
                }
                AccessRole = info1.AccessRole;
            } 
            else
            {
                GoogleCalendarInfo info = items.Find(p => p.ID == calendarID);
                if (info == null)
                {
                    return 1;   // Calender not found
                }
                AccessRole = info.AccessRole;
            }


            // Only the roles writer and owner allow changes; reader, freeBusyReader or any other
            // value yields 2. A shared calendar with role reader therefore makes
            // CreateCalendarItem log a warning and return null.
            if (AccessRole == "writer" || AccessRole == "owner")
            {
                return 3;
            }
            else
                return 2;
        }


        /// <summary>
        /// Used for log text; returns a descriptive placeholder instead of null when nothing
        /// matches, and resolves "primary" through the Primary flag.
        /// </summary>
        public string GetCalendarNameFromID (string calendarID)
        {
            List<GoogleCalendarInfo> items = GetAllCalendars();

            GoogleCalendarInfo info = null; 

            string ret = "calendar(ID) unknown";

            // This text is kept only when the following search also finds nothing; a match
            // overwrites it with the calendar's title.
            if (items == null || items.Count == 0) ret = "no calendars found";
            
            if (calendarID == "primary") 
                info = items.Find(p => p.Primary.GetValueOrDefault());
            else
                info = items.Find(p => p.ID == calendarID);

            if (info != null) ret = info.Summary;

            return ret;
        }


        /// <summary>
        /// Get the time zone of the calendar
        /// </summary>
        /// <returns></returns>
        public string GetCalendarTimeZone(string calendarID = "")
        {
            // A new request is made when nothing is cached or a different ID is asked for. Calls
            // with "", then "abc", then "" again make three list requests, because only the last
            // ID is remembered.
            if (string.IsNullOrEmpty(CalendarTimeZone) || TimeZoneCalendarID != calendarID)
            {
                // Clearing first means that an ID which is not found leaves an empty zone, so the
                // next call with that ID requests the list again.
                CalendarTimeZone = string.Empty;
                TimeZoneCalendarID = calendarID;
                // Exceptions from this request are not caught here and reach the caller;
                // ConvertingTimeZoneIanaToWindows and ConvertCalendarItem2Event both call this
                // inside try blocks.
                var items = calendarConnection.CalendarList.List().Execute().Items;

                foreach (var c in items)
                {
                    // An empty ID selects the primary calendar; unlike the other lookups, the
                    // literal "primary" gets no special handling and is compared with c.Id like
                    // any other value.
                    if (string.IsNullOrEmpty(calendarID) && c.Primary.GetValueOrDefault())
                    {
                        CalendarTimeZone = c.TimeZone; break;
                    }

                    if (!string.IsNullOrEmpty(calendarID) && c.Id == calendarID)
                    {
                        CalendarTimeZone = c.TimeZone; break;
                    }
                }
            }

            return CalendarTimeZone;
        }


        /// <summary>
        /// Load calendar items from the google account
        /// </summary>
        /// <returns></returns>
        public List<CalendarItem> GetAllCalendarItems(string calendarID = "primary")
        {
            List<CalendarItem> ret = new List<CalendarItem>();
      
            try
            {
                EventsResource.ListRequest request = calendarConnection.Events.List(calendarID);

                // The window is relative to the current time: with the default values it runs from
                // 30 days back to 180 days ahead.
                request.TimeMinDateTimeOffset = DateTime.Now.AddDays(_Settings.GetInt(Key.SynchronizeCalStartDays, -30));
                request.TimeMaxDateTimeOffset = DateTime.Now.AddDays(_Settings.GetInt(Key.SynchronizeCalEndDays, 180));
                // MaxResults sets the page size only; ExecuteAllPages keeps requesting further
                // pages, so more events than this can be returned.
                request.MaxResults = 10000;
                
                // Execute and fetch the results
                Events events = ExecuteAllPages(request);

                if (events.Items != null && events.Items.Count > 0)
                {
                    int count = 0;
                    foreach (Event eventItem in events.Items)
                    {
                        // Progress output appears only in debug builds; the counter is
                        // post-incremented, so the first line shows 0 of N.
                        Debug.Print("Item: " + count++.ToString() + "/" + events.Items.Count.ToString());
                        // Cancelled Items may have start and end time - but must not to be synchronized/processed!!

                        if (eventItem.Status.ToLower() != "cancelled")
                        {
                            // Events without a start or an end cannot be placed in time and are
                            // skipped.
                            if (eventItem != null && eventItem.Start != null && eventItem.End != null)
                            {
                                // A null conversion result drops the event here; the only trace is
                                // the conversion's own log entry.
                                CalendarItem calendarItem = ConvertEvent2CalendarItem(eventItem, calendarID);

                                if (calendarItem != null)
                                    if (calendarItem.ToSynchronize(_Settings))
                                    {
                                        // ToSynchronize applies the settings-based filter, and
                                        // only events that pass it are returned.
                                        ret.Add(calendarItem);
                                    }
                            }
                        }
                    }
                }

                // The log compares Google's raw count with the kept count; 250 found and 120 to
                // synchronize means 130 were cancelled, incomplete, unconvertible or filtered out.
                Logging.Add(null, "GoogleCalendar::GetAllCalendarItems()", $"{events.Items.Count.ToString()} Google calendar items found. To synchronize:{ret.Count.ToString()} items.", "Calendar: " + GetCalendarNameFromID(calendarID), MessageType.rwInfo);
            }
            catch (Exception ex)
            {
                // Events collected before the failure are still returned, so the result can be
                // partial.
                Logging.Add(ex, "GoogleCalendar::GetAllCalendarItems1", "Error", "Calendar: " + GetCalendarNameFromID(calendarID), MessageType.rwError);
            }

            // Sorted ascending by StartUTC; all-day items hold their date at midnight without UTC
            // conversion, so they sort by that midnight.
            return ret.OrderBy(p => p.StartUTC).ToList();
        }


        /// <summary>
        /// Execute a list request and fetch the events of all its result pages
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private Events ExecuteAllPages(EventsResource.ListRequest request)
        {
            // The first page's Events object becomes the result and collects the items of every
            // later page.
            Events events = request.Execute();

            while (!string.IsNullOrEmpty(events.NextPageToken))
            {
                // Reusing the same request with a new PageToken keeps the time window, filters and
                // page size of the first call.
                request.PageToken = events.NextPageToken;
                Events nextPage = request.Execute();
                // Pages of 250, 250 and 40 items give one list of 540; a page whose Items is null
                // adds nothing.
                if (nextPage.Items != null) events.Items = (events.Items ?? new List<Event>()).Concat(nextPage.Items).ToList();
                // Copying the token forward drives the loop, which ends on the first page that
                // returns no token.
                events.NextPageToken = nextPage.NextPageToken;
            }

            return events;
        }


        /// <summary>
        /// Read google calendar to test if calendar is readable
        /// </summary>
        /// <param name="calendarID"></param>
        /// <returns></returns>
        public bool CheckGetCalendarItems(string calendarID = "primary")
        {
            // Load data from calendar

            try
            {
                EventsResource.ListRequest request = calendarConnection.Events.List(calendarID);

                // A small page is enough, because the call only proves that the calendar can be
                // read.
                request.MaxResults = 10;

                // Execute and fetch the results
                Events events = request.Execute();

                // A non-null Items list counts as readable even when it is empty; any exception,
                // such as an unknown calendar or missing rights, yields false.
                if (events.Items != null) return true;

                return false;
            }
            catch
            {
                return false;
            }

        }


        /// <summary>
        /// Create a calender item 
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public CalendarItem CreateCalendarItem(CalendarItem item, string calendarID = "primary")
        {
            // errStep marks the stage reached (11 access checked, 30 converting, 60 inserting, 90
            // converting back) for the log.
            int errStep = 10;
            Event eventCreated = null;

            try
            {
                // The access role comes from the cached calendar list, not from a fresh request.
                int writeAccess = CalendarIsWriteProtected(calendarID);

                errStep = 11;
                if (writeAccess == 1)
                {
                    Logging.Add(null, "GoogleCalendar::CreateCalendarItem", "Warning: calendar does not exist.", "Calendar: " + GetCalendarNameFromID(calendarID) + " Title: '" + item.AsString() + "' Start: " + item.StartUTC.ToString(), MessageType.rwWarning);
                    return null;
                }

                if (writeAccess == 2)
                {
                    Logging.Add(null, "GoogleCalendar::CreateCalendarItem", "Warning: calendar is write protected.", "Calendar: " + GetCalendarNameFromID(calendarID) + "Title: '" + item.AsString() + "' Start: " + item.StartUTC.ToString(), MessageType.rwWarning);
                    return null;
                }

                errStep = 30;
                // A null result from the conversion means nothing is inserted, and the method
                // falls through to return null.
                Event eventItem = ConvertCalendarItem2Event(item);

                errStep = 60;
                // Create the event
                if (eventItem != null) eventCreated = calendarConnection.Events.Insert(eventItem, calendarID).Execute();

                errStep = 90;
                // The inserted event is converted back so the caller receives the ID Google
                // assigned and the server's update timestamp.
                if (eventCreated != null) return ConvertEvent2CalendarItem(eventCreated, calendarID);
            }
            catch (GoogleApiException ex)
            {
                string errMessage = GoogleApiException2String(ex);
                // Rate limits are recognised by text in the expanded error details; the thread
                // then blocks for 40 seconds and the method still returns null, so any retry is up
                // to the caller.
                if (errMessage.Contains("Rate Limit Exceeded"))
                {
                    Logging.Add(ex, "GoogleCalendar::CreateCalendarItemQuota2", "Creating event failed. Try it again in some seconds. with Warning1(" + errStep.ToString() + ") Try it again in some seconds.", "Item: " + item.AsString() + " Calendar: " + GetCalendarNameFromID(calendarID), MessageType.rwWarning);
                    Thread.Sleep(40 * 1000);    // 40 seconds
                }
                else
                    Logging.Add(ex, "GoogleCalendar::CreateCalendarItem", "Error1(" + errStep.ToString() + ") in creating google event with item. Error: " + errMessage, "Item: " + item.AsString() + " Calendar: " + GetCalendarNameFromID(calendarID), MessageType.rwError);
            }
            catch (Exception ex)
            {
                // For exceptions other than GoogleApiException the rate-limit text is looked for
                // only in the inner exception's message.
                string message = string.Empty;
                if (ex.InnerException != null)
                    if (!string.IsNullOrEmpty(ex.InnerException.Message)) message += ex.InnerException.Message;

                if (message.Contains("Rate Limit Exceeded"))
                {
                    Logging.Add(ex, "GoogleCalendar::CreateCalendarItemQuota2", "Creating event failed. Try it again in some seconds. with Warning2(" + errStep.ToString() + ") Try it again in some seconds.", "Item: " + item.AsString() + " iem: " + message + " Calendar: " + GetCalendarNameFromID(calendarID), MessageType.rwWarning);
                    Thread.Sleep(40 * 1000);    // 40 seconds
                }
                else
                    Logging.Add(ex, "GoogleCalendar::CreateCalendarItem", "Error2(" + errStep.ToString() + ") in creating google event with item.", "Item: " + item.AsString() + " iem: " + message + " Calendar: " + GetCalendarNameFromID(calendarID), MessageType.rwError);
            }
            return null;
        }


        /// <summary>
        /// Get a given event from a calendar
        /// </summary>
        /// <param name="eventID"></param>
        /// <param name="calendarID"></param>
        /// <returns></returns>
        public CalendarItem GetCalendarItem(string eventID, string calendarID = "primary")
        {
            // errStep: 10 building the request, 20 executing it, 30 checking the status, 40
            // converting.
            int errStep = 0;
            CalendarItem eventSearched = null;

            try
            {
                if (calendarConnection == null)
                {
                    Logging.Add(null, "GoogleCalendar::GetCalendarItem", "Error Google calendar connection.", "ID: " + eventID + " Calendar: " + GetCalendarNameFromID(calendarID), MessageType.rwError);
                    return null;
                }

                errStep = 10;

                EventsResource.GetRequest request = calendarConnection.Events.Get(calendarID, eventID);

                errStep = 20;

                Event eventItem = request.Execute();

                errStep = 30;
                // Cancelled Items may have start and end time - but must not to be synchronized/processed!!
                if (eventItem.Status.ToLower() != "cancelled")
                {
                    // A fetched event with status cancelled, or without a start or an end, is
                    // returned as null just like an event that was not found.
                    if (eventItem != null && eventItem.Start != null && eventItem.End != null)
                    {
                        errStep = 40;
                        eventSearched = ConvertEvent2CalendarItem(eventItem, calendarID);

                        if (eventSearched != null)
                        {
                            // Only the first recurrence rule's original text is logged, or an
                            // empty string for a single event.
                            string recurString = (eventSearched.Recurrences != null && eventSearched.Recurrences.Count > 0) ? eventSearched.Recurrences[0].Original : string.Empty;
                            string text = "* Google ID: " + eventSearched.ID + " Title: " + eventSearched.Title + " Recur-String: " + recurString;
                            Logging.Add(null, "GoogleCalendar::GetCalendarItem", text, "", MessageType.rwInfo);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a not-found reply, is logged as a warning and returns
                // null; DeleteCalendarItem treats this null as nothing left to delete.
                Logging.Add(ex, "GoogleCalendar::GetCalendarItem", "Error(" + errStep.ToString() + ") getting calendar item. Calendar item not found.", "ID: " + eventID + " Calendar: " + GetCalendarNameFromID(calendarID), MessageType.rwWarning);
                return null; // entry nicht gefunden
        }

            return eventSearched;
        }

        
        /// <summary>
        /// Delete all items of this calendar
        /// </summary>
        /// <returns></returns>
        public void DeleteAllCalendarEvents(string calendarID = "primary")
        {
            try
            {
                // Access is checked once for the whole calendar before listing; DeleteCalendarItem
                // checks it again for each event.
                int writeAccess = CalendarIsWriteProtected(calendarID);

                if (writeAccess == 1)
                {
                    Logging.Add(null, "GoogleCalendar::DeleteAllCalendarEvents", "Warning: claendar does not exist.", "Calendar: " + GetCalendarNameFromID(calendarID), MessageType.rwWarning);
                    return;
                }

                if (writeAccess == 2)
                {
                    Logging.Add(null, "GoogleCalendar::DeleteAllCalendarEvents", "Warning: claendar is write protected.", "Calendar: " + GetCalendarNameFromID(calendarID), MessageType.rwWarning);
                    return;
                }

                EventsResource.ListRequest request = calendarConnection.Events.List(calendarID);
                // ShowDeleted also lists cancelled events; DeleteCalendarItem skips those because
                // GetCalendarItem returns null for them.
                request.ShowDeleted = true;
                // The same setting keys are read as in GetAllCalendarItems, but the default values
                // are 1000 days in each direction instead of 30 back and 180 ahead.
                request.TimeMinDateTimeOffset = DateTime.Now.AddDays(_Settings.GetInt(Key.SynchronizeCalStartDays, -1000));
                request.TimeMaxDateTimeOffset = DateTime.Now.AddDays(_Settings.GetInt(Key.SynchronizeCalEndDays, 1000));
                Events events = ExecuteAllPages(request);

                if (events.Items != null && events.Items.Count > 0)
                {
                    foreach (Event eventItem in events.Items)
                    {
                        // Each event is fetched again, rechecked and deleted only if it passes
                        // ToSynchronize; the return value is ignored, so a single failure does not
                        // stop the loop.
                        DeleteCalendarItem(eventItem.Id, calendarID);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure in listing or in the access check ends the whole operation; events
                // deleted before it stay deleted.
                Logging.Add(ex, "GoogleCalendar::DeleteAllCalendarEvents1", "GDataRequestException-Error", "Calendar: " + GetCalendarNameFromID(calendarID), MessageType.rwError);
            }
        }
        

        /// <summary>
        /// Delete a given calendar item
        /// </summary>
        /// <param name="googleID"></param>
        /// <returns></returns>
        public bool DeleteCalendarItem(string googleID, string calendarID = "primary")
        {
            // Exist Calendar?           
            CalendarItem existingCalendarItem = GetCalendarItem(googleID, calendarID);  // to have more error information
            // The lookup above runs outside the try block so that existingCalendarItem is in scope
            // for the log text in the catch; GetCalendarItem catches its own exceptions.
            try
            {
                // An event that cannot be fetched, is cancelled or fails conversion counts as
                // already deleted and gives true.
                if (existingCalendarItem == null) return true;

                int writeAccess = CalendarIsWriteProtected(calendarID);

                if (writeAccess == 1)
                {
                    Logging.Add(null, "GoogleCalendar::DeleteCalendarItem", "Warning: claendar does not exist.", "Calendar: " + GetCalendarNameFromID(calendarID) + " Title: '" + existingCalendarItem.AsString() + "' Start: " + existingCalendarItem.StartUTC.ToString(), MessageType.rwWarning);
                    return false;
                }

                if (writeAccess == 2)
                {
                    Logging.Add(null, "GoogleCalendar::DeleteCalendarItem", "Warning: claendar is write protected.", "Calendar: " + GetCalendarNameFromID(calendarID) + " Title: '" + existingCalendarItem.AsString() + "' Start: " + existingCalendarItem.StartUTC.ToString(), MessageType.rwWarning);
                    return false;
                }

                // Events that fail the synchronization filter are left in place, yet the method
                // still returns true.
                if (existingCalendarItem.ToSynchronize(_Settings))
                {
                    calendarConnection.Events.Delete(calendarID, googleID).Execute();
                }

            }
            catch (Exception ex)
            {
                string message = string.Empty;
                if (ex.InnerException != null)
                    if (!string.IsNullOrEmpty(ex.InnerException.Message)) message += ex.InnerException.Message;

                if (message.Contains("Rate Limit Exceeded"))
                {
                    // In the rate-limit case the thread sleeps 40 seconds and the method returns
                    // false; the deletion is not retried here.
                    Logging.Add(ex, "GoogleCalendar::DeleteCalendarItemQuota", "Error deleting calendar item.", "Item: " + existingCalendarItem.AsString() + " Calendar: " + GetCalendarNameFromID(calendarID), MessageType.rwWarning);
                    Thread.Sleep(40 * 1000);    // 40 seconds
                }
                else
                    Logging.Add(ex, "GoogleCalendar::DeleteCalendarItem", "Error deleting calendar item.", "Item: " + existingCalendarItem.AsString() + " Calendar: " + GetCalendarNameFromID(calendarID), MessageType.rwError);


                return false;
            }


            return true;
        }


        /// <summary>
        /// Update a given calendar item
        /// </summary>
        /// <param name="googleID"></param>
        /// <param name="calendarItem"></param>
        /// <returns></returns>
        public DateTime? UpdateCalenderItem(string googleID, CalendarItem calendarItem, string calendarID = "primary")
        {
            // errStep: 20 access checked, 30 request built and sent.
            int errStep = 10;

            try
            {
                int writeAccess = CalendarIsWriteProtected(calendarID);

                errStep = 20;
                if (writeAccess == 1)
                {
                    Logging.Add(null, "GoogleCalendar::UpdateCalenderItem", "Warning: claendar does not exist.", "Calendar: " + GetCalendarNameFromID(calendarID) + " Title: '" + calendarItem.AsString() + "' Start: " + calendarItem.StartUTC.ToString(), MessageType.rwWarning);
                    return null;
                }
                if (writeAccess == 2)
                {
                    Logging.Add(null, "GoogleCalendar::UpdateCalenderItem", "Warning: claendar is write protected.", "Calendar: " + GetCalendarNameFromID(calendarID) + " Title: '" + calendarItem.AsString() + "' Start: " + calendarItem.StartUTC.ToString(), MessageType.rwWarning);
                    return null;
                }
                
                errStep = 30;

                // Update, not Patch, is used, so the request body is the whole event built by
                // ConvertCalendarItem2Event for the existing Google ID.
                var request = calendarConnection.Events.Update(ConvertCalendarItem2Event(calendarItem), calendarID, googleID);
                Event calenderItemAfterUpdate = request.Execute();

                if (calenderItemAfterUpdate != null)
                {
                    // Google's new modification time is returned in UTC, which the caller can
                    // store as the item's last update.
                    return calenderItemAfterUpdate.UpdatedDateTimeOffset.Value.UtcDateTime;
                }
                
            }
            catch (GoogleApiException ex)
            {
                string errMessage = GoogleApiException2String(ex);
                
                // This and the three refusals below are treated as handled: the item's own
                // LastUpdated is returned, so the caller gets a timestamp as after a successful
                // update rather than null.
                if (errMessage.Contains("forbiddenForNonOrganizer"))
                {
                    Logging.Add(ex, "GoogleCalendar::UpdateCalenderItem", "No update for google event. Shared properties can only be changed by the organizer of the event.", "Title: '" + calendarItem.AsString() + "' Start: " + calendarItem.StartUTC.ToString() + "Calendar: "  + GetCalendarNameFromID(calendarID), MessageType.rwWarning);
                    return calendarItem.LastUpdated;
                }
                if (errMessage.Contains("Event type cannot be changed."))
                {
                    Logging.Add(ex, "GoogleCalendar::UpdateCalenderItem", "No update for google event. Event type cannot be changed.", "Title: '" + calendarItem.AsString() + "' Start: " + calendarItem.StartUTC.ToString() + "Calendar: " + GetCalendarNameFromID(calendarID), MessageType.rwWarning);
                    return calendarItem.LastUpdated;
                }
                // Start and end times and the all-day flag go into the message, because an invalid
                // time is usually caused by how those values were combined.
                if (errMessage.Contains("Invalid start time."))
                {
                    Logging.Add(ex, "GoogleCalendar::UpdateCalenderItem", "Invalid start time.' Start: " + calendarItem.StartUTC.ToString() + "' End: " + calendarItem.EndUTC.ToString() + " All day event: " + calendarItem.AllDayEvent.ToString(), "Title: '" + calendarItem.AsString() + "Calendar: " + GetCalendarNameFromID(calendarID), MessageType.rwWarning);
                    return calendarItem.LastUpdated;
                }
                if (errMessage.Contains("Invalid end time."))
                {
                    Logging.Add(ex, "GoogleCalendar::UpdateCalenderItem", "Invalid end time.' Start: " + calendarItem.StartUTC.ToString() + "' End: " + calendarItem.EndUTC.ToString() + " All day event: " + calendarItem.AllDayEvent.ToString(), "Title: '" + calendarItem.AsString() + "Calendar: " + GetCalendarNameFromID(calendarID), MessageType.rwWarning);
                    return calendarItem.LastUpdated;
                }

                // Any other API error is logged as an error and the method falls through to return
                // null.
                Logging.Add(ex, "GoogleCalendar::UpdateCalenderItem", "Error1(" + errStep.ToString() + ") in updating google event. " + errMessage, "Title: '" + calendarItem.AsString() + "' Start: " + calendarItem.StartUTC.ToString() + "Calendar: " + GetCalendarNameFromID(calendarID), MessageType.rwError);

            }
            catch (Exception ex)
            {
                string message = string.Empty;
                if (ex.InnerException != null)
                    if (!string.IsNullOrEmpty(ex.InnerException.Message)) message += ex.InnerException.Message;

                // In the rate-limit case the thread sleeps 40 seconds and null is returned; the
                // update is not retried here.
                if (message.Contains("Rate Limit Exceeded"))
                {
                    Logging.Add(ex, "GoogleCalendar::UpdateCalenderItemQuota", "Updating google event failed. Try it again in some seconds.", "Title: '" + calendarItem.AsString() + "' Start: " + calendarItem.StartUTC.ToString() + " Calendar: " + GetCalendarNameFromID(calendarID), MessageType.rwWarning);
                    Thread.Sleep(40 * 1000);    // 40 seconds
                }
                else
                    Logging.Add(ex, "GoogleCalendar::UpdateCalenderItem", "Error2(" + errStep.ToString() + ") in updating google event. ->" + message, "Title: '" + calendarItem.AsString() + "' Start: " + calendarItem.StartUTC.ToString() + "Calendar: " + GetCalendarNameFromID(calendarID), MessageType.rwError);
            }

            return null;
        }


        /// <summary>
        /// Convert GoogleApiException to 
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        private string  GoogleApiException2String(GoogleApiException ex)
        {
            // Parts are joined without separators; the result is used for logging and for
            // substring tests such as "Rate Limit Exceeded" or "forbiddenForNonOrganizer" in the
            // callers.
            string ret = "ex.Message: '" + ex.Message + "'";

            ret += "ex.Error?.Message: '" + ex.Error?.Message + "'";

            if (ex.Error?.Errors != null)
            {
                int count = 0;
                // Each SingleError adds its Domain, Reason, Message and Location, numbered from 0,
                // which makes the reason codes searchable text.
                foreach (SingleError e in ex.Error.Errors)
                {

                    ret += "ex.Error?.Message(" + count++.ToString() + "): 'Domain=" + e.Domain +
                                                                      ", Reason=" + e.Reason +
                                                                      ", Message=" + e.Message +
                                                                      ", Location=" + e.Location;
                }
            }

            return ret;
        }

        
        /// <summary>
        /// Turns a Google EventDateTime into a DateTime; the result is null when the input is null,
        /// has neither field set, or cannot be parsed.
        /// </summary>
        private DateTime? ConvertEventDateTime2DateTime(EventDateTime eventDateTime)
        {
            DateTime? dateTime = null;

            // errValue names the field being parsed, so the log shows which one failed.
            string errValue = string.Empty;

            try
            {
                if (eventDateTime == null)
                {
                    Logging.Add(null, "GoogleCalendar::ConvertEventDateTime2DateTime", "Error converting event date time. eventDateTime=null " + errValue, "", MessageType.rwError);
                    return null;
                }

                if (eventDateTime.DateTimeRaw != null)
                {
                    errValue = "DateTimeRaw";
                    // RoundtripKind keeps the meaning of the RFC 3339 text: a trailing Z gives a
                    // Utc value, while T16:00:00+02:00 becomes local time with Kind Local, so a
                    // later ToUniversalTime gives 14:00 UTC.
                    dateTime = DateTime.Parse(eventDateTime.DateTimeRaw, null, DateTimeStyles.RoundtripKind);
                }
                else if (eventDateTime.Date != null)
                {
                    errValue = "Date";
                    // A date-only value, as sent for all-day events, parses to midnight with Kind
                    // Unspecified.
                    dateTime = DateTime.ParseExact(eventDateTime.Date, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
                else
                {
                    // With neither field set the result stays null, and callers log a missing
                    // start or end.
                    errValue = "-";
                }
            }
            catch (Exception ex)
            {
                Logging.Add(ex, "GoogleCalendar::ConvertEventDateTime2DateTime", "Error converting event date time. " + errValue, "", MessageType.rwError);
            }

            return dateTime;
        }



        /// <summary>
        /// Builds a CalendarItem from a Google Event and records the calendar ID on it; if any step
        /// throws, the result is null and errStep and errValue go into the log.
        /// </summary>
        private CalendarItem ConvertEvent2CalendarItem(Event ev, string calendarID = "primary")
        {
            CalendarItem ret = new CalendarItem();

            int errStep = 10;
            string errValue = string.Empty;        // Compose a string for easy error-logging

            try
            {
                ret.ID = string.Empty;
                if (!string.IsNullOrEmpty(ev.Id)) ret.ID = ev.Id;

                errStep = 20;

                ret.FolderOrCalendarID = calendarID;

                errStep = 30;

                // UpdatedDateTimeOffset must be set; if it is missing, .Value throws and the whole
                // conversion returns null.
                ret.LastUpdated = ev.UpdatedDateTimeOffset.Value.UtcDateTime;

                errStep = 40;

                if (!string.IsNullOrEmpty(ev.Summary)) ret.Title = ev.Summary;

                errStep = 50;

                ret.Description = string.Empty;
                if (!string.IsNullOrEmpty(ev.Description)) ret.Description = ev.Description;

                errStep = 60;

                ret.Location = string.Empty;
                if (!string.IsNullOrEmpty(ev.Location)) ret.Location = ev.Location;
                
                errStep = 70;

                // UTC is the default zone name; a timed event that carries a zone gets the
                // converted Windows zone ID instead.
                ret.StartTimeZone = "UTC";
                ret.EndTimeZone = "UTC";


                // START ---------------------------------

                errStep = 80;

                if (ev.Start != null)
                {
                    // .AllDayEvent: .NET Klasse hat kein IsAllDay Prop und Start ist nicht null, wenn Allday gesetzt ist. 
                    // Deshalb nach Ganztaegig Kriterium auswerten
                    errStep = 90;

                    // Start.Date is set only for all-day events, so it alone decides AllDayEvent.
                    ret.AllDayEvent = ev.Start.Date != null;
                    errValue += "AllDayEvent: " + ret.AllDayEvent.ToString() + ", ";

                    if (ret.AllDayEvent)
                    {
                        errStep = 110;

                        // The all-day start is the plain date at midnight, not converted to UTC,
                        // so StartUTC holds the calendar day itself.
                        DateTime? start = DateTime.ParseExact(ev.Start.Date, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                        if (start != null)
                        {
                            ret.StartUTC = (DateTime)start;
                            errValue += "Start1: " + ret.StartUTC.ToString("yyyy-MM-dd HH:mm:ss") + ", ";
                        }
                        else
                        {
                            Logging.Add(null, "GoogleCalendar::ConvertEvent2CalendarItem", "Start1 time not defined", "Event: " + ret.Title, MessageType.rwError);
                        }
                    }
                    else
                    {
                        errStep = 120;

                        DateTime? start = ConvertEventDateTime2DateTime(ev.Start);
                        
                        if (start != null)
                        {
                            errStep = 125;

                            // Timed starts are converted to UTC; with the Local or Utc kinds
                            // produced by ConvertEventDateTime2DateTime this gives the correct
                            // instant.
                            ret.StartUTC = ((DateTime)start).ToUniversalTime();
                            errValue += "StartUTC2: " + ret.StartUTC.ToString("yyyy-MM-dd HH:mm:ss") + ", ";
                        }
                        else
                        {
                            Logging.Add(null, "GoogleCalendar::ConvertEvent2CalendarItem", "Start2 time not defined", "Event: " + ret.Title, MessageType.rwError);
                        }

                        errStep = 130;

                        if (!string.IsNullOrEmpty(ev.Start.TimeZone))
                        {
                            errStep = 131;
                            errValue = "Start TimeZone: '" + ev.Start.TimeZone + "'";

                            // Google sends IANA names such as Europe/Berlin, and the item keeps a
                            // Windows ID such as W. Europe Standard Time; if the conversion fails,
                            // the calendar's own zone is tried.
                            string timeZoneConverted = ConvertingTimeZoneIanaToWindows(ev.Start.TimeZone, calendarID);
                            
                            errValue += " Converted time zone: '" + timeZoneConverted + "'";
                            errStep = 132;

                            ret.StartTimeZone = timeZoneConverted;
                        }
                    }
                }
                
                // Text comes with timezone coverted in UTC, no need for more info about timezone

                errStep = 135;
                // Untitled events are still converted; they only produce a warning with their
                // start time.
                if (string.IsNullOrEmpty(ev.Summary))
                {
                    string sDate = string.Empty;
                    var startUTC = ret.StartUTC;
                    if (startUTC != null) sDate = startUTC.ToString("yyyy-MM-dd HH:mm:ss");

                    Logging.Add(null, "GoogleCalendar::ConvertEvent2CalendarItem", "Untitled events can cause problems.", "See start UTC time: " + sDate, MessageType.rwWarning);
                }

                // END ---------------------------------

                errStep = 140;

                if (ev.End != null)
                {
                    if (ret.AllDayEvent)
                    {
                        errStep = 150;

                        // The all-day end date is exclusive, so a one-day event on day D has
                        // End.Date D+1; the value is kept unchanged, and ConvertCalendarItem2Event
                        // writes it back the same way.
                        var end = DateTime.ParseExact(ev.End.Date, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                        if (end != null)
                        {
                            ret.EndUTC = end;
                            errValue += "End1: " + ret.EndUTC.ToString("yyyy-MM-dd HH:mm:ss") + ", ";
                        }
                        else
                        {
                            Logging.Add(null, "GoogleCalendar::ConvertEvent2CalendarItem", "End1 time not defined", "Event: " + ret.Title, MessageType.rwError);
                        }
                    }
                    else
                    {
                        errStep = 160;

                        DateTime? end = ConvertEventDateTime2DateTime(ev.End);
                        if (end != null)
                        {
                            ret.EndUTC = ((DateTime)end).ToUniversalTime();
                            errValue += "End2: " + ret.EndUTC.ToString("yyyy-MM-dd HH:mm:ss") + ", ";
                        }
                        else
                        {
                            Logging.Add(null, "GoogleCalendar::ConvertEvent2CalendarItem", "End2 time not defined", "Event: " + ret.Title, MessageType.rwError);
                        }
                    }

                    // The end zone is converted on its own, so start and end zones can differ.
                    if (!string.IsNullOrEmpty(ev.End.TimeZone))
                        ret.EndTimeZone = ConvertingTimeZoneIanaToWindows(ev.End.TimeZone, calendarID);
                }


                if (ev.Recurrence != null)
                {
                    errValue += "Recurrence: " + ev.Recurrence.Count.ToString() + ", ";

                    errStep = 170;

                    List<Recurrency> recurrences = new List<Recurrency>();

                    // Every recurrence line is examined, and EXDATE lines are skipped below, so
                    // excluded occurrences are not carried into Recurrences.
                    foreach (string item in ev.Recurrence)
                    {
                        if (ev.Recurrence.Count > 1)    // Debug-Info: mehr als 1 Eintrag?
                        {
                            Logging.Add(null, "GoogleCalendar::ConvertEvent2CalendarItem", "Appointment: " + ev.Summary + " Start(UTC): " + ret.StartUTC.ToString() + $" Recurrence: '{item}'", MessageType.rwInfo);
                        }

                        Debug.WriteLine("ConvertEvent2CalendarItem   Recurrence string" + item);

                        DateTime? start;

                        // The series start is the event start: timed events go through
                        // ConvertEventDateTime2DateTime, all-day events are parsed from the date.
                        if (!string.IsNullOrEmpty(ev.Start.DateTimeRaw))
                        {
                            start = ConvertEventDateTime2DateTime(ev.Start);
                        }
                        else
                        {
                            start = DateTime.ParseExact(ev.Start.Date, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                        }

                        if (start != null)
                        {
                            if (!(item.ToLower().Contains("exdate")))
                            {
                                Recurrency recurrency = new Recurrency();
                                // Recurrency.Get parses the rule text relative to the series start
                                // and returns the object that replaces the empty one created just
                                // before.
                                recurrency = recurrency.Get(item, (DateTime)start);

                                recurrences.Add(recurrency);
                            }
                        }
                    }
                    // Recurrences is assigned only when Google sent a recurrence list; otherwise
                    // it keeps whatever the new CalendarItem holds.
                    ret.Recurrences = recurrences;
                }


                errStep = 180;
                // Zero means no reminder and is kept when the event carries no reminder data.
                ret.Reminder = 0;
                if (ev.Reminders != null)
                {
                    errValue += "Reminder";

                    // Important: google event reminder only if calendar default reminder not disabled

                    if (ev.Reminders.UseDefault == true)    // default settings of the calendar , reminder of calendar
                    {
                        // With UseDefault the calendar's default reminder applies; it is looked up
                        // per calendar ID and cached after the first success.
                        ret.Reminder = GetDefaultReminderOfCalendar(calendarID); // Convert Google to local Calendar
                    }
                    else    // else check individual reminder, this could be faulty(GC=>ID des Termines nicht in Google gefunden). Ignore Exception. In general there is no individual reminder
                    {
                        if (ev.Reminders.Overrides != null)
                        {
                            // Only the first override counts: overrides of 15 and 60 minutes give
                            // 15 if Google lists 15 first.
                            var reminder = ev.Reminders.Overrides[0];
                            var rMin = reminder.Minutes;
                            if (rMin != null)
                            {
                                ret.Reminder = rMin.Value;
                            }
                        }
                    }
                }

                return ret;

            }
            catch (Exception ex)
            {
                // ret.AsString shows whatever had been filled in before the failure.
                Logging.Add(ex, "GoogleCalendar::ConvertEvent2CalendarItem", "Error(" + errStep.ToString() + ") in converting event. " + errValue, "Item: " + ret.AsString(), MessageType.rwError);
            }

            return null;
        }





        /// <summary>
        /// Convert Windows Time Zone to Google TimeZone IANA https://wikipedia.org/wiki/Tz_database
        /// SamsungGalaxyS8 has the format IANA
        /// https://stackoverflow.com/questions/19618132/convert-between-iana-and-windows-time-zones
        /// </summary>
        /// <param name="ianaTimezone"></param>
        /// <param name="calendarID"></param>
        /// <returns></returns>
        private string ConvertingTimeZoneIanaToWindows(string ianaTimezone, string calendarID)
        {
            // The empty string is returned when both the direct conversion and the calendar
            // fallback fail.
            string windowsTimezone = string.Empty;

            try
            {
                // TZConvert maps IANA names to Windows IDs, for example America/New_York to
                // Eastern Standard Time.
                windowsTimezone = TZConvert.IanaToWindows(ianaTimezone);
            }
            catch (InvalidTimeZoneException ex)
            {
                Logging.Add(ex, "GoogleCalendar::ConvertingTimeZoneIanaToWindows", "Warning converting timezone '" + ianaTimezone + "' Iana to Windows failed. Take timezone setting of calendar. '", MessageType.rwWarning);

                string calendarTimeZone = string.Empty;
                try
                {
                    // The fallback is the zone of the calendar the event belongs to, which Google
                    // also gives as an IANA name.
                    calendarTimeZone = GetCalendarTimeZone(calendarID);
                    if (string.IsNullOrEmpty(calendarTimeZone)) Logging.Add(null, "GoogleCalendar::ConvertingTimeZoneIanaToWindows", "Error1 converting timezone Iana to Windows. calendarTimeZone=null", MessageType.rwError);

                    // An empty calendar zone is still passed to the converter; the exception it
                    // raises is caught by the handlers below.
                    windowsTimezone = TZConvert.IanaToWindows(calendarTimeZone);
                }
                catch (InvalidTimeZoneException ex1)
                {
                    Logging.Add(ex1, "GoogleCalendar::ConvertingTimeZoneIanaToWindows", "Error2 converting timezone Iana to Windows. '" + ianaTimezone + "'/'" + calendarTimeZone + "' " + ex1.Message, MessageType.rwError);
                }
                catch (Exception ex1)
                {
                    Logging.Add(ex1, "GoogleCalendar::ConvertingTimeZoneIanaToWindows", "Error3 converting timezone '" + ianaTimezone + "' Iana to Windows failed. Take timezone setting of calendar. '", MessageType.rwError);
                }
            }
            catch (Exception ex)
            {
                // Exceptions of other types from the first conversion are logged without trying
                // the calendar fallback.
                Logging.Add(ex, "GoogleCalendar::ConvertingTimeZoneIanaToWindows", "Error4 converting timezone '" + ianaTimezone + "' Iana to Windows failed. Take timezone setting of calendar. '", MessageType.rwError);
            }

            return windowsTimezone;
        }


        /// <summary>
        /// Convert sync item to Google calendar item
        /// </summary>
        /// <param name="calendarItem"></param>
        /// <returns></returns>
        private Event ConvertCalendarItem2Event(CalendarItem calendarItem)
        {
            try
            {
                // Every event gets the primary calendar's time zone, whichever calendar it is
                // written to, because GetCalendarTimeZone("") selects the primary entry.
                Event googleEvent = new Event();

                // DateTime Start, End
                string calendarTimeZone = GetCalendarTimeZone("");

                if (calendarItem.AllDayEvent)    // Ganztaegig
                {
                    // For all-day items only the date of StartUTC is written; SpecifyKind relabels
                    // the value without shifting it, so the stored day is kept.
                    DateTime allDayDate = DateTime.SpecifyKind(calendarItem.StartUTC, DateTimeKind.Utc);    // Add Utc info
                    googleEvent.Start = new EventDateTime() { Date = allDayDate.ToString("yyyy-MM-dd"), TimeZone = calendarTimeZone };

                    DateTime allDayDateEnd = DateTime.SpecifyKind(calendarItem.EndUTC, DateTimeKind.Utc);  // Add Utc info
                    // Start day D with end D becomes end D+1; start D with end D+3 stays D+3, a
                    // three-day event.
                    if (allDayDateEnd <= allDayDate.AddDays(1)) allDayDateEnd = allDayDate.AddDays(1);  // EndDate is end day exclusive
                    googleEvent.End = new EventDateTime() { Date = allDayDateEnd.ToString("yyyy-MM-dd"), TimeZone = calendarTimeZone };
                }
                else
                {
                    DateTime startDate = DateTime.SpecifyKind(calendarItem.StartUTC, DateTimeKind.Utc);  // Add Utc info, but not fit
                    DateTime endDate = DateTime.SpecifyKind(calendarItem.EndUTC, DateTimeKind.Utc);   // Add Utc info, but not fit

                    // Reversed times are swapped, so 11:00 to 10:00 is sent as 10:00 to 11:00.
                    if (calendarItem.StartUTC > calendarItem.EndUTC)  // Error: switch date
                    {
                        endDate = DateTime.SpecifyKind(calendarItem.StartUTC, DateTimeKind.Utc);  // Add Utc info
                        startDate = DateTime.SpecifyKind(calendarItem.EndUTC, DateTimeKind.Utc);    // Add Utc info
                    }

                    // A zero-length event gets one hour, so 10:00 to 10:00 becomes 10:00 to 11:00;
                    // the test uses the original values, independent of the swap above.
                    if (calendarItem.StartUTC == calendarItem.EndUTC)  // Error: end must be start + 1hour
                    {
                        startDate = DateTime.SpecifyKind(calendarItem.StartUTC, DateTimeKind.Utc);  // Add Utc info
                        endDate = DateTime.SpecifyKind(calendarItem.EndUTC.AddHours(1), DateTimeKind.Utc);    // Add Utc info
                    }

                    // The round-trip format of a Utc-kind value ends in Z, such as
                    // 16:00:00.0000000Z, so the instant is given in UTC regardless of the TimeZone
                    // field sent with it.
                    googleEvent.Start = new EventDateTime() { DateTimeRaw = startDate.ToString("o"), TimeZone = calendarTimeZone };   // https://kb.codesync.com/portal/de/kb/articles/wie-konvertiere-ich-utc-sek-in-ein-anderes-zeitformat-z-b-iso8601-ics-zoho-crm 2021-09-18T16:00:00Z

                    googleEvent.End = new EventDateTime() { DateTimeRaw = endDate.ToString("o"), TimeZone = calendarTimeZone };
                }

                // TITLE of appointment/task
                googleEvent.Summary = calendarItem.Title;

                // DESCRIPTION of appointment
                googleEvent.Description = calendarItem.Description;

                // LOCATION of appointment
                googleEvent.Location = calendarItem.Location;

                // Convert  receurrence
                Recurrency recurrencyConverter = new Recurrency();
                // Recurrences must be non-null, otherwise the loop throws and the method returns
                // null; each entry is turned back into a Google rule string and appended, and the
                // list is created on the first entry.
                foreach (Recurrency recurrency in calendarItem.Recurrences)
                {
                    string newRecurrence = recurrencyConverter.Get(recurrency);

                    if (googleEvent.Recurrence == null) googleEvent.Recurrence = new List<string> { newRecurrence };
                    else googleEvent.Recurrence.Add(newRecurrence);
                }


                // Choose "custom" not Acc, to "calendar"(GC)/individual for feedback. No default settings for User-Termin
                if (calendarItem.Reminder == 0)
                {
                    // An empty override list together with UseDefault false leaves the event
                    // without any reminder, including the calendar's default.
                    googleEvent.Reminders = new Event.RemindersData()
                    {
                        // either default reminder or individual, not both. UseDefault=false means individual but value null means no reminder except
                        UseDefault = false,
                        Overrides = new List<EventReminder>()
                    }; // No Reminders, reminder off
                }
                else
                {
                    // A non-zero Reminder becomes a single popup override with that many minutes,
                    // so 15 gives one popup 15 minutes before the start.
                    googleEvent.Reminders = new Event.RemindersData()
                    {
                        // either default reminder or individual, not both
                        UseDefault = false,
                        Overrides = new[]
                        {
                            new EventReminder()
                            {
                                Method = "popup",
                                Minutes = calendarItem.Reminder
                            }
                        }
                    };
                }

                return googleEvent; // Test: result.Start.Date = "2019-01-15T16:00.000Z"
            }
            catch (Exception ex)
            {
                // After logging, null is returned; CreateCalendarItem then skips the insert.
                Logging.Add(ex, "GoogleCalendar::ConvertCalendarItem2Event", "Error in calendar item.", "Item: " + calendarItem.AsString(), MessageType.rwError);
            }

            return null;
        }
    }
}
