using System;
using System.IO;

namespace DraviBex.Tests
{
    /// <summary>
    /// Points the application data folder (and so the DraviBex folder) and the Google stand-in's data ("google" in it)
    /// at a new empty folder for one test.
    /// </summary>
    public static class TestFolder
    {
        public static string New()
        {
            // The "N" format gives 32 hex digits without dashes, so every call gets a new folder
            // name.
            string folder = Path.Combine(Path.GetTempPath(), "dravibex-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return Use(folder);
        }

        public static string Use(string folder)
        {
            // Environment variables are process-wide, so this folder holds until the next call to
            // Use.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            Environment.SetEnvironmentVariable("DRAVIBEX_GOOGLE_DATA", Path.Combine(folder, "google"));
            return folder;
        }
    }
}
