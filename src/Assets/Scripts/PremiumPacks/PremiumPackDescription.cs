using System;
using UnityEngine;

namespace Assets.Scripts.PremiumPacks
{
    /// <summary>
    /// A premium pack: its store product and the helmet it gives.
    /// </summary>
    [Serializable]
    public class PremiumPackDescription
    {
        [SerializeField]
        private string _productId;
        [SerializeField]
        private string _helmetId;

        public string ProductId
        {
            get { return _productId; }
        }

        public string HelmetId
        {
            get { return _helmetId; }
        }
    }
}
