/*
 * A release notice window that offers a follow button and a toggle to stop showing the notice.
 * Following, or turning the toggle on, saves a boolean under a fixed key through the project's
 * PlayerPrefs wrapper. Each time the window is enabled, the toggle is reset and the close button
 * is hidden, then shown again after a configurable delay. Disabling stops that delay and removes
 * every handler.
 */
using System.Collections;
using Assets.Scripts.Services;
using Assets.Scripts.Services.SocialNetworking;
using Assets.Scripts.UI.Components;
using UnityEngine;
using UnityEngine.UI;
using CoroutinesHolder = Assets.Scripts.Services.CoroutinesHolder;
using PlayerPrefs = Assets.Scripts.Services.PlayerPrefs;

namespace Assets.Scripts.UI.Windows
{
    public class ReleaseNotificationVkGroupWindow : MonoBehaviour
    {
        [SerializeField]
        private ToggleComponent _dontShowToggle;
        [SerializeField]
        private Button _followUsButton;
        [SerializeField]
        private float _closeButtonDisplayDelay;
        [SerializeField]
        private ButtonComponent _closeButton;
        private IEnumerator _closeButtonDisplayPointer;

        private void OnEnable()
        {
            // The toggle is reset before subscribing, so the reset itself does not save the flag.
            _dontShowToggle.State.Value = false;
            _dontShowToggle.State.Changed += DontShowToggleStateOnChanged;
            _followUsButton.onClick.AddListener(FollowUsButtonOnClicked);
            _closeButton.Hide(true);
            _closeButton.Click += CloseButtonOnClick;
            // If the window is disabled before the delay ends, OnDisable stops the coroutine so
            // the button does not appear later.
            CoroutinesHolder.AfterSeconds(ref _closeButtonDisplayPointer, _closeButtonDisplayDelay,
                () => { _closeButton.Show(); });
        }

        private void OnDisable()
        {
            CoroutinesHolder.Stop(ref _closeButtonDisplayPointer);
            _dontShowToggle.State.Changed -= DontShowToggleStateOnChanged;
            _followUsButton.onClick.RemoveListener(FollowUsButtonOnClicked);
            _closeButton.Click -= CloseButtonOnClick;
        }

        private void CloseButtonOnClick(ButtonComponent buttonComponent)
        {
            Hide();
        }

        private void DontShowToggleStateOnChanged(bool isOn)
        {
            // Turning the toggle off does not clear a flag that is already saved.
            if (isOn)
            {
                PlayerPrefs.SetBoolean("IsReleaseNotificationVkGroupShown", true);
            }
        }

        private void FollowUsButtonOnClicked()
        {
            PlayerPrefs.SetBoolean("IsReleaseNotificationVkGroupShown", true);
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
