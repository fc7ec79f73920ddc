using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.PremiumPacks
{
    /// <summary>
    /// Offers one premium pack at a time: the first pack whose helmet the player does not own (a
    /// test drive owns nothing); none once all are owned. One of the packs is the temp offer.
    /// </summary>
    public class PremiumPackManager : MonoSingleton<PremiumPackManager>
    {
        [SerializeField]
        private List<PremiumPackDescription> _premiumPackDescriptions = new List<PremiumPackDescription>();
        [SerializeField]
        private int _tempOfferIndex;

        public readonly Observable<PremiumPackDescription> CurrentPremiumPack = new Observable<PremiumPackDescription>();

        public static PremiumPackDescription TempOffer
        {
            get { return Instance.GetTempOffer(); }
        }

        public IEnumerable<PremiumPackDescription> PremiumPackDescriptions
        {
            get { return _premiumPackDescriptions; }
        }

        protected override void Awake()
        {
            base.Awake();
            CurrentPremiumPack.Value = GetCurrentPack();
        }

        private void Update()
        {
            CurrentPremiumPack.Value = GetCurrentPack();
        }

        private PremiumPackDescription GetTempOffer()
        {
            return _premiumPackDescriptions.ElementAtOrDefault(_tempOfferIndex);
        }

        private PremiumPackDescription GetCurrentPack()
        {
            return _premiumPackDescriptions.FirstOrDefault(p => !IsOwned(p));
        }

        private static bool IsOwned(PremiumPackDescription pack)
        {
            return GameData.Characters.IsUnlocked(pack.HelmetId) && !(GameData.Characters.IsTestDriveActive
                && GameSettings.CharactersList[GameData.Characters.TestDriveCharacterIndex].Id == pack.HelmetId);
        }
    }
}
