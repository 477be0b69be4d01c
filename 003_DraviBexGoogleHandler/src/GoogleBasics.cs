using DraviBex.Common;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Requests;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Util.Store;
using System;
using System.Threading;
using System.Threading.Tasks;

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
            try
            {
                return GoogleWebAuthorizationBroker.AuthorizeAsync(new ClientSecrets { ClientId = ClientId, ClientSecret = ClientSecret }, Scopes, account,
                    CancellationToken.None, new FileDataStore(UserTokenFolder, true), new StoredTokenOnlyCodeReceiver()).Result;
            }
            catch (Exception ex)
            {
                Logging.Add(ex, "GoogleBasics::Connect", "Google sign-in failed. Account not signed in.", "Account: " + account, MessageType.Error);
            }

            return null;
        }

        /// <summary>
        /// The browser sign-in at Google is not rebuilt here (stubs/GoogleSignIn stores a token instead):
        /// without a stored token the sign-in is answered at once as declined, never waiting on a browser.
        /// </summary>
        private class StoredTokenOnlyCodeReceiver : ICodeReceiver
        {
            public string RedirectUri => "http://127.0.0.1/authorize/";

            public Task<AuthorizationCodeResponseUrl> ReceiveCodeAsync(AuthorizationCodeRequestUrl url, CancellationToken taskCancellationToken)
            {
                return Task.FromResult(new AuthorizationCodeResponseUrl { Error = "access_denied", ErrorDescription = "No stored token: sign in with stubs/GoogleSignIn." });
            }
        }
    }
}
