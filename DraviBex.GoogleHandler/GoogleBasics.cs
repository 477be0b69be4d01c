using DraviBex.Common;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Util.Store;
using System;
using System.Threading;

namespace DraviBex.GoogleHandler
{
    /// <summary>
    /// Signs in at Google for an account (calendar and contacts); the token is kept in UserTokenFolder.
    /// </summary>
    public class GoogleBasics
    {
        // Placeholders: the vendor's client id and secret are not part of the code.
        private const string ClientId = "DRAVIBEX_CLIENT_ID.apps.googleusercontent.com";
        private const string ClientSecret = "DRAVIBEX_CLIENT_SECRET";
        private static readonly string[] Scopes = { "https://www.googleapis.com/auth/calendar", "https://www.googleapis.com/auth/contacts" };

        /// <summary>
        /// The folder of the stored Google tokens (page 10's reset button deletes it).
        /// </summary>
        public string UserTokenFolder => Settings.Folder + "GoogleToken";

        /// <summary>
        /// Credential of the account from its stored token; null when there is none (as when the user declines).
        /// </summary>
        public UserCredential Connect(string account)
        {
            // Any failure, a declined sign-in among them, is logged and ends in null, so callers
            // test for null instead of catching.
            try
            {
                // .Result blocks until sign-in ends. Without a stored token the user is asked in
                // the browser. True makes FileDataStore use UserTokenFolder as a full path.
                return GoogleWebAuthorizationBroker.AuthorizeAsync(new ClientSecrets { ClientId = ClientId, ClientSecret = ClientSecret }, Scopes, account,
                    CancellationToken.None, new FileDataStore(UserTokenFolder, true)).Result;
            }
            catch (Exception ex)
            {
                Logging.Add(ex, "GoogleBasics::Connect", "Google sign-in failed. Account not signed in.", "Account: " + account, MessageType.Error);
            }

            return null;
        }
    }
}
