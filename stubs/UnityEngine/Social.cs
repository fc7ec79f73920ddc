// Stand-in for Unity's UnityEngine.Social sign-in: one local player, signed in when asked, with SocialSignIn.LocalAccount's id and name (GAME_USER_ID / GAME_USER_NAME, by default local-player / Player).
using System;

namespace UnityEngine
{
    public interface ILocalUser
    {
        string id { get; }
        string userName { get; }
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public static class Social
    {
        private static readonly LocalUser _localUser = new LocalUser();

        public static ILocalUser localUser
        {
            get { return _localUser; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            // Only logs the score and stores it nowhere, unlike Unity's Social, which hands it to
            // the active social platform.
            Debug.Log("Social: score " + score + " reported to " + board);
            if (callback != null)
            {
                callback(_localUser.authenticated);
            }
        }

        private sealed class LocalUser : ILocalUser
        {
            public string id
            {
                get { return SocialSignIn.LocalAccount.Id; }
            }

            public string userName
            {
                get { return SocialSignIn.LocalAccount.Name; }
            }

            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Debug.Log("Social: signed in as " + userName + " (" + id + ")");
                if (callback != null)
                {
                    callback(true);
                }
            }
        }
    }
}
