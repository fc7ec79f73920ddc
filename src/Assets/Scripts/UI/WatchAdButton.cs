using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Windows;
using UnityEngine;
using UnityEngine.UI;
using PlayerPrefs = Assets.Scripts.Services.PlayerPrefs;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Offers a rewarded ad on the game-over screen. It fills up over its charge time after each
    /// use and is offered only when full and an ad is ready.
    /// </summary>
    public class WatchAdButton : MonoBehaviour
    {
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Image _fill;
        [SerializeField]
        private float _chargeTime;
        [SerializeField]
        private AdRewardWindow _adRewardWindow;

        private static DateTime NextRewardTime
        {
            get { return PlayerPrefs.GetDateTime("WatchAdButton.NextRewardTime", DateTime.MinValue); }
            set { PlayerPrefs.SetDateTime("WatchAdButton.NextRewardTime", value); }
        }

        public bool IsFull
        {
            get { return NextRewardTime <= UnbiasedTime.Instance.Now(); }
        }

        public bool IsAvailable
        {
            get { return MonoSingleton<AdManager>.Instance.IsRewardReady; }
        }

        /// <summary>
        /// Called once by the game-over screen, while this button may still be inactive.
        /// </summary>
        public void Initialize()
        {
            _button.onClick.AddListener(ButtonOnClick);
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveListener(ButtonOnClick);
        }

        private void Update()
        {
            var secondsLeft = (float)(NextRewardTime - UnbiasedTime.Instance.Now()).TotalSeconds;
            _fill.fillAmount = Mathf.Clamp(1f - secondsLeft / _chargeTime, 0f, 1f);
        }

        /// <summary>
        /// The reward window opens only for an ad watched to the end; the charge starts again
        /// either way.
        /// </summary>
        private void ButtonOnClick()
        {
            NextRewardTime = UnbiasedTime.Instance.Now().AddSeconds(_chargeTime);
            gameObject.SetActive(false);
            MonoSingleton<AdManager>.Instance.ShowRew(isWatched =>
            {
                if (isWatched)
                {
                    _adRewardWindow.Show();
                }
            });
        }
    }
}
