using System.Collections.Generic;

namespace Assets.Scripts.Shop
{
    /// <summary>
    /// The shop's own store products, beside the heroes and premium packs. This game has none:
    /// a consumable purchase grants nothing (Purchaser.ProcessPurchase), so the list is empty.
    /// </summary>
    public static class ShopItems
    {
        public class Item
        {
            public string ProductId;
            public bool IsIAP;
        }

        public static readonly List<Item> Data = new List<Item>();
    }
}
