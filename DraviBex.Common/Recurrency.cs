using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DraviBex.Common
{
    /// <summary>
    /// One recurrence rule of a calendar item: read from a Google recurrence line ("RRULE:FREQ=WEEKLY;BYDAY=MO,WE;...")
    /// or filled by OutlookCalendar from an Outlook recurrence pattern, and written as the line Google accepts.
    /// Frequency: "DAILY", "WEEKLY", "MONTHLY", "YEARLY" (case aside) or Outlook's "MonthNth" (monthly on the n-th weekday);
    /// Instance: the n of the n-th weekday, 5 for the last one (as Outlook counts); 1972-06-08 is "no date" for Until.
    /// </summary>
    public class Recurrency
    {
        private static readonly DateTime NoDate = new DateTime(1972, 6, 8);
        private static readonly string[] Days = { "SU", "MO", "TU", "WE", "TH", "FR", "SA" };   // index: DayOfWeek

        public string Frequency = string.Empty;
        public int Interval = 1;
        public int Count = 0;
        /// <summary>
        /// Stays NoDate unless UNTIL is read. Only later dates count as set.
        /// </summary>
        public DateTime Until = NoDate;
        /// <summary>
        /// True until COUNT or UNTIL is read. While it is true, the writer emits neither.
        /// </summary>
        public bool NoEndDate = true;
        /// <summary>
        /// Two-letter day codes separated by commas, e.g. "MO,WE".
        /// </summary>
        public string RepeatObject = string.Empty;
        /// <summary>
        /// 0 means no n-th weekday.
        /// </summary>
        public int Instance = 0;
        public List<int> ByMonthDay = new List<int>();
        public List<int> ByMonth = new List<int>();
        public string Original = string.Empty;

        /// <summary>
        /// Reads one Google recurrence line; what the line leaves open (the day of a weekly, monthly or yearly rule)
        /// comes from the series' start, as Google takes it.
        /// </summary>
        public Recurrency Get(string line, DateTime start)
        {
            Recurrency ret = new Recurrency();
            // Kept as read, even when parsing fails.
            ret.Original = line;
            try
            {
                string rule = line.Trim();
                // 6 is the length of "RRULE:".
                if (rule.StartsWith("RRULE:", StringComparison.OrdinalIgnoreCase)) rule = rule.Substring(6);
                foreach (string part in rule.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int pos = part.IndexOf('=');
                    // Parts without '=' are skipped.
                    if (pos < 0) continue;
                    // Values are uppercased, so Frequency becomes e.g. "WEEKLY", which the switch
                    // below relies on.
                    string value = part.Substring(pos + 1).Trim().ToUpper();
                    switch (part.Substring(0, pos).Trim().ToUpper())
                    {
                        case "FREQ":
                            ret.Frequency = value;
                            break;
                        case "INTERVAL":
                            // A non-number throws; the catch keeps the fields read so far.
                            ret.Interval = int.Parse(value, CultureInfo.InvariantCulture);
                            break;
                        case "COUNT":
                            ret.Count = int.Parse(value, CultureInfo.InvariantCulture);
                            ret.NoEndDate = false;
                            break;
                        case "UNTIL":
                            ret.Until = ReadUntil(value);
                            ret.NoEndDate = false;
                            break;
                        case "BYDAY":
                            List<string> days = new List<string>();
                            foreach (string day in value.Split(','))
                            {
                                string name = day.Trim();
                                // A prefixed day such as "2TU" or "-1FR" sets Instance; "-1FR"
                                // gives 5, the last Friday.
                                if (name.Length > 2)
                                {
                                    ret.Instance = ToInstance(int.Parse(name.Substring(0, name.Length - 2), CultureInfo.InvariantCulture));
                                    name = name.Substring(name.Length - 2);
                                }
                                days.Add(name);
                            }
                            ret.RepeatObject = string.Join(",", days);
                            break;
                        case "BYSETPOS":
                            // Only the first position counts.
                            ret.Instance = ToInstance(int.Parse(value.Split(',')[0], CultureInfo.InvariantCulture));
                            break;
                        case "BYMONTHDAY":
                            ret.ByMonthDay = value.Split(',').Select(p => int.Parse(p, CultureInfo.InvariantCulture)).ToList();
                            break;
                        case "BYMONTH":
                            ret.ByMonth = value.Split(',').Select(p => int.Parse(p, CultureInfo.InvariantCulture)).ToList();
                            break;
                    }
                }

                // the start's local day, in which Outlook repeats the series
                DateTime startDay = start.Kind == DateTimeKind.Utc ? start.ToLocalTime() : start;
                // Fills in what Google takes from the start. Example: a monthly rule starting on
                // the 15th gets ByMonthDay 15.
                switch (ret.Frequency)
                {
                    case "WEEKLY":
                        if (string.IsNullOrEmpty(ret.RepeatObject)) ret.RepeatObject = Days[(int)startDay.DayOfWeek];
                        break;
                    case "MONTHLY":
                        // Skipped when BYDAY already gave an n-th weekday.
                        if (ret.Instance == 0 && ret.ByMonthDay.Count == 0) ret.ByMonthDay.Add(startDay.Day);
                        break;
                    case "YEARLY":
                        if (ret.ByMonth.Count == 0) ret.ByMonth.Add(startDay.Month);
                        if (ret.Instance == 0 && ret.ByMonthDay.Count == 0) ret.ByMonthDay.Add(startDay.Day);
                        break;
                }
            }
            catch (Exception ex)
            {
                Logging.Add(ex, "Recurrency::Get()", "Error reading recurrence.", "Line: " + line, MessageType.Error);
            }
            // Never null.
            return ret;
        }

        /// <summary>
        /// Writes the Google recurrence line of a rule.
        /// </summary>
        public string Get(Recurrency recurrency)
        {
            string frequency = (recurrency.Frequency ?? string.Empty).ToUpper();
            // "mo, we" becomes "MO,WE"; commas at either end are dropped.
            string days = (recurrency.RepeatObject ?? string.Empty).ToUpper().Replace(" ", string.Empty).Trim(',');
            int instance = recurrency.Instance;
            // Outlook's n-th weekday pattern goes out as MONTHLY with a position. Without an
            // Instance, the first is used.
            if (frequency == "MONTHNTH")
            {
                frequency = "MONTHLY";
                if (instance == 0) instance = 1;
            }

            string ret = "RRULE:FREQ=" + frequency;
            // 1 is the default interval, so it is left out.
            if (recurrency.Interval > 1) ret += ";INTERVAL=" + recurrency.Interval.ToString(CultureInfo.InvariantCulture);

            switch (frequency)
            {
                case "DAILY":
                case "WEEKLY":
                    // Monthly and yearly BYDAY values go out below, with a position.
                    if (days.Length > 0) ret += ";BYDAY=" + days;
                    break;
                case "MONTHLY":
                case "YEARLY":
                    bool byMonth = frequency == "YEARLY" && recurrency.ByMonth != null && recurrency.ByMonth.Count > 0;
                    if (byMonth) ret += ";BYMONTH=" + Join(recurrency.ByMonth);
                    if (instance != 0 && days.Length > 0)
                    {
                        // 5 goes out as -1, the last. Example: Instance 2 with "TU" gives
                        // BYDAY=2TU.
                        string position = (instance == 5 ? -1 : instance).ToString(CultureInfo.InvariantCulture);
                        if (days.Contains(",")) ret += ";BYDAY=" + days + ";BYSETPOS=" + position;   // e.g. Outlook's "first weekday"
                        else ret += ";BYDAY=" + position + days;
                    }
                    // a yearly rule with a month day but no month would repeat monthly: the start's day and month serve then
                    else if (recurrency.ByMonthDay != null && recurrency.ByMonthDay.Count > 0 && (frequency == "MONTHLY" || byMonth))
                        ret += ";BYMONTHDAY=" + Join(recurrency.ByMonthDay);
                    break;
            }

            // A rule with neither a set Until nor a Count gets no end part.
            if (!recurrency.NoEndDate)
            {
                // Until wins when both are set.
                if (recurrency.Until > NoDate) ret += ";UNTIL=" + WriteUntil(recurrency.Until);
                else if (recurrency.Count > 0) ret += ";COUNT=" + recurrency.Count.ToString(CultureInfo.InvariantCulture);
            }
            return ret;
        }

        private static int ToInstance(int position)
        {
            // Every negative position maps to Outlook's "last" (5).
            return position < 0 ? 5 : position;
        }

        private static string Join(List<int> values)
        {
            return string.Join(",", values.Select(p => p.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// UNTIL as a UTC time (turned into local time, in which Outlook takes its end date), a floating time or a date.
        /// </summary>
        private static DateTime ReadUntil(string value)
        {
            // A UTC value is read as UTC, then turned into local time.
            if (value.EndsWith("Z"))
                return DateTime.ParseExact(value, "yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal).ToLocalTime();
            if (value.Contains("T"))
                return DateTime.ParseExact(value, "yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture);
            // A date only means midnight, which WriteUntil widens to the end of that day.
            return DateTime.ParseExact(value, "yyyyMMdd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// UNTIL in UTC; an end date without time (Outlook's PatternEndDate) includes that whole local day,
        /// so that the series' last occurrence stays in.
        /// </summary>
        private static string WriteUntil(DateTime until)
        {
            // Any midnight value counts as a date. It becomes 23:59:59 local time on that day.
            DateTime end = until.TimeOfDay == TimeSpan.Zero
                ? new DateTime(until.Year, until.Month, until.Day, 23, 59, 59, DateTimeKind.Local)
                : until;
            // ToUniversalTime treats an Unspecified Kind as local.
            return end.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture);
        }
    }
}
