/*
 * Holds a serialized table of spell entries that is read through a shared resources asset. Each
 * entry pairs a SpellType with its scroll prefab, its passive flag and the tower level that
 * unlocks it. Callers either look one entry up by type or enumerate all entries in array order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.Player.Spells
{
    /// <summary>
    /// Resource asset mapping each spell type to its scroll prefab, whether it works passively and
    /// the tower level that unlocks it.
    /// </summary>
    public class SpellsData : SingletonResourcesAsset<SpellsData>, IEnumerable<SpellsData.DictionaryElement>
    {
        /// <summary>
        /// Serializable key/value pair, because the inspector shows arrays of such classes while it
        /// does not show a dictionary.
        /// </summary>
        [Serializable]
        public class DictionaryElement : IDictionaryElement<SpellType, DataContainer>
        {
            [SerializeField]
            private SpellType _key;
            [SerializeField]
            private DataContainer _value;

            public SpellType Key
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
            private Scroll _scroll;
            [SerializeField]
            private bool _isPassive;
            [SerializeField]
            private int _towerLevel;

            public Scroll Scroll
            {
                get { return _scroll; }
            }

            public bool IsPassive
            {
                get { return _isPassive; }
            }

            public int TowerLevel
            {
                get { return _towerLevel; }
            }
        }

        /// <summary>
        /// Entries in inspector order; nothing here stops two entries from sharing a key.
        /// </summary>
        [SerializeField]
        private DictionaryElement[] _data;

        /// <summary>
        /// Returns null when the spell type has no entry.
        /// </summary>
        public static DictionaryElement GetElementBySpellType(SpellType spellType)
        {
            // FirstOrDefault scans the array in order, so when two entries share a key the first
            // one wins.
            return Instance._data.FirstOrDefault(e => e.Key == spellType);
        }

        public IEnumerator<DictionaryElement> GetEnumerator()
        {
            // The cast is needed because an array's own GetEnumerator returns the non-generic
            // IEnumerator.
            return ((IEnumerable<DictionaryElement>)_data).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
