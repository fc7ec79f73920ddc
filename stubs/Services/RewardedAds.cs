// Stand-in for the ad network's rewarded-video SDK behind AdManager. No network: a requested ad is
// ready at once, and a shown ad is reported as watched 120 frames (two seconds at 60 fps) later.
using System;
using System.Collections;
using UnityEngine;

namespace AdsService
{
    public static class RewardedAds
    {
        private const int WatchFrames = 120;

        private static Player _player;

        public static bool IsLoaded { get; private set; }

        public static void Load()
        {
            IsLoaded = true;
            Debug.Log("[Ads] rewarded ad loaded");
        }

        public static void Show(Action<bool> watched)
        {
            if (!IsLoaded)
            {
                Debug.Log("[Ads] no rewarded ad loaded");
                if (watched != null) watched(false);
                return;
            }

            IsLoaded = false;
            Debug.Log("[Ads] showing rewarded ad");
            if (_player == null)
            {
                _player = new GameObject("RewardedAds").AddComponent<Player>();
            }
            _player.StartCoroutine(Watch(watched));
        }

        private static IEnumerator Watch(Action<bool> watched)
        {
            for (var i = 0; i < WatchFrames; i++)
            {
                yield return null;
            }
            Debug.Log("[Ads] rewarded ad watched");
            if (watched != null) watched(true);
        }

        private class Player : MonoBehaviour
        {
        }
    }
}
