/*
 * Placeholder weapon for an empty slot: MaxLevel is 0, the type is None, and Use, Drop and
 * AdjustColor do nothing. Callers can therefore treat an empty slot like any other weapon.
 */
using UnityEngine;

namespace Assets.Scripts.Player.Weapons
{    
    public sealed class NoWeapon : Weapon
    {
        public override int MaxLevel
        {
            get { return 0; }
        }

        public override WeaponType Type
        {
            get { return WeaponType.None; }
        }

        public override void Use()
        {
            
        }

        public override void Drop(Vector3 dropPosition)
        {
            
        }

        public override void AdjustColor(Color color) 
        {
            
        }
    }
}
