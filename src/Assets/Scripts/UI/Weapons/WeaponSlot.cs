/*
 * One palette button bound to a weapon. It shows the weapon's icon from the shared weapon data,
 * its level as text, and a frame whose opacity marks the active weapon. When pressed it raises
 * Selected with the weapon type. SetData subscribes to the weapon's level and active-state changes
 * and redraws at once, and OnDestroy drops those subscriptions.
 */
using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Player.Weapons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Weapons
{
    public class WeaponSlot : MonoBehaviour
    {
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private TextMeshProUGUI _level;
        [SerializeField]
        private Image _selectionFrame;
        [SerializeField]
        private Button _button;
        [SerializeField]
        private float _disabledFrameAlpha;
        [SerializeField]
        private float _disabledIconAlpha;
        private Weapon _weapon;

        public event Action<WeaponType> Selected;
        
        private void Awake()
        {
            _button.onClick.AddListener(OnWeaponSlotSelected);
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveListener(OnWeaponSlotSelected);
            if (_weapon != null)
            {
                _weapon.Level.Changed -= LevelOnChanged;
                _weapon.IsActive.Changed -= IsActiveOnChanged;
            }
        }

        private void OnWeaponSlotSelected()
        {
            Selected.SafeInvoke(_weapon.Type);
        }

        /// <summary>
        /// Unsubscribes from the previous weapon first, so a rebound slot stops reacting to it;
        /// passing null only clears the binding and leaves the view as it was.
        /// </summary>
        public void SetData(Weapon weapon)
        {
            if (_weapon != null)
            {
                _weapon.Level.Changed -= LevelOnChanged;
                _weapon.IsActive.Changed -= IsActiveOnChanged;
            }
            _weapon = weapon;
            if (weapon != null)
            {
                var data = WeaponsData.GetElement(weapon.Type);
                if (data != null)
                {
                    _icon.sprite = data.WeaponPaletteIcon;
                }
                weapon.Level.Changed += LevelOnChanged;
                weapon.IsActive.Changed += IsActiveOnChanged;
                // Called directly so the view matches the new weapon without waiting for a change.
                LevelOnChanged(weapon.Level);
                IsActiveOnChanged(weapon.IsActive);
            }
        }

        private void UpdateView()
        {
            // A fully opaque frame marks the weapon in use; at level 0 the icon is faded and the
            // level text hidden. The button is clickable only when the level is above 0 and the
            // weapon is not active. For example, level 2 and inactive is clickable, while level 0,
            // or any active weapon, is not.
            _selectionFrame.SetAlpha(!_weapon.IsActive ? _disabledFrameAlpha : 1f);
            _icon.SetAlpha(_weapon.Level == 0 ? _disabledIconAlpha : 1f);
            _level.gameObject.SetActive(_weapon.Level > 0);
            _level.text = _weapon.Level.Value.ToString();
            _button.interactable = !_weapon.IsActive.Value && _weapon.Level > 0;
        }
        
        private void LevelOnChanged(int level)
        {
            UpdateView();
        }

        private void IsActiveOnChanged(bool isActive)
        {
            UpdateView();
        }
    }
}
