using System;
using AdsService;
using Assets.Scripts.Extentions;

namespace Assets.Scripts.Services
{
    /// <summary>
    /// Rewarded ads: RequestRew loads one, ShowRew plays it and answers whether it was watched.
    /// </summary>
    public class AdManager : MonoSingleton<AdManager>
    {
        public bool IsRewardReady
        {
            get { return RewardedAds.IsLoaded; }
        }

        public void RequestRew()
        {
            RewardedAds.Load();
        }

        public void ShowRew(Action<bool> callback)
        {
            RewardedAds.Show(callback);
        }
    }
}
