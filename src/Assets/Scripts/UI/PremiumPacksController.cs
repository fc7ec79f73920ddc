/*
 * Drives the premium pack popup. When enabled, it finds the current pack's helmet among
 * GameController's CharacterList by Id and shows that character's preview sprite. The buy button
 * asks Purchaser to buy the pack's ProductId with "Game_Over" as the second argument, and the
 * close button only deactivates the object; the listeners are added in Awake and removed in
 * OnDestroy.
 */
using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.PremiumPacks;
using Assets.Scripts.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Offers the current premium pack on the game-over screen: the preview of its helmet and a
    /// purchase through Purchaser.
    /// </summary>
    public class PremiumPacksController : MonoBehaviour
    {
        [SerializeField]
        private Image _helmetPreview;
        [SerializeField]
        private Button _buyButton;
        [SerializeField]
        private Button _closeButton;

        private void Awake()
        {
            _buyButton.onClick.AddListener(BuyButtonOnClick);
            _closeButton.onClick.AddListener(CloseButtonOnClick);
        }

        private void OnDestroy()
        {
            _buyButton.onClick.RemoveListener(BuyButtonOnClick);
            _closeButton.onClick.RemoveListener(CloseButtonOnClick);
        }

        private void OnEnable()
        {
            var pack = MonoSingleton<PremiumPackManager>.Instance.CurrentPremiumPack.Value;
            _helmetPreview.sprite = Array.Find(MonoSingleton<GameController>.Instance.CharacterList, c => c.Id == pack.HelmetId).PreviewSprite;
        }

        private void BuyButtonOnClick()
        {
            // Reads the current pack again at click time instead of reusing the one previewed in
            // OnEnable.
            MonoSingleton<Purchaser>.Instance.BuyProductId(MonoSingleton<PremiumPackManager>.Instance.CurrentPremiumPack.Value.ProductId, "Game_Over");
        }

        private void CloseButtonOnClick()
        {
            gameObject.SetActive(false);
        }
    }
}
