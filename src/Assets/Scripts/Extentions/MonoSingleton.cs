/*
 * Keeps one static instance per T. Reading Instance finds it in the scene or creates a new object,
 * Awake records the instance if none is held yet, and OnDestroy clears the field only for the
 * instance it refers to.
 */
using UnityEngine;

namespace Assets.Scripts.Extentions
{
    /// <summary>
    /// One instance per type: the one in the scene, or a new object made on first use.
    /// </summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }

                return _instance;
            }
        }

        protected virtual void Awake()
        {
            if (_instance == null)
            {
                // A later instance's Awake leaves the recorded one in place and does not destroy
                // itself.
                _instance = (T)this;
            }
        }

        protected virtual void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }
    }
}
