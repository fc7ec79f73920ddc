using System;
using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.Services.ProgressSavingSystem
{
    public partial class SocialProgressSavingSystem
    {
        /// <summary>
        /// Signs the local user in through Unity's Social API unless already signed in, and answers
        /// whether the user is signed in.
        /// </summary>
        protected override void CheckAuthentication(Action<bool> callback)
        {
            if (Social.localUser.authenticated)
            {
                callback.SafeInvoke(true);
            }
            else
            {
                Social.localUser.Authenticate(callback);
            }
        }
    }
}
