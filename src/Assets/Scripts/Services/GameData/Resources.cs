/*
 * Exposes saved coins, crowns and stars as Observables built from a prefs reader and a writer.
 * Coins go through SecureInt32: each read wraps the stored int with a fresh key, and each write
 * unmasks it back to a plain int for saving.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Extentions.SecureTypes;

namespace Assets.Scripts.Services.GameData
{
    public class Resources
    {
        public static readonly Observable<SecureInt32> Coins = new Observable<SecureInt32>(
            () => PlayerPrefs.GetInt("Resources.Coins", 0), value => PlayerPrefs.SetInt("Resources.Coins", value));

        public static readonly Observable<int> Crowns = new Observable<int>(
            () => PlayerPrefs.GetInt("Resources.Crowns", 0), value => PlayerPrefs.SetInt("Resources.Crowns", value));

        public static readonly Observable<int> Stars = new Observable<int>(
            () => PlayerPrefs.GetInt("Resources.Stars", 0), value => PlayerPrefs.SetInt("Resources.Stars", value));
    }
}
