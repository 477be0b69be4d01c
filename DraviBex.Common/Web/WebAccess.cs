/*
 * Sends a license string to a license server in the background and hands the parsed answer to the
 * subscribers of OnLicenseCheck. LicenseCheckAsync runs PostLicenseCheck on the thread pool. That
 * method reads the server address from freshly read settings, posts the string and deserializes
 * the JSON body into a list. Each failure inside the request is logged and becomes an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;

namespace DraviBex.Common.Web
{
    /// <summary>
    /// The license check against the vendor's license server (address from the setting Key.LicenseServerUrl).
    /// </summary>
    public class WebAccess
    {
        private const string DefaultLicenseServerUrl = "https://license.dravibex.example/check";

        public delegate void OnLicenseCheckEventHandler(object sender, List<P> parameters);

        public event OnLicenseCheckEventHandler OnLicenseCheck;

        /// <summary>
        /// Posts the encrypted check in the background and raises OnLicenseCheck with the answer's parameters,
        /// or with none when the server can't be reached or answers nonsense.
        /// </summary>
        public async Task LicenseCheckAsync(string license)
        {
            // This await has no ConfigureAwait(false), so the event is raised on the caller's
            // context, such as the UI thread when the check starts there.
            List<P> parameters = await Task.Run(() => PostLicenseCheck(license));
            OnLicenseCheck?.Invoke(this, parameters);
        }

        private async Task<List<P>> PostLicenseCheck(string license)
        {
            Settings settings = new Settings();
            settings.Read();
            string url = settings.GetString(Key.LicenseServerUrl, DefaultLicenseServerUrl);
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // A server that takes longer than five seconds cancels the request, and the
                    // exception caught below turns into an empty list.
                    client.Timeout = TimeSpan.FromSeconds(5);
                    using (HttpResponseMessage response = await client.PostAsync(url, new StringContent(license, Encoding.UTF8)).ConfigureAwait(false))
                    {
                        response.EnsureSuccessStatusCode();
                        byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        using (MemoryStream stream = new MemoryStream(body))
                        {
                            // Malformed JSON throws and is caught below, while a JSON null gives
                            // null and falls through to the empty list.
                            List<P> parameters = (List<P>)new DataContractJsonSerializer(typeof(List<P>)).ReadObject(stream);
                            if (parameters != null) return parameters;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Add(ex, "WebAccess::LicenseCheckAsync()", "License check failed.", url, MessageType.Warning);
            }
            return new List<P>();
        }
    }
}
