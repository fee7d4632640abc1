// Stand-in for Firebase Authentication: signs in with a Google token and derives the user from it.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public class Credential
    {
        public string IdToken { get; }

        public Credential(string idToken)
        {
            IdToken = idToken;
        }
    }

    public class GoogleAuthProvider
    {
        public static Credential GetCredential(string idToken, string accessToken)
        {
            return new Credential(idToken);
        }
    }

    public class FirebaseUser
    {
        public string DisplayName { get; set; }
        public string UserId { get; set; }
        public string Email { get; set; }
    }

    public class FirebaseAuth
    {
        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();

        public FirebaseUser CurrentUser { get; private set; }

        // The Google token is "token:" + the account's e-mail; the user id is a short hash of the token.
        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            string token = credential.IdToken ?? "";
            string email = token.StartsWith("token:") ? token.Substring("token:".Length) : "";
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(token));

            CurrentUser = new FirebaseUser
            {
                UserId = "uid-" + Convert.ToHexString(hash, 0, 8).ToLowerInvariant(),
                Email = email,
                DisplayName = email.Split('@')[0]
            };
            return Task.FromResult(CurrentUser);
        }

        public void SignOut()
        {
            CurrentUser = null;
        }
    }
}
