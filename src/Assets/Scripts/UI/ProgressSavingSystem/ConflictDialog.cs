using System;
using Assets.Scripts.Extentions;
using ServerSharedCode.ProgressSaving;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ProgressSavingSystem
{
    /// <summary>
    /// The local and the cloud progress differ: the player picks one of them by its highscore, or
    /// cancels (no progress, false).
    /// </summary>
    public class ConflictDialog : MonoBehaviour
    {
        [SerializeField]
        private TextLocalizator _localHighscore;
        [SerializeField]
        private TextLocalizator _cloudHighscore;
        [SerializeField]
        private Button _localButton;
        [SerializeField]
        private Button _cloudButton;
        [SerializeField]
        private Button _cancelButton;
        private GameProgress _localProgress;
        private GameProgress _cloudProgress;
        private Action<GameProgress, bool> _callback;

        private void Awake()
        {
            _localButton.onClick.AddListener(LocalButtonOnClick);
            _cloudButton.onClick.AddListener(CloudButtonOnClick);
            _cancelButton.onClick.AddListener(CancelButtonOnClick);
        }

        private void OnDestroy()
        {
            _localButton.onClick.RemoveListener(LocalButtonOnClick);
            _cloudButton.onClick.RemoveListener(CloudButtonOnClick);
            _cancelButton.onClick.RemoveListener(CancelButtonOnClick);
        }

        public void Display(GameProgress localProgress, GameProgress cloudProgress, Action<GameProgress, bool> callback)
        {
            _localProgress = localProgress;
            _cloudProgress = cloudProgress;
            _callback = callback;
            _localHighscore.SetParams(localProgress.Highscore);
            _cloudHighscore.SetParams(cloudProgress.Highscore);
            gameObject.SetActive(true);
        }

        private void LocalButtonOnClick()
        {
            Answer(_localProgress, true);
        }

        private void CloudButtonOnClick()
        {
            Answer(_cloudProgress, true);
        }

        private void CancelButtonOnClick()
        {
            Answer(null, false);
        }

        /// <summary>
        /// Closes before answering, so the callback may open the dialog again.
        /// </summary>
        private void Answer(GameProgress progress, bool flag)
        {
            gameObject.SetActive(false);
            _callback.SafeInvoke(progress, flag);
        }
    }
}
