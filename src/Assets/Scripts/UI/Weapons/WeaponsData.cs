/*
 * A resources-asset singleton holding serialized key-value entries that map a weapon type to its
 * palette icon, acquisition icon and localization key. GetElement finds the entry for a type.
 */
using System;
using System.Linq;
using Assets.Scripts.Extentions;
using Assets.Scripts.Player.Weapons;
using UnityEngine;

namespace Assets.Scripts.UI.Weapons
{
    public class WeaponsData : SingletonResourcesAsset<WeaponsData>
    {
        [SerializeField]
        private DictionaryElement[] _data;

        [Serializable]
        public class DictionaryElement : IDictionaryElement<WeaponType, DataContainer>
        {
            [SerializeField]
            private WeaponType _key;
            [SerializeField]
            private DataContainer _value;

            public WeaponType Key
            {
                get { return _key; }
                set { _key = value; }
            }

            public DataContainer Value
            {
                get { return _value; }
                set { _value = value; }
            }
        }

        [Serializable]
        public class DataContainer
        {
            [SerializeField]
            private Sprite _weaponPaletteIcon; 
            [SerializeField]
            private Sprite _weaponAcquisitionIcon;
            [SerializeField]
            private string _localizationKey;

            public Sprite WeaponPaletteIcon
            {
                get { return _weaponPaletteIcon; }
            }

            public Sprite WeaponAcquisitionIcon
            {
                get { return _weaponAcquisitionIcon; }
            }

            public string LocalizationKey
            {
                get { return _localizationKey; }
            }
        }

        public static DataContainer GetElement(WeaponType key)
        {
            // A linear search returns the first match, so with duplicate keys the earlier entry
            // wins. A type with no entry gives null, which WeaponSlot checks before using the
            // icon.
            var element = Instance._data.FirstOrDefault(e => e.Key == key);
            return element == null ? null : element.Value;
        }
    }
}
