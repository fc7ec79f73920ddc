using System;
using ServerSharedCode.ProgressSaving;
using UnityEngine;

namespace Assets.Scripts.UI.ProgressSavingSystem
{
    /// <summary>
    /// The local and the cloud progress differ: the player picks one of them by its highscore.
    /// </summary>
    public class ConflictDialog : ProgressChoiceDialog
    {
        [SerializeField]
        private TextLocalizator _localHighscore;
        [SerializeField]
        private TextLocalizator _cloudHighscore;

        public void Display(GameProgress localProgress, GameProgress cloudProgress, Action<GameProgress, bool> callback)
        {
            _localHighscore.SetParams(localProgress.Highscore);
            _cloudHighscore.SetParams(cloudProgress.Highscore);
            Open(localProgress, cloudProgress, callback);
        }
    }
}
