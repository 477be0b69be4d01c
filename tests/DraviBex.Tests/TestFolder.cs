using System;
using System.IO;

namespace DraviBex.Tests
{
    /// <summary>
    /// Points the application data folder (and so the DraviBex folder) at a new empty folder for one test.
    /// </summary>
    public static class TestFolder
    {
        public static string New()
        {
            string folder = Path.Combine(Path.GetTempPath(), "dravibex-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            return folder;
        }
    }
}
