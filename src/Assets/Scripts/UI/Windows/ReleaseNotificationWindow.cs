/*
 * A release notice window with a follow button and a toggle mirroring the persisted
 * progress-synchronization setting. Turning the toggle on asks the progress saving manager to sync
 * and writes the result back to both the setting and the toggle. Turning it off only clears the
 * setting. The close button appears after a delay each time the window is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.Services.GameData;
using Assets.Scripts.Services.SocialNetworking;
using Assets.Scripts.UI.Components;
using UnityEngine;
using UnityEngine.UI;
using CoroutinesHolder = Assets.Scripts.Services.CoroutinesHolder;

namespace Assets.Scripts.UI.Windows
{
    public class ReleaseNotificationWindow : MonoBehaviour
    {
        [SerializeField]
        private ToggleComponent _saveProgressToggle;
        [SerializeField]
        private Button _followUsButton;
        [SerializeField]
        private float _closeButtonDisplayDelay;
        [SerializeField]
        private ButtonComponent _closeButton;
        private IEnumerator _closeButtonDisplayPointer;

        private void OnEnable()
        {
            // The toggle starts from the saved setting and is set before subscribing, so this
            // assignment does not start a sync.
            _saveProgressToggle.State.Value = Settings.ProgressSynchronization.GameProgressIsSyncActivated;
            _saveProgressToggle.State.Changed += SaveProgressToggleStateOnChanged;
            _followUsButton.onClick.AddListener(FollowUsButtonOnClicked);
            _closeButton.Hide(true);
            _closeButton.Click += CloseButtonOnClick;
            CoroutinesHolder.AfterSeconds(ref _closeButtonDisplayPointer, _closeButtonDisplayDelay,
                () => { _closeButton.Show(); });
        }

        private void OnDisable()
        {
            CoroutinesHolder.Stop(ref _closeButtonDisplayPointer);
            _saveProgressToggle.State.Changed -= SaveProgressToggleStateOnChanged;
            _followUsButton.onClick.RemoveListener(FollowUsButtonOnClicked);
            _closeButton.Click -= CloseButtonOnClick;
        }

        private void CloseButtonOnClick(ButtonComponent buttonComponent)
        {
            Hide();
        }

        private void SaveProgressToggleStateOnChanged(bool isOn)
        {
            if (isOn)
            {
                // The outcome arrives through the callback, and a false result is written back to
                // both the setting and the toggle. For example, switching the toggle on and
                // receiving false leaves both off.
                SocialNetworksManager.Instance.ProgressSavingManager.TryToSyncProgress(true, true, (result) =>
                {
                    Settings.ProgressSynchronization.GameProgressIsSyncActivated = result;
                    // Unsubscribed while writing the result so the toggle change does not start
                    // another sync; a window closed meanwhile subscribes again in OnEnable.
                    _saveProgressToggle.State.Changed -= SaveProgressToggleStateOnChanged;
                    _saveProgressToggle.State.Value = result;
                    // Adding the handler here while the window is disabled would register it twice
                    // once OnEnable subscribes.
                    if (isActiveAndEnabled)
                    {
                        _saveProgressToggle.State.Changed += SaveProgressToggleStateOnChanged;
                    }
                });
            }
            else
            {
                Settings.ProgressSynchronization.GameProgressIsSyncActivated = false;
            }
        }

        private void FollowUsButtonOnClicked()
        {
            SocialNetworksManager.ProcessFollowVkRequest();
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
