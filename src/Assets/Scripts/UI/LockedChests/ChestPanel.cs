using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.UI.LockedChests
{
    /// <summary>
    /// The slots where locked chests wait to be opened. The component stays on an active object so
    /// Instance is set; the panel itself is its child.
    /// </summary>
    public class ChestPanel : MonoBehaviour
    {
        public static ChestPanel Instance;

        [SerializeField]
        private GameObject _panel;
        [SerializeField]
        private ChestSlot[] _slots;

        public IEnumerable<ChestSlot> Slots
        {
            get { return _slots; }
        }

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Puts the chest in the first empty slot and reports true, or reports false when every
        /// slot is taken.
        /// </summary>
        public void SetNewChest(LockedChestRarity rarity, Action<bool> callback)
        {
            var slot = _slots.FirstOrDefault(s => s.State.Value == ChestSlot.SlotState.Empty);
            if (slot == null)
            {
                callback.SafeInvoke(false);
                return;
            }
            slot.SetChest(rarity);
            callback.SafeInvoke(true);
        }

        public void ShowChestsPanel()
        {
            _panel.SetActive(true);
        }

        public void HideChestsPanel()
        {
            _panel.SetActive(false);
        }
    }
}
