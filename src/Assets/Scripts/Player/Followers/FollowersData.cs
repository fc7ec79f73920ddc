/*
 * Singleton asset that maps each FollowerType to its icon, display name, phase, rescue and intro
 * level blocks, and prefab. Entries are a serialized array of key/value pairs, so GetElement and
 * enumeration are linear passes in array order. FollowersManager enumerates it to respawn
 * followers and calls GetElement to find a follower by phase.
 */
using Assets.Scripts.Extentions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Player.Followers
{
    public class FollowersData : SingletonResourcesAsset<FollowersData>, IEnumerable<FollowersData.DictionaryElement>
    {
        /// <summary>
        /// A serializable pair class lets the Unity inspector edit the entries, because Unity does
        /// not serialize Dictionary.
        /// </summary>
        [Serializable]
        public class DictionaryElement : IDictionaryElement<FollowerType, DataContainer>
        {
            [SerializeField]
            private FollowerType _key;
            [SerializeField]
            private DataContainer _value;

            public FollowerType Key
            {
                get
                {
                    return _key;
                }
                set
                {
                    _key = value;
                }
            }

            public DataContainer Value
            {
                get
                {
                    return _value;
                }
                set
                {
                    _value = value;
                }
            }
        }

        [Serializable]
        public class DataContainer
        {
            [SerializeField]
            private Sprite _icon;
            [SerializeField]
            private string _name;
            /// <summary>
            /// FollowersManager.Saving uses this phase to find the follower. Nothing here requires
            /// phases to be unique.
            /// </summary>
            [SerializeField]
            private int _phase;
            [SerializeField]
            private LevelBlock _rescueBlock;
            [SerializeField]
            private LevelBlock _introBlock;
            /// <summary>
            /// Prefab that FollowersManager instantiates for this follower type.
            /// </summary>
            [SerializeField]
            private Follower _follower;
            
            public Sprite Icon
            {
                get
                {
                    return _icon;
                }
            }

            public string Name
            {
                get
                {
                    return _name;
                }
            }

            public int Phase
            {
                get
                {
                    return _phase;
                }
            }

            public LevelBlock RescueBlock
            {
                get
                {
                    return _rescueBlock;
                }
            }

            public LevelBlock IntroBlock
            {
                get
                {
                    return _introBlock;
                }
            }

            public Follower Follower
            {
                get
                {
                    return _follower;
                }
            }
        }

        /// <summary>
        /// Duplicate keys are not rejected. GetElement returns the first match, and enumeration
        /// yields every entry.
        /// </summary>
        [SerializeField]
        private DictionaryElement[] _data;

        /// <summary>
        /// Searches the singleton Instance and returns null when no entry matches.
        /// </summary>
        public static FollowersData.DictionaryElement GetElement(Func<FollowersData.DictionaryElement, bool> predicate)
        {
            return Instance._data.FirstOrDefault<FollowersData.DictionaryElement>(predicate);
        }

        public IEnumerator<DictionaryElement> GetEnumerator()
        {
            // The array is cast to IEnumerable<T> to get a typed enumerator, because an array's
            // own GetEnumerator is non-generic.
            return ((IEnumerable<FollowersData.DictionaryElement>)this._data).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
