namespace DraviBex.Common
{
    /// <summary>
    /// The level of a log entry; the names that versions spelled differently share their level's value.
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// The aliases share values. A switch may name one per group, and ToString may print any of
        /// them.
        /// </summary>
        Debug = 0,
        Info = 1,
        Information = Info,
        INFO = Info,
        rwInfo = Info,
        Warning = 2,
        Warn = Warning,
        rwWarning = Warning,
        Error = 3,
        ERROR = Error,
        error = Error,
        rwError = Error
    }
}
