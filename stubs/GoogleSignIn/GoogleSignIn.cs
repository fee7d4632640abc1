// Stand-in for the Google Sign-In plugin: signs in the account named by the GOOGLE_ACCOUNT setting.
using System;
using System.Threading.Tasks;

namespace Google
{
    public class GoogleSignInConfiguration
    {
        public string WebClientId;
        public bool RequestIdToken;
        public bool RequestEmail;
        public bool UseGameSignIn;
    }

    public class GoogleSignInUser
    {
        public string DisplayName { get; set; }
        public string Email { get; set; }
        public string IdToken { get; set; }
    }

    public class GoogleSignIn
    {
        public static GoogleSignInConfiguration Configuration { get; set; }
        public static GoogleSignIn DefaultInstance { get; } = new GoogleSignIn();

        private GoogleSignInUser user;

        /// <summary>
        /// Ignores Configuration and never shows a picker or fails; the real plugin asks the user
        /// and can fault its task with SignInException.
        /// </summary>
        public Task<GoogleSignInUser> SignIn()
        {
            string email = Environment.GetEnvironmentVariable("GOOGLE_ACCOUNT");
            if (string.IsNullOrEmpty(email)) email = "player@example.com";

            user = new GoogleSignInUser
            {
                DisplayName = email.Split('@')[0],
                Email = email,
                IdToken = "token:" + email
            };
            return Task.FromResult(user);
        }

        public void SignOut()
        {
            user = null;
        }

        public class SignInException : Exception
        {
            public string Status { get; }
        }
    }
}
