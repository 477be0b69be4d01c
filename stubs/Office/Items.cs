// Stands in for Outlook's stored items (Microsoft.Office.Interop.Outlook: AppointmentItem, RecurrencePattern, TimeZone,
// ContactItem). An item handed out is a copy of the saved one: Save stores it (a new one gets its EntryID, kept for good)
// and sets LastModificationTime to the whole second; Delete moves it into Deleted Items (from there it is gone), Move puts it
// into another folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// What stored items share (Outlook's items have no common type; this one is the stand-in's).
    /// </summary>
    public abstract class ItemBase
    {
        internal MAPIFolder Folder;

        internal ItemBase()
        {
        }

        internal ItemBase(MAPIFolder folder)
        {
            Folder = folder;
            CreationTime = Now();
            LastModificationTime = CreationTime;
        }

        [JsonProperty]
        public string EntryID { get; internal set; } = string.Empty;

        [JsonProperty]
        public DateTime CreationTime { get; internal set; }

        [JsonProperty]
        public DateTime LastModificationTime { get; internal set; }

        [JsonIgnore]
        public MAPIFolder Parent
        {
            get { return Folder; }
        }

        public void Save()
        {
            Application application = Folder.Store.Application;
            lock (application.Lock)
            {
                LastModificationTime = Now();
                if (string.IsNullOrEmpty(EntryID)) EntryID = Guid.NewGuid().ToString("N").ToUpper();
                OnSave();
                MAPIFolder stored = application.FindItemFolder(EntryID);
                if (stored != null)
                {
                    Folder = stored;
                    IList list = stored.ListFor(this);
                    list[list.Cast<ItemBase>().ToList().FindIndex(p => p.EntryID == EntryID)] = Copy();
                }
                else
                {
                    Folder.ListFor(this).Add(Copy());
                }
                application.Save();
            }
        }

        public void Delete()
        {
            Application application = Folder.Store.Application;
            lock (application.Lock)
            {
                MAPIFolder stored = application.FindItemFolder(EntryID);
                if (stored == null) return;
                if (stored.DefaultFolder != OlDefaultFolders.olFolderDeletedItems)
                {
                    Move(stored.Store.GetDefaultFolder(OlDefaultFolders.olFolderDeletedItems));
                    return;
                }
                Remove(application);
                application.Save();
            }
        }

        public object Move(MAPIFolder destFldr)
        {
            Application application = Folder.Store.Application;
            lock (application.Lock)
            {
                if (string.IsNullOrEmpty(EntryID)) EntryID = Guid.NewGuid().ToString("N").ToUpper();
                Remove(application);
                Folder = destFldr;
                destFldr.ListFor(this).Add(Copy());
                application.Save();
            }
            return this;
        }

        internal virtual void OnSave()
        {
        }

        internal virtual ItemBase Copy()
        {
            return (ItemBase)MemberwiseClone();
        }

        private void Remove(Application application)
        {
            MAPIFolder stored = application.FindItemFolder(EntryID);
            if (stored == null) return;
            IList list = stored.ListFor(this);
            list.Remove(list.Cast<ItemBase>().First(p => p.EntryID == EntryID));
        }

        private static DateTime Now()
        {
            DateTime now = DateTime.Now;
            return new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
        }
    }

    /// <summary>
    /// An appointment: its times are kept in UTC, Start and End are their local times in StartTimeZone and EndTimeZone.
    /// A recurring one takes its start day, time and duration from its pattern on Save.
    /// </summary>
    public class AppointmentItem : ItemBase
    {
        [JsonProperty("StartTimeZone")]
        private string _StartTimeZone;
        [JsonProperty("EndTimeZone")]
        private string _EndTimeZone;
        [JsonProperty("Recurrence", NullValueHandling = NullValueHandling.Ignore)]
        private RecurrencePattern _Pattern;
        private DateTime _StartUTC;
        private DateTime _EndUTC;

        private AppointmentItem()
        {
        }

        internal AppointmentItem(MAPIFolder folder)
            : base(folder)
        {
            _StartTimeZone = TimeZoneInfo.Local.Id;
            _EndTimeZone = TimeZoneInfo.Local.Id;
            DateTime now = DateTime.Now;
            Start = now.Date.AddMinutes(Math.Ceiling(now.TimeOfDay.TotalMinutes / 30) * 30);
            End = Start.AddMinutes(30);
        }

        public string Subject { get; set; } = string.Empty;

        public string Body { get; set; } = string.Empty;

        public string Location { get; set; } = string.Empty;

        public bool AllDayEvent { get; set; }

        public bool ReminderSet { get; set; } = true;

        public int ReminderMinutesBeforeStart { get; set; } = 15;

        public DateTime StartUTC
        {
            get { return _StartUTC; }
            set { _StartUTC = DateTime.SpecifyKind(value, DateTimeKind.Unspecified); }
        }

        public DateTime EndUTC
        {
            get { return _EndUTC; }
            set { _EndUTC = DateTime.SpecifyKind(value, DateTimeKind.Unspecified); }
        }

        /// <summary>
        /// Start and End here are wall times in StartTimeZone and EndTimeZone, while Outlook's
        /// Start and End give the machine's local time; in Outlook, StartInStartTimeZone and
        /// EndInEndTimeZone give the zones' own times.
        /// </summary>
        [JsonIgnore]
        public DateTime Start
        {
            get { return TimeZoneInfo.ConvertTimeFromUtc(_StartUTC, TimeZone.Info(_StartTimeZone)); }
            set { StartUTC = TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(value, DateTimeKind.Unspecified), TimeZone.Info(_StartTimeZone)); }
        }

        [JsonIgnore]
        public DateTime End
        {
            get { return TimeZoneInfo.ConvertTimeFromUtc(_EndUTC, TimeZone.Info(_EndTimeZone)); }
            set { EndUTC = TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(value, DateTimeKind.Unspecified), TimeZone.Info(_EndTimeZone)); }
        }

        /// <summary>
        /// StartTimeZone and EndTimeZone here can't be set, and the zone they give carries only
        /// Name, whereas Outlook lets both be set on the appointment.
        /// </summary>
        [JsonIgnore]
        public TimeZone StartTimeZone
        {
            get { return new TimeZone(_StartTimeZone); }
        }

        [JsonIgnore]
        public TimeZone EndTimeZone
        {
            get { return new TimeZone(_EndTimeZone); }
        }

        [JsonIgnore]
        public bool IsRecurring
        {
            get { return _Pattern != null; }
        }

        /// <summary>
        /// Gives only master or not recurring here; in Outlook an item can also be an occurrence or
        /// an exception of a series.
        /// </summary>
        [JsonIgnore]
        public OlRecurrenceState RecurrenceState
        {
            get { return IsRecurring ? OlRecurrenceState.olApptMaster : OlRecurrenceState.olApptNotRecurring; }
        }

        /// <summary>
        /// The item's pattern; an item without one gets a weekly pattern from its start and end and is recurring from now on.
        /// </summary>
        public RecurrencePattern GetRecurrencePattern()
        {
            if (_Pattern == null) _Pattern = new RecurrencePattern(Start, End);
            return _Pattern;
        }

        internal override void OnSave()
        {
            if (_Pattern == null) return;
            Start = _Pattern.FirstDate() + _Pattern.StartTime.TimeOfDay;
            End = Start.AddMinutes(_Pattern.Duration);
        }

        internal override ItemBase Copy()
        {
            AppointmentItem copy = (AppointmentItem)base.Copy();
            if (_Pattern != null) copy._Pattern = _Pattern.Copy();
            return copy;
        }
    }

    /// <summary>
    /// A time zone by its system ID; Name is its display name.
    /// </summary>
    public class TimeZone
    {
        internal TimeZone(string id)
        {
            Name = Info(id).DisplayName;
        }

        public string Name { get; }

        internal static TimeZoneInfo Info(string id)
        {
            return id == TimeZoneInfo.Local.Id ? TimeZoneInfo.Local : TimeZoneInfo.FindSystemTimeZoneById(id);
        }
    }

    /// <summary>
    /// When a recurring appointment repeats. What a type leaves unset (week days, month day, month, instance) comes from
    /// PatternStartDate; yearly intervals count months (12 a year). The series ends never, on PatternEndDate or after
    /// Occurrences, and each of the two is computed from the other.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class RecurrencePattern
    {
        private static readonly DateTime NoEnd = new DateTime(4501, 1, 1);

        private enum EndKind
        {
            NoEnd,
            ByDate,
            ByCount
        }

        [JsonProperty("RecurrenceType")]
        private OlRecurrenceType _RecurrenceType = OlRecurrenceType.olRecursWeekly;
        [JsonProperty("Interval")]
        private int _Interval = 1;
        [JsonProperty("DayOfWeekMask")]
        private OlDaysOfWeek _DayOfWeekMask;
        [JsonProperty("DayOfMonth")]
        private int _DayOfMonth;
        [JsonProperty("MonthOfYear")]
        private int _MonthOfYear;
        [JsonProperty("Instance")]
        private int _Instance;
        [JsonProperty("PatternStartDate")]
        private DateTime _PatternStartDate;
        [JsonProperty("StartTime")]
        private DateTime _StartTime;
        [JsonProperty("Duration")]
        private int _Duration;
        [JsonProperty("End")]
        private EndKind _End = EndKind.NoEnd;
        [JsonProperty("PatternEndDate")]
        private DateTime _PatternEndDate = NoEnd;
        [JsonProperty("Occurrences")]
        private int _Occurrences = 10;

        private RecurrencePattern()
        {
        }

        internal RecurrencePattern(DateTime start, DateTime end)
        {
            PatternStartDate = start;
            StartTime = start;
            _Duration = (int)(end - start).TotalMinutes;
        }

        public OlRecurrenceType RecurrenceType
        {
            get { return _RecurrenceType; }
            set
            {
                _RecurrenceType = value;
                _Interval = value == OlRecurrenceType.olRecursYearly || value == OlRecurrenceType.olRecursYearNth ? 12 : 1;
                _DayOfWeekMask = 0;
                _DayOfMonth = 0;
                _MonthOfYear = 0;
                _Instance = 0;
            }
        }

        public int Interval
        {
            get { return _Interval; }
            set { _Interval = value; }
        }

        public OlDaysOfWeek DayOfWeekMask
        {
            get { return _DayOfWeekMask != 0 ? _DayOfWeekMask : (OlDaysOfWeek)(1 << (int)_PatternStartDate.DayOfWeek); }
            set { _DayOfWeekMask = value; }
        }

        public int DayOfMonth
        {
            get { return _DayOfMonth != 0 ? _DayOfMonth : _PatternStartDate.Day; }
            set { _DayOfMonth = value; }
        }

        public int MonthOfYear
        {
            get { return _MonthOfYear != 0 ? _MonthOfYear : _PatternStartDate.Month; }
            set { _MonthOfYear = value; }
        }

        public int Instance
        {
            get { return _Instance != 0 ? _Instance : (_PatternStartDate.Day - 1) / 7 + 1; }
            set { _Instance = value; }
        }

        public DateTime PatternStartDate
        {
            get { return _PatternStartDate; }
            set { _PatternStartDate = DateTime.SpecifyKind(value.Date, DateTimeKind.Unspecified); }
        }

        public DateTime StartTime
        {
            get { return _StartTime; }
            set { _StartTime = DateTime.SpecifyKind(value, DateTimeKind.Unspecified); }
        }

        public DateTime EndTime
        {
            get { return _StartTime.AddMinutes(_Duration); }
            set
            {
                _Duration = (int)(value - _StartTime).TotalMinutes;
                while (_Duration < 0) _Duration += 1440;
            }
        }

        /// <summary>
        /// Minutes from an occurrence's start to its end.
        /// </summary>
        public int Duration
        {
            get { return _Duration; }
            set { _Duration = value; }
        }

        public bool NoEndDate
        {
            get { return _End == EndKind.NoEnd; }
            set
            {
                if (value) _End = EndKind.NoEnd;
                else if (_End == EndKind.NoEnd) _End = EndKind.ByCount;
            }
        }

        public DateTime PatternEndDate
        {
            get
            {
                if (_End == EndKind.ByDate) return _PatternEndDate;
                if (_End == EndKind.ByCount) return Dates().Take(_Occurrences).DefaultIfEmpty(_PatternStartDate).Last();
                return NoEnd;
            }
            set
            {
                _End = EndKind.ByDate;
                _PatternEndDate = DateTime.SpecifyKind(value.Date, DateTimeKind.Unspecified);
            }
        }

        public int Occurrences
        {
            get { return _End == EndKind.ByDate ? Dates().TakeWhile(p => p <= _PatternEndDate).Count() : _Occurrences; }
            set
            {
                _End = EndKind.ByCount;
                _Occurrences = value;
            }
        }

        internal DateTime FirstDate()
        {
            return Dates().DefaultIfEmpty(_PatternStartDate).First();
        }

        internal RecurrencePattern Copy()
        {
            return (RecurrencePattern)MemberwiseClone();
        }

        /// <summary>
        /// The days of the series' occurrences from PatternStartDate on (up to the year 4500).
        /// </summary>
        private IEnumerable<DateTime> Dates()
        {
            DateTime start = _PatternStartDate;
            int interval = Math.Max(_Interval, 1);
            switch (_RecurrenceType)
            {
                case OlRecurrenceType.olRecursDaily:
                    for (DateTime day = start; day.Year <= 4500; day = day.AddDays(interval)) yield return day;
                    break;
                case OlRecurrenceType.olRecursWeekly:
                    for (DateTime week = start.AddDays(-(int)start.DayOfWeek); week.Year <= 4500; week = week.AddDays(7 * interval))
                    {
                        for (int i = 0; i < 7; i++)
                        {
                            DateTime day = week.AddDays(i);
                            if (day >= start && IsInMask(day)) yield return day;
                        }
                    }
                    break;
                default:
                    bool yearly = _RecurrenceType == OlRecurrenceType.olRecursYearly || _RecurrenceType == OlRecurrenceType.olRecursYearNth;
                    bool nth = _RecurrenceType == OlRecurrenceType.olRecursMonthNth || _RecurrenceType == OlRecurrenceType.olRecursYearNth;
                    for (DateTime month = new DateTime(start.Year, yearly ? MonthOfYear : start.Month, 1); month.Year <= 4500; month = month.AddMonths(interval))
                    {
                        int daysInMonth = DateTime.DaysInMonth(month.Year, month.Month);
                        DateTime day = month.AddDays(Math.Min(DayOfMonth, daysInMonth) - 1);
                        if (nth)
                        {
                            List<DateTime> days = Enumerable.Range(0, daysInMonth).Select(p => month.AddDays(p)).Where(IsInMask).ToList();
                            day = Instance >= 5 ? days.LastOrDefault() : days.Skip(Instance - 1).FirstOrDefault();
                        }
                        if (day >= start) yield return day;
                    }
                    break;
            }
        }

        private bool IsInMask(DateTime day)
        {
            return (DayOfWeekMask & (OlDaysOfWeek)(1 << (int)day.DayOfWeek)) != 0;
        }
    }

    /// <summary>
    /// A contact; Birthday 4501-01-01 means none. HomeAddress and BusinessAddress are composed from their parts.
    /// </summary>
    public class ContactItem : ItemBase
    {
        private ContactItem()
        {
        }

        internal ContactItem(MAPIFolder folder)
            : base(folder)
        {
        }

        public string Title { get; set; } = string.Empty;
        public string FirstName { get; set; } = string.Empty;
        public string LastName { get; set; } = string.Empty;
        public string CompanyName { get; set; } = string.Empty;
        public string JobTitle { get; set; } = string.Empty;
        public string Department { get; set; } = string.Empty;
        public DateTime Birthday { get; set; } = new DateTime(4501, 1, 1);
        public string Body { get; set; } = string.Empty;

        public string Email1Address { get; set; } = string.Empty;
        public string Email1DisplayName { get; set; } = string.Empty;
        public string Email2Address { get; set; } = string.Empty;
        public string Email2DisplayName { get; set; } = string.Empty;
        public string Email3Address { get; set; } = string.Empty;
        public string Email3DisplayName { get; set; } = string.Empty;

        public string HomeAddressStreet { get; set; } = string.Empty;
        public string HomeAddressPostalCode { get; set; } = string.Empty;
        public string HomeAddressCity { get; set; } = string.Empty;
        public string HomeAddressCountry { get; set; } = string.Empty;
        public string BusinessAddressStreet { get; set; } = string.Empty;
        public string BusinessAddressPostalCode { get; set; } = string.Empty;
        public string BusinessAddressCity { get; set; } = string.Empty;
        public string BusinessAddressCountry { get; set; } = string.Empty;

        public string AssistantTelephoneNumber { get; set; } = string.Empty;
        public string BusinessTelephoneNumber { get; set; } = string.Empty;
        public string Business2TelephoneNumber { get; set; } = string.Empty;
        public string CallbackTelephoneNumber { get; set; } = string.Empty;
        public string CarTelephoneNumber { get; set; } = string.Empty;
        public string CompanyMainTelephoneNumber { get; set; } = string.Empty;
        public string HomeTelephoneNumber { get; set; } = string.Empty;
        public string Home2TelephoneNumber { get; set; } = string.Empty;
        public string MobileTelephoneNumber { get; set; } = string.Empty;
        public string OtherTelephoneNumber { get; set; } = string.Empty;
        public string PrimaryTelephoneNumber { get; set; } = string.Empty;
        public string RadioTelephoneNumber { get; set; } = string.Empty;
        public string TelexNumber { get; set; } = string.Empty;
        public string TTYTDDTelephoneNumber { get; set; } = string.Empty;

        /// <summary>
        /// FullName here is only first and last name and can't be set, whereas Outlook's FullName
        /// can be set and also takes in a middle name.
        /// </summary>
        [JsonIgnore]
        public string FullName
        {
            get { return ((FirstName ?? string.Empty) + " " + (LastName ?? string.Empty)).Trim(); }
        }

        [JsonIgnore]
        public string Subject
        {
            get { return FullName; }
        }

        /// <summary>
        /// HomeAddress and BusinessAddress can't be set here, unlike Outlook's, which can be.
        /// </summary>
        [JsonIgnore]
        public string HomeAddress
        {
            get { return Address(HomeAddressStreet, HomeAddressPostalCode, HomeAddressCity, HomeAddressCountry); }
        }

        [JsonIgnore]
        public string BusinessAddress
        {
            get { return Address(BusinessAddressStreet, BusinessAddressPostalCode, BusinessAddressCity, BusinessAddressCountry); }
        }

        private static string Address(string street, string postalCode, string city, string country)
        {
            string place = ((postalCode ?? string.Empty) + " " + (city ?? string.Empty)).Trim();
            return string.Join("\r\n", new[] { street, place, country }.Where(p => !string.IsNullOrEmpty(p)));
        }
    }
}
