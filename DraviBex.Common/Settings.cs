/*
 * Holds the add-in's settings as a Google account name and a list of key-value pairs, kept as JSON
 * in the user's application-data folder. Read replaces Data with the file's content, or with empty
 * data when the file is missing or unreadable, so the getters then fall back on their defaults.
 * GetBool and GetInt parse the stored text and return the default when it is missing or does not
 * parse; Set overwrites the first pair with that key or appends one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace DraviBex.Common
{
    /// <summary>
    /// The add-in's settings, kept in one file in the DraviBex folder.
    /// </summary>
    public class Settings
    {
        [DataContract(Name = "SettingsData")]
        public class SettingsData
        {
            [DataMember(Name = "GoogleAccount")]
            public string GoogleAccount = string.Empty;
            [DataMember(Name = "ConfigData")]
            public List<P> ConfigData = new List<P>();
        }

        /// <summary>
        /// The folder of the add-in's files.
        /// </summary>
        public static string Folder => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\DraviBex\\";

        private static string FileName => Folder + "Settings.json";

        public SettingsData Data = new SettingsData();

        public void Read()
        {
            SettingsData data = null;
            try
            {
                if (File.Exists(FileName)) data = DeSerializeJson.DeserializeJson<SettingsData>(FileName);
            }
            catch (Exception ex)
            {
                Logging.Add(ex, "Settings::Read()", "Error reading the settings.", FileName, MessageType.Error);
            }
            Data = data ?? new SettingsData();
            // Deserialization does not run field initializers, so members absent from the file
            // come back null; resetting them spares every lookup a null check.
            if (Data.GoogleAccount == null) Data.GoogleAccount = string.Empty;
            if (Data.ConfigData == null) Data.ConfigData = new List<P>();
        }

        public void Write()
        {
            Directory.CreateDirectory(Folder);
            // Unlike Read, Write lets exceptions reach the caller.
            File.WriteAllText(FileName, new DeSerializeJson().SerializeJsonString(Data));
        }

        public string GetString(string key, string defaultValue)
        {
            P p = Data.ConfigData.Find(c => c.K == key);
            return p != null && p.V != null ? p.V : defaultValue;
        }

        public bool GetBool(string key, bool defaultValue)
        {
            return bool.TryParse(GetString(key, string.Empty), out bool value) ? value : defaultValue;
        }

        public int GetInt(string key, int defaultValue)
        {
            return int.TryParse(GetString(key, string.Empty), out int value) ? value : defaultValue;
        }

        public void Set(string key, string value)
        {
            P p = Data.ConfigData.Find(c => c.K == key);
            if (p != null) p.V = value;
            else Data.ConfigData.Add(new P(key, value));
        }
    }
}
