/*
 * A base dialog that asks the player which of two GameProgress values to keep. A subclass calls
 * Open with both values and a callback; Open stores them and activates the dialog. Each button
 * deactivates it and passes the callback the chosen progress with true, or null with false on
 * cancel; only the latest callback is kept, so a second Open before an answer replaces the first.
 */
using System;
using Assets.Scripts.Extentions;
using ServerSharedCode.ProgressSaving;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ProgressSavingSystem
{
    /// <summary>
    /// Lets the player keep the local or the cloud progress (true), or cancel (no progress,
    /// false).
    /// </summary>
    public abstract class ProgressChoiceDialog : MonoBehaviour
    {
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

        protected void Open(GameProgress localProgress, GameProgress cloudProgress, Action<GameProgress, bool> callback)
        {
            _localProgress = localProgress;
            _cloudProgress = cloudProgress;
            _callback = callback;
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
            // Cancel passes null, not an empty progress, so the callback has to check the flag
            // before it uses the progress.
            Answer(null, false);
        }

        /// <summary>
        /// Closes before answering, so the callback may open the dialog again.
        /// </summary>
        private void Answer(GameProgress progress, bool isChosen)
        {
            gameObject.SetActive(false);
            _callback.SafeInvoke(progress, isChosen);
        }
    }
}
