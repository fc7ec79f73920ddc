using System;
using ServerSharedCode.ProgressSaving;
using UnityEngine;

namespace Assets.Scripts.UI.ProgressSavingSystem
{
    /// <summary>
    /// The signed-in account is not the one the progress was saved with: the player keeps the
    /// cloud progress of this account or puts the local progress there.
    /// </summary>
    public class AccountsMismatchDialog : ProgressChoiceDialog
    {
        [SerializeField]
        private TextLocalizator _message;

        public void Display(string userName, string syncedUserName, GameProgress localProgress, GameProgress cloudProgress, Action<GameProgress, bool> callback)
        {
            _message.SetParams(userName, syncedUserName);
            Open(localProgress, cloudProgress, callback);
        }
    }
}
