using Assets.Scripts.UI.Leaderboards;
using SocialSignIn;

namespace Assets.Scripts.Services.Facebook
{
    /// <summary>
    /// The player's Facebook account, as the sign-in service reports it; no avatar is loaded.
    /// </summary>
    public static class FacebookManager
    {
        public static bool IsLoggedIn
        {
            get { return LocalAccount.IsSignedIn; }
        }

        public static IUserProfile PlayerProfile
        {
            get { return IsLoggedIn ? new FakeUserProfile(LocalAccount.Id, LocalAccount.Name, null) : null; }
        }
    }
}
