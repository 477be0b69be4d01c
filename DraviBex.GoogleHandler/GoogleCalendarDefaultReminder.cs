namespace DraviBex.GoogleHandler
{
    /// <summary>
    /// The default reminder (minutes before an event) of a Google calendar.
    /// </summary>
    public class GoogleCalendarDefaultReminder
    {
        public string Calendar = string.Empty;
        public int Reminder;

        /// <summary>
        /// Stores the calendar exactly as given; Reminder holds the default reminder in minutes.
        /// </summary>
        public GoogleCalendarDefaultReminder(string calendar, int minutes)
        {
            Calendar = calendar;
            Reminder = minutes;
        }
    }
}
