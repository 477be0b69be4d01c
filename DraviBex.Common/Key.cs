/*
 * Collects the string keys that Settings.GetString, GetBool, GetInt and Set look up in its
 * key-value list. Keys match by exact, case-sensitive text, so changing a constant's text leaves
 * the values already stored under the old text unread, and the getters fall back on their
 * defaults.
 */
namespace DraviBex.Common
{
    /// <summary>
    /// The keys of the settings and of the license check; each key's value is its own name.
    /// </summary>
    public static class Key
    {
        public const string AppID = "AppID";
        public const string Application = "Application";
        public const string EasyConfigurationCalendar = "EasyConfigurationCalendar";
        public const string EasyConfigurationContact = "EasyConfigurationContact";
        public const string EasyConfigurationGoogleContact = "EasyConfigurationGoogleContact";
        public const string EasyConfigurationGoogleCalendars = "EasyConfigurationGoogleCalendars";
        public const string Feature16 = "Feature16";
        public const string GoogleCalendarFromOutlook = "GoogleCalendarFromOutlook";
        public const string GoogleCalendarsToOutlook = "GoogleCalendarsToOutlook";
        public const string GoogleContactLabelFromOutlook = "GoogleContactLabelFromOutlook";
        public const string GoogleContactLabelsToOutlook = "GoogleContactLabelsToOutlook";
        public const string GoogleSyncAtStartup = "GoogleSyncAtStartup";
        public const string GoogleSyncAtTimeInterval = "GoogleSyncAtTimeInterval";
        public const string Language = "Language";
        public const string License = "License";
        public const string LicenseServerUrl = "LicenseServerUrl";
        public const string OutlookCalendarFolderFromGoogle = "OutlookCalendarFolderFromGoogle";
        public const string OutlookCalendarFoldersToGoogle = "OutlookCalendarFoldersToGoogle";
        public const string SynchronizeCalEnable = "SynchronizeCalEnable";
        /// <summary>
        /// SynchronizeCalEndDays and SynchronizeCalStartDays hold signed day offsets from now that
        /// bound the calendar window in CalendarItem.ToSynchronize; a missing or non-numeric value
        /// gives 180 and -30.
        /// </summary>
        public const string SynchronizeCalEndDays = "SynchronizeCalEndDays";
        public const string SynchronizeCalNumber = "SynchronizeCalNumber";
        public const string SynchronizeCalStartDays = "SynchronizeCalStartDays";
        public const string SynchronizeConEnable = "SynchronizeConEnable";
        public const string SynchronizeConNumber = "SynchronizeConNumber";
        public const string SynchronizeGoogle2Outlook = "SynchronizeGoogle2Outlook";
        public const string SynchronizeOutlook2Google = "SynchronizeOutlook2Google";
        public const string Version = "Version";
    }
}
