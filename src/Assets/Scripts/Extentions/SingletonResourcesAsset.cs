using UnityEngine;

namespace Assets.Scripts.Extentions
{
    /// <summary>
    /// A ScriptableObject loaded from Resources under its type name.
    /// </summary>
    public abstract class SingletonResourcesAsset<T> : ScriptableObject where T : SingletonResourcesAsset<T>
    {
        public static T Instance
        {
            get { return UnityEngine.Resources.Load<T>(typeof(T).Name); }
        }
    }
}
