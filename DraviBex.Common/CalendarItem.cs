/*
 * Carries one appointment between the Outlook and Google sides of the calendar sync and decides
 * whether it falls into the sync window. ToSynchronize takes the window in days from Settings,
 * checks the item's own span first and, for an item that ended before the window, each recurrence
 * rule's end. AsString builds the item's log line.
 */
using System;
using System.Collections.Generic;

namespace DraviBex.Common
{
    /// <summary>
    /// An appointment as the calendar sync passes it between Outlook and Google.
    /// </summary>
    public class CalendarItem
    {
        public string ID = string.Empty;
        public string Title = string.Empty;
        public string Description = string.Empty;
        public string Location = string.Empty;
        /// <summary>
        /// Start, end and LastUpdated begin at the same fixed date that Recurrency treats as no
        /// date.
        /// </summary>
        public DateTime StartUTC = new DateTime(1972, 6, 8);
        public DateTime EndUTC = new DateTime(1972, 6, 8);
        public string StartTimeZone = string.Empty;
        public string EndTimeZone = string.Empty;
        public bool AllDayEvent = false;
        public List<Recurrency> Recurrences = new List<Recurrency>();
        public int Reminder = 0;
        public DateTime LastUpdated = new DateTime(1972, 6, 8);
        public string FolderOrCalendarID = string.Empty;

        public CalendarItem()
        {
        }

        /// <param name="created">The item's creation time; nothing reads it, so it is not kept.</param>
        public CalendarItem(string id, string title, string startTimeZone, DateTime startUTC, string endTimeZone, DateTime endUTC, bool allDayEvent,
            string description, DateTime created, DateTime lastUpdated, string location, List<Recurrency> recurrences, string folderOrCalendarID, int reminder)
        {
            ID = id;
            Title = title;
            StartTimeZone = startTimeZone;
            StartUTC = startUTC;
            EndTimeZone = endTimeZone;
            EndUTC = endUTC;
            AllDayEvent = allDayEvent;
            Description = description;
            LastUpdated = lastUpdated;
            Location = location;
            Recurrences = recurrences ?? new List<Recurrency>();
            FolderOrCalendarID = folderOrCalendarID;
            Reminder = reminder;
        }

        /// <summary>
        /// True when the item lies in the sync window, SynchronizeCalStartDays to SynchronizeCalEndDays days from now;
        /// a recurring item while its series reaches into the window.
        /// </summary>
        public bool ToSynchronize(Settings settings)
        {
            DateTime now = DateTime.UtcNow;
            // The bounds are day offsets from now, read through GetInt, which gives -30 and 180
            // when a key is missing or not a number.
            DateTime windowStart = now.AddDays(settings.GetInt(Key.SynchronizeCalStartDays, -30));
            DateTime windowEnd = now.AddDays(settings.GetInt(Key.SynchronizeCalEndDays, 180));

            // An item starting after the window is out, recurring or not, since no occurrence
            // starts before the first one.
            if (StartUTC > windowEnd) return false;
            if (EndUTC >= windowStart) return true;
            if (Recurrences == null) return false;

            // Here the item ended before the window, so only a series can reach into it; the first
            // rule that does decides, and an empty list gives false.
            foreach (Recurrency recurrency in Recurrences)
            {
                // A rule without end, or one marked as ended with neither Until nor Count set,
                // counts as reaching the window.
                if (recurrency.NoEndDate) return true;
                if (recurrency.Until > new DateTime(1972, 6, 8))
                {
                    // Until counts to the end of its day: with Until at noon on day D and the
                    // window opening at 18:00 on D, D plus one day is later, so the item is
                    // synced.
                    if (recurrency.Until.Date.AddDays(1) > windowStart) return true;
                }
                else if (recurrency.Count > 0)
                {
                    // the last occurrence starts at the latest (Count - 1) periods after the first one
                    int periods = (recurrency.Count - 1) * Math.Max(recurrency.Interval, 1);
                    DateTime lastStart;
                    // Lowering the frequency lets Outlook's MonthNth match, and daily or unknown
                    // ones step in days. Example: weekly, Count 10, Interval 2 gives 9 * 2 = 18
                    // periods, so the last start lies 126 days after StartUTC.
                    switch ((recurrency.Frequency ?? string.Empty).ToLower())
                    {
                        case "weekly":
                            lastStart = StartUTC.AddDays(7.0 * periods);
                            break;
                        case "monthly":
                        case "monthnth":
                            lastStart = StartUTC.AddMonths(periods);
                            break;
                        case "yearly":
                            lastStart = StartUTC.AddYears(periods);
                            break;
                        default:
                            lastStart = StartUTC.AddDays(periods);
                            break;
                    }
                    // Adding the item's duration gives the end of the last occurrence, which must
                    // reach the window's start.
                    if (lastStart + (EndUTC - StartUTC) >= windowStart) return true;
                }
                else return true;
            }
            return false;
        }

        public string AsString()
        {
            string ret = "Title: '" + Title + "' Start(UTC): " + StartUTC.ToString("yyyy-MM-dd HH:mm:ss") + " End(UTC): " + EndUTC.ToString("yyyy-MM-dd HH:mm:ss");
            if (AllDayEvent) ret += " all day";
            if (Recurrences != null && Recurrences.Count > 0) ret += " Recurrence: " + Recurrences[0].Original;
            ret += " ID: " + ID + " Updated: " + LastUpdated.ToString("yyyy-MM-dd HH:mm:ss");
            if (!string.IsNullOrEmpty(FolderOrCalendarID)) ret += " Calendar: " + FolderOrCalendarID;
            return ret;
        }
    }
}
