/*
 * Shows a row of weapon buttons during rounds, once a weapon has ever been owned, and passes a
 * pressed button's weapon type to the controller's TakeWeapon. Initialize rebuilds one slot per
 * weapon of the given controller and keeps that controller for later presses. Round start and
 * round finish events show and hide the slots. The first chest opening while the persisted flag is
 * unset sets it and reveals them at once. Slots are reached through the singleton instance, so
 * Initialize needs that instance to exist.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.Extentions;
using Assets.Scripts.Player.Weapons;
using Assets.Scripts.Services.GameData;
using UnityEngine;

namespace Assets.Scripts.UI.Weapons
{
    public class WeaponPalette : MonoSingleton<WeaponPalette>
    {
        private void Start()
        {
            GameController.RoundStarted += Show;
            GameController.RoundFinished += Hide;
            ChestScript.Opened += ChestScriptOnOpened;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            foreach (var slot in _weaponSlots)
            {
                slot.Selected -= SlotOnSelected;
            }

            GameController.RoundStarted -= Show;
            GameController.RoundFinished -= Hide;
            ChestScript.Opened -= ChestScriptOnOpened;
        }

        private void Show()
        {
            // Until a weapon has been owned, the slots stay hidden even when a round starts.
            if (!Settings.HadWeapon)
                return;

            foreach (var slot in _weaponSlots)
            {
                slot.gameObject.SetActive(true);
            }
        }

        public void Hide()
        {
            foreach (var slot in _weaponSlots)
            {
                slot.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Only an opening while the flag is unset has an effect here, whatever the chest held;
        /// later openings do nothing.
        /// </summary>
        private void ChestScriptOnOpened(ChestScript chest, CharacterController character, AcquirableObjectType acquirableObjectType)
        {
            if (!Settings.HadWeapon)
            {
                Settings.HadWeapon = true;
                Show();
            }
        }

        [SerializeField]
        private WeaponSlot _weaponSlotPrefab;
        private List<WeaponSlot> _weaponSlots = new List<WeaponSlot>();
        private WeaponsController _weaponsController;

        public static void Initialize(WeaponsController weaponsController)
        {
            // Old slots are unsubscribed and destroyed before rebuilding, so calling Initialize
            // again does not stack handlers or leave duplicate buttons.
            if (Instance._weaponSlots != null)
            {
                foreach (var slot in Instance._weaponSlots)
                {
                    slot.Selected -= SlotOnSelected;
                    Destroy(slot.gameObject);
                }
            }
            Instance._weaponSlots = new List<WeaponSlot>();
            foreach (var weapon in weaponsController)
            {
                // Weapons of type None get no slot.
                if (weapon.Type == WeaponType.None)
                    continue;
                
                var slot = Instantiate(Instance._weaponSlotPrefab);
                slot.transform.SetParent(Instance.transform, false);
                slot.SetData(weapon);
                slot.Selected += SlotOnSelected;
                Instance._weaponSlots.Add(slot);
            }
            Instance._weaponsController = weaponsController;

            // New slots start active, so they are hidden unless a game is running and a weapon has
            // been owned.
            if (!GameController.isGameStarted || !Settings.HadWeapon)
                Instance.Hide();
        }

        /// <summary>
        /// Static, so the same handler can be removed from every slot; it forwards to the
        /// controller stored by the latest Initialize.
        /// </summary>
        private static void SlotOnSelected(WeaponType weaponType)
        {
            Instance._weaponsController.TakeWeapon(weaponType);
        }
    }
}
