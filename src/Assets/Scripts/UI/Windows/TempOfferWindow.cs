using Assets.Scripts.Extentions;
using Assets.Scripts.PremiumPacks;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
    /// <summary>
    /// The time-limited premium pack offer shown instead of the start menu; closing it goes on to
    /// the start menu.
    /// </summary>
    public class TempOfferWindow : Window
    {
        [SerializeField]
        private ButtonComponent _buyButton;

        protected override void Awake()
        {
            base.Awake();
            _buyButton.Click += BuyButtonOnClick;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _buyButton.Click -= BuyButtonOnClick;
        }

        private void BuyButtonOnClick(ButtonComponent buttonComponent)
        {
            MonoSingleton<Purchaser>.Instance.BuyProductId(PremiumPackManager.TempOffer.ProductId, "Temp_Offer_Window");
        }

        protected override void Close()
        {
            base.Close();
            MonoSingleton<GameController>.Instance.UIController.ShowStartMenu();
        }
    }
}
