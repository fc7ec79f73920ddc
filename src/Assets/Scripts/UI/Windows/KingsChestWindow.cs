using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.UI.Components;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
    /// <summary>
    /// The king's chest: it counts down to the next gift, and once the time has come its open
    /// button starts the king's gold quest, which also schedules the next gift.
    /// </summary>
    public class KingsChestWindow : Window
    {
        [SerializeField]
        private TextMeshProUGUI _timerText;
        [SerializeField]
        private ButtonComponent _openButton;
        /// <summary>
        /// Asks the player to turn notifications on, so the next chest is announced.
        /// </summary>
        [SerializeField]
        private GameObject _reminderBlock;

        protected override void Awake()
        {
            base.Awake();
            _openButton.Click += OpenButtonOnClick;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _openButton.Click -= OpenButtonOnClick;
        }

        private void Update()
        {
            var timeLeft = GameData.NextGiftTime.Value - UnbiasedTime.Instance.Now();
            var isReady = timeLeft <= TimeSpan.Zero;
            _openButton.gameObject.SetActive(isReady);
            _timerText.gameObject.SetActive(!isReady);
            if (!isReady)
            {
                _timerText.text = string.Format("{0:00}:{1:00}:{2:00}", (int)timeLeft.TotalHours, timeLeft.Minutes, timeLeft.Seconds);
            }
        }

        public override void Show()
        {
            _reminderBlock.SetActive(false);
            base.Show();
        }

        public void ShowReminderBlock()
        {
            Show();
            _reminderBlock.SetActive(true);
        }

        private void OpenButtonOnClick(ButtonComponent buttonComponent)
        {
            MonoSingleton<GameController>.Instance.StartKigsGoldQuest();
            Close();
        }
    }
}
