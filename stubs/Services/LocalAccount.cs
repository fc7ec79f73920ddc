// Stand-in for the Facebook SDK's sign-in behind FacebookManager: one local player, always signed
// in, whose id and name come from GAME_USER_ID and GAME_USER_NAME ("local-player" and "Player").
using System;

namespace SocialSignIn
{
    public static class LocalAccount
    {
        public static bool IsSignedIn
        {
            get { return true; }
        }

        public static string Id
        {
            get { return Setting("GAME_USER_ID", "local-player"); }
        }

        public static string Name
        {
            get { return Setting("GAME_USER_NAME", "Player"); }
        }

        private static string Setting(string name, string defaultValue)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }
    }
}
