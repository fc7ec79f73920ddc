using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Effects;
using UnityEngine;
using UnityEngine.UI;
using PlayerPrefs = Assets.Scripts.Services.PlayerPrefs;

namespace Assets.Scripts.UI.LockedChests
{
    /// <summary>
    /// One place of the chests panel. It keeps a gathered locked chest between sessions, under its
    /// index, until the player opens it for the reward of its rarity. Opening the tutorial's free
    /// chest (the tower's gift) completes the chests tutorial.
    /// </summary>
    public class ChestSlot : MonoBehaviour
    {
        public enum SlotState
        {
            Empty,
            Locked
        }

        [SerializeField]
        private int _index;
        [SerializeField]
        private Button _button;
        [SerializeField]
        private GameObject _chestIcon;
        /// <summary>
        /// One reward for each LockedChestRarity, in the enum's order.
        /// </summary>
        [SerializeField]
        private RewardInformation[] _rewards;
        [SerializeField]
        private RectTransform _spawnOrigin;
        private Observable<SlotState> _state;

        /// <summary>
        /// Made on first use, so the panel can read a slot that has not woken up yet.
        /// </summary>
        public Observable<SlotState> State
        {
            get
            {
                if (_state == null)
                {
                    _state = new Observable<SlotState>(
                        () => (SlotState)PlayerPrefs.GetInt("ChestSlot." + _index + ".State", (int)SlotState.Empty),
                        value => PlayerPrefs.SetInt("ChestSlot." + _index + ".State", (int)value));
                    _state.Changed += StateOnChanged;
                }
                return _state;
            }
        }

        private LockedChestRarity Rarity
        {
            get { return (LockedChestRarity)PlayerPrefs.GetInt("ChestSlot." + _index + ".Rarity", 0); }
            set { PlayerPrefs.SetInt("ChestSlot." + _index + ".Rarity", (int)value); }
        }

        private void Awake()
        {
            _button.onClick.AddListener(ButtonOnClick);
            StateOnChanged(State.Value);
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveListener(ButtonOnClick);
        }

        public void SetChest(LockedChestRarity rarity)
        {
            Rarity = rarity;
            State.Value = SlotState.Locked;
        }

        private void ButtonOnClick()
        {
            if (State.Value != SlotState.Locked)
            {
                return;
            }
            var reward = _rewards[(int)Rarity];
            reward.RecalculateResourceAmount();
            ResourcesSpawner.SpawnResourceElements(reward.ResourceType, reward.ResourceAmount, reward.ElementCapacity, _spawnOrigin);
            if (Rarity == LockedChestRarity.Tutorial)
            {
                GameData.Tutorial.IsFreeLockedChestUsed = true;
            }
            State.Value = SlotState.Empty;
        }

        private void StateOnChanged(SlotState state)
        {
            _chestIcon.SetActive(state != SlotState.Empty);
        }
    }
}
