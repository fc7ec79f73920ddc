using Assets.Scripts.Extentions;
using Assets.Scripts.PushNotificationsSystem;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// The king's chest on the game-over screen: its fill grows toward the next gift time and the
    /// click opens the king's chest window.
    /// </summary>
    public class KingRewardButton : MonoBehaviour
    {
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Image _fill;

        public bool IsFull
        {
            get { return GameData.NextGiftTime.Value <= UnbiasedTime.Instance.Now(); }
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
            var interval = PushNotifications.Instance.GetKingsChestSpawnInterval(GameSettings.KingChestsAmount);
            var secondsLeft = (float)(GameData.NextGiftTime.Value - UnbiasedTime.Instance.Now()).TotalSeconds;
            _fill.fillAmount = IsFull ? 1f : Mathf.Clamp(1f - secondsLeft / interval, 0f, 1f);
        }

        private void ButtonOnClick()
        {
            gameObject.SetActive(false);
            MonoSingleton<GameController>.Instance.UIController.KingsChestWindow.Show();
        }
    }
}
