/*
 * Gathers log lines in a static in-memory list and appends them to the log file in the settings
 * folder only when WriteLogFile is called. Each line carries local time, level, source, message,
 * optional detail and the exception's message. An Error entry raises a flag that stays until
 * ResetSyncWithErros, so a caller can reset it before a sync and ask SyncWithErrorsOccured
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DraviBex.Common
{
    /// <summary>
    /// The add-in's log: entries are gathered in memory and appended to DraviBex.log by WriteLogFile().
    /// </summary>
    public static class Logging
    {
        private static readonly List<string> entries = new List<string>();
        private static bool syncWithErrors = false;

        public static string LogFile => Settings.Folder + "DraviBex.log";

        public static void Add(Exception ex, string source, string message, MessageType type)
        {
            Add(ex, source, message, string.Empty, type);
        }

        public static void Add(Exception ex, string source, string message, string detail, MessageType type = MessageType.Info)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + type.ToString().ToUpper() + " " + source + ": " + message;
            if (!string.IsNullOrEmpty(detail)) line += " " + detail;
            if (ex != null) line += " Exception: " + ex.Message;
            // The lock keeps additions from several threads from clashing with each other or with
            // a write in progress.
            lock (entries)
            {
                entries.Add(line);
                if (type == MessageType.Error) syncWithErrors = true;
            }
        }

        public static void WriteLogFile()
        {
            lock (entries)
            {
                try
                {
                    Directory.CreateDirectory(Settings.Folder);
                    File.AppendAllLines(LogFile, entries);
                    entries.Clear();
                }
                catch (Exception)
                {
                    // the entries stay for the next write
                }
            }
        }

        public static void ResetSyncWithErros()
        {
            syncWithErrors = false;
        }

        public static bool SyncWithErrorsOccured()
        {
            return syncWithErrors;
        }
    }
}
