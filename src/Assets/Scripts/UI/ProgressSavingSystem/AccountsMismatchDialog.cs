using System;
using Assets.Scripts.Extentions;
using ServerSharedCode.ProgressSaving;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ProgressSavingSystem
{
    /// <summary>
    /// The signed-in account is not the one the progress was saved with: the player keeps the
    /// cloud progress of this account or puts the local progress there, or cancels (no progress,
    /// false).
    /// </summary>
    public class AccountsMismatchDialog : MonoBehaviour
    {
        [SerializeField]
        private TextLocalizator _message;
        [SerializeField]
        private Button _cloudButton;
        [SerializeField]
        private Button _localButton;
        [SerializeField]
        private Button _cancelButton;
        private GameProgress _localProgress;
        private GameProgress _cloudProgress;
        private Action<GameProgress, bool> _callback;

        private void Awake()
        {
            _cloudButton.onClick.AddListener(CloudButtonOnClick);
            _localButton.onClick.AddListener(LocalButtonOnClick);
            _cancelButton.onClick.AddListener(CancelButtonOnClick);
        }

        private void OnDestroy()
        {
            _cloudButton.onClick.RemoveListener(CloudButtonOnClick);
            _localButton.onClick.RemoveListener(LocalButtonOnClick);
            _cancelButton.onClick.RemoveListener(CancelButtonOnClick);
        }

        public void Display(string userName, string syncedUserName, GameProgress localProgress, GameProgress cloudProgress, Action<GameProgress, bool> callback)
        {
            _localProgress = localProgress;
            _cloudProgress = cloudProgress;
            _callback = callback;
            _message.SetParams(userName, syncedUserName);
            gameObject.SetActive(true);
        }

        private void CloudButtonOnClick()
        {
            Answer(_cloudProgress, true);
        }

        private void LocalButtonOnClick()
        {
            Answer(_localProgress, true);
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
