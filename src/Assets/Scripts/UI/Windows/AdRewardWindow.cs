using Assets.Scripts.Services;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Effects;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
    /// <summary>
    /// Shows the reward for a watched ad; closing the window sends the reward to the counters.
    /// </summary>
    public class AdRewardWindow : Window
    {
        [SerializeField]
        private RewardInformation _reward;
        [SerializeField]
        private TextMeshProUGUI _amountText;
        [SerializeField]
        private RectTransform _spawnOrigin;

        public override void Show()
        {
            _reward.RecalculateResourceAmount();
            _amountText.text = _reward.ResourceAmount.ToString();
            base.Show();
        }

        protected override void Close()
        {
            ResourcesSpawner.SpawnResourceElements(_reward.ResourceType, _reward.ResourceAmount, _reward.ElementCapacity, _spawnOrigin);
            base.Close();
        }
    }
}
