using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using UnityEngine;
using PlayerPrefs = Assets.Scripts.Services.PlayerPrefs;

namespace Assets.Scripts.PremiumPacks
{
    /// <summary>
    /// Offers one premium pack at a time: the temp offer for a limited time from the first launch,
    /// then the first other pack whose helmet the player does not own; none once all are owned.
    /// </summary>
    public class PremiumPackManager : MonoSingleton<PremiumPackManager>
    {
        private const string TempOfferEndTimeKey = "PremiumPacks.TempOfferEndTime";

        [SerializeField]
        private List<PremiumPackDescription> _premiumPackDescriptions = new List<PremiumPackDescription>();
        [SerializeField]
        private int _tempOfferIndex;
        [SerializeField]
        private float _tempOfferDurationHours = 48f;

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
            if (!PlayerPrefs.HasKey(TempOfferEndTimeKey))
            {
                PlayerPrefs.SetDateTime(TempOfferEndTimeKey, UnbiasedTime.Instance.Now().AddHours(_tempOfferDurationHours));
            }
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
            var tempOffer = GetTempOffer();
            if (tempOffer != null && !IsOwned(tempOffer)
                && UnbiasedTime.Instance.Now() < PlayerPrefs.GetDateTime(TempOfferEndTimeKey, DateTime.MinValue))
            {
                return tempOffer;
            }
            return _premiumPackDescriptions.FirstOrDefault(p => p != tempOffer && !IsOwned(p));
        }

        private static bool IsOwned(PremiumPackDescription pack)
        {
            return GameData.Characters.IsUnlocked(pack.HelmetId);
        }
    }
}
