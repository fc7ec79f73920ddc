using Assets.Scripts.Player.Weapons;
using UnityEngine;

namespace Assets.Scripts.Units
{
    /// <summary>
    /// Anything a weapon can hurt: the hero and the monsters.
    /// </summary>
    public abstract class Unit : MonoBehaviour
    {
        public abstract void ReceiveDamage(GameObject source, WeaponType weaponType, float damageAmount, bool blood);

        /// <summary>
        /// A weapon hit draws blood, as every other death by a weapon or trap does.
        /// </summary>
        public void ReceiveDamage(GameObject source, WeaponType weaponType, float damageAmount)
        {
            ReceiveDamage(source, weaponType, damageAmount, true);
        }
    }
}
