/*
 * Stores when the temporary offer may show next; it reads DateTime.MinValue when unset, so any
 * current time is later.
 */
using System;

namespace Assets.Scripts.Services.GameData
{
    public class PremiumPacks
    {
        public static DateTime NextTempOfferShowTime
        {
            get { return PlayerPrefs.GetDateTime("PremiumPacks.NextTempOfferShowTime", DateTime.MinValue); }
            set { PlayerPrefs.SetDateTime("PremiumPacks.NextTempOfferShowTime", value); }
        }
    }
}
