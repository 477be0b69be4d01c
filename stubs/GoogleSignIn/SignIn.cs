// Stands in for the sign-in at Google (the browser page where a user allows DraviBex to use calendar and contacts):
// stores for an account the token a finished sign-in leaves, in GoogleBasics.UserTokenFolder, through the same
// FileDataStore, so that GoogleBasics.Connect returns a credential without a browser.
// Usage: mono GoogleSignIn.exe you@example.org
using DraviBex.GoogleHandler;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Util.Store;
using System;

namespace DraviBex.GoogleSignIn
{
    public static class SignIn
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1 || string.IsNullOrEmpty(args[0]))
            {
                Console.Error.WriteLine("Usage: GoogleSignIn.exe <google account>");
                return 2;
            }
            Store(args[0]);
            Console.WriteLine("Signed in: " + args[0] + " (token in '" + new GoogleBasics().UserTokenFolder + "')");
            return 0;
        }

        /// <summary>Stores an access and refresh token for the account, valid for ten years.</summary>
        public static void Store(string account)
        {
            TokenResponse token = new TokenResponse
            {
                AccessToken = "stand-in-access-" + Guid.NewGuid().ToString("N"),
                RefreshToken = "stand-in-refresh-" + Guid.NewGuid().ToString("N"),
                TokenType = "Bearer",
                Scope = "https://www.googleapis.com/auth/calendar https://www.googleapis.com/auth/contacts",
                ExpiresInSeconds = 10L * 365 * 24 * 3600,
                IssuedUtc = DateTime.UtcNow
            };
            new FileDataStore(new GoogleBasics().UserTokenFolder, true).StoreAsync(account, token).Wait();
        }
    }
}
