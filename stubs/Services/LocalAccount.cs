// Stand-in for the Facebook SDK's sign-in behind FacebookManager: one local player, signed in when
// GAME_USER_ID is set, whose id and name come from GAME_USER_ID and GAME_USER_NAME ("Player").
using System;

namespace SocialSignIn
{
    public static class LocalAccount
    {
        public static bool IsSignedIn
        {
            get { return !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_USER_ID")); }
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
