using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Player.Weapons
{
    /// <summary>
    /// The hero's set of weapons, one child of this prefab each. Exactly one weapon is active at a
    /// time; the round starts with WeaponType.None.
    /// </summary>
    public class WeaponsController : MonoBehaviour, IEnumerable<Weapon>
    {
        [SerializeField]
        private Weapon[] _weapons;

        public Weapon Active { get; private set; }

        public IEnumerable<WeaponType> AvailableWeaponTypes
        {
            get { return _weapons.Select(weapon => weapon.Type); }
        }

        /// <summary>
        /// Attaches the weapons to the owner, so they move with the hero and go with it.
        /// </summary>
        public void Initialize(CharacterController owner)
        {
            transform.SetParent(owner.CachedTransform, false);
            foreach (var weapon in _weapons)
            {
                weapon.Initialize(owner);
            }

            owner.PerformedAttack += OwnerOnPerformedAttack;
            TakeWeapon(WeaponType.None);
        }

        /// <summary>
        /// A dash into a monster's side hits it for one point, whatever weapon is held; the
        /// weapons add their own hits.
        /// </summary>
        private void OwnerOnPerformedAttack(CharacterController owner, Monster monster)
        {
            monster.ReceiveDamage(owner.gameObject, WeaponType.None, 1f);
        }

        /// <summary>
        /// Makes the weapon of this type the active one and shows only it.
        /// </summary>
        public void TakeWeapon(WeaponType weaponType)
        {
            var taken = GetWeapon(weaponType);
            foreach (var weapon in _weapons.Where(weapon => weapon != taken))
            {
                weapon.IsActive.Value = false;
                weapon.gameObject.SetActive(false);
            }

            taken.gameObject.SetActive(true);
            taken.IsActive.Value = true;
            Active = taken;
        }

        /// <summary>
        /// Raises the weapon's level by one, up to its MaxLevel.
        /// </summary>
        public void ImproveWeapon(WeaponType weaponType)
        {
            var weapon = GetWeapon(weaponType);
            if (weapon.Level < weapon.MaxLevel)
            {
                weapon.Level.Value++;
            }
        }

        public void AdjustColor(Color color)
        {
            foreach (var weapon in _weapons)
            {
                weapon.AdjustColor(color);
            }
        }

        private Weapon GetWeapon(WeaponType weaponType)
        {
            return _weapons.First(weapon => weapon.Type == weaponType);
        }

        public IEnumerator<Weapon> GetEnumerator()
        {
            return ((IEnumerable<Weapon>)_weapons).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
