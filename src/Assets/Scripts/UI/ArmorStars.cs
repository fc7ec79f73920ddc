using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// The stars under a helmet in the armor window: the first count of them are lit.
    /// </summary>
    public class ArmorStars : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _stars;

        public void ShowStars(int count)
        {
            for (var i = 0; i < _stars.Length; i++)
            {
                _stars[i].SetActive(i < count);
            }
        }
    }
}
