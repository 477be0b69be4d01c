/*
 * Checks the shared settings and logging helpers against files in a fresh DraviBex folder.
 * Settings written by one Settings instance must be read back by a new one, and a corrupt settings
 * file must read as empty. The log file must gain each entry once, and the sync-error flag must
 * follow error entries until it is reset. The tests share the folder through the "DraviBex folder"
 * collection, so xUnit runs them one after another rather than in parallel.
 */
using System.IO;
using DraviBex.Common;
using Xunit;

namespace DraviBex.Tests
{
    [Collection("DraviBex folder")]
    public class CommonTests
    {
        [Fact]
        public void SettingsWrittenAreReadBackByNewSettings()
        {
            TestFolder.New();
            Settings settings = new Settings();
            settings.Read();
            settings.Data.GoogleAccount = "someone@example.org";
            settings.Set(Key.SynchronizeCalNumber, "250");
            // The same key is set twice, and the read-back expects the later value, 100, to be the
            // one kept.
            settings.Set(Key.SynchronizeCalNumber, "100");
            // ConfigData, unlike Set, holds several entries under one key; the read-back expects
            // both values in the order they were added.
            settings.Data.ConfigData.Add(new P(Key.GoogleCalendarsToOutlook, "a"));
            settings.Data.ConfigData.Add(new P(Key.GoogleCalendarsToOutlook, "b"));
            settings.Write();

            Settings read = new Settings();
            read.Read();
            Assert.Equal("someone@example.org", read.Data.GoogleAccount);
            // 250 is only the fallback GetInt would return for a missing key; here the stored 100
            // must win.
            Assert.Equal(100, read.GetInt(Key.SynchronizeCalNumber, 250));
            Assert.Equal(new[] { "a", "b" }, read.Data.ConfigData.FindAll(p => p.K == Key.GoogleCalendarsToOutlook).ConvertAll(p => p.V));
            // Feature16 was never written, so GetBool must return the given default, true.
            Assert.True(read.GetBool(Key.Feature16, true));
        }

        [Fact]
        public void UnreadableSettingsReadAsEmpty()
        {
            TestFolder.New();
            Directory.CreateDirectory(Settings.Folder);
            // A truncated JSON text: Read must not fail the test but leave an empty account and an
            // empty ConfigData.
            File.WriteAllText(Settings.Folder + "Settings.json", "{ not json");
            Settings settings = new Settings();
            settings.Read();
            Assert.Equal(string.Empty, settings.Data.GoogleAccount);
            Assert.Empty(settings.Data.ConfigData);
        }

        [Fact]
        public void LogFileIsWrittenWhereTheStateButtonLooksAndEntriesOnlyOnce()
        {
            // Flushes entries left by earlier tests into the previous folder, so the file checked
            // below holds only this test's two entries.
            Logging.WriteLogFile();
            TestFolder.New();
            Logging.Add(null, "CommonTests", "first entry", MessageType.Info);
            Logging.WriteLogFile();
            Logging.Add(null, "CommonTests", "second entry", "detail", MessageType.Warning);
            // The second write must add only the new entry and not the first one again, which
            // gives exactly two lines.
            Logging.WriteLogFile();

            // The path is built here without Logging, under the roaming application data folder,
            // so the check holds only if the log is written where that path points.
            string stateButtonFile = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\DraviBex\\DraviBex.log";
            string[] lines = File.ReadAllLines(stateButtonFile);
            Assert.Equal(2, lines.Length);
            Assert.Contains("first entry", lines[0]);
            Assert.Contains("second entry", lines[1]);
        }

        [Fact]
        public void SyncWithErrorsAfterAnErrorUntilReset()
        {
            Logging.ResetSyncWithErros();
            // A warning must leave the flag unset; the rwError entry below must set it, and only
            // the reset clears it.
            Logging.Add(null, "CommonTests", "warning", MessageType.rwWarning);
            Assert.False(Logging.SyncWithErrorsOccured());
            Logging.Add(null, "CommonTests", "error", "detail", MessageType.rwError);
            Assert.True(Logging.SyncWithErrorsOccured());
            Logging.ResetSyncWithErros();
            Assert.False(Logging.SyncWithErrorsOccured());
        }
    }
}
