using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Effects;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Windows.RewardWindows
{
    /// <summary>
    /// Shows a completed quest's reward; closing the window sends the reward to the counters and
    /// then reports the quest finished.
    /// </summary>
    public class DailyQuestRewardWindow : Window
    {
        [SerializeField]
        private RewardInformation _reward;
        [SerializeField]
        private TextMeshProUGUI _amountText;
        [SerializeField]
        private RectTransform _spawnOrigin;
        private Action _rewardGiven;

        public void Show(Action rewardGiven)
        {
            _rewardGiven = rewardGiven;
            _reward.RecalculateResourceAmount();
            _amountText.text = _reward.ResourceAmount.ToString();
            Show();
        }

        protected override void Close()
        {
            ResourcesSpawner.SpawnResourceElements(_reward.ResourceType, _reward.ResourceAmount, _reward.ElementCapacity, _spawnOrigin);
            base.Close();
            _rewardGiven.SafeInvoke();
        }
    }
}
