using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Offers one helmet for sale on the game-over screen: its preview, its store price, and a
    /// purchase through Purchaser when clicked.
    /// </summary>
    public class BuySkinButton : MonoBehaviour
    {
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Image _preview;
        [SerializeField]
        private TextMeshProUGUI _priceText;
        private int _characterIndex;

        private void Awake()
        {
            _button.onClick.AddListener(ButtonOnClick);
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveListener(ButtonOnClick);
        }

        /// <summary>
        /// An index below zero (GameController.RandomNotOwnedHelmetId when every helmet is owned)
        /// shows nothing.
        /// </summary>
        public void SetData(int characterIndex)
        {
            if (characterIndex < 0)
            {
                return;
            }
            _characterIndex = characterIndex;
            var character = MonoSingleton<GameController>.Instance.CharacterList[characterIndex];
            _preview.sprite = character.PreviewSprite;
            if (MonoSingleton<Purchaser>.Instance.IsInitialized())
            {
                var product = Purchaser.StoreController.products.WithID(character.Id);
                if (product != null)
                {
                    _priceText.text = product.metadata.localizedPriceString;
                }
            }
            gameObject.SetActive(true);
        }

        private void ButtonOnClick()
        {
            MonoSingleton<Purchaser>.Instance.BuyProductId(MonoSingleton<GameController>.Instance.CharacterList[_characterIndex].Id, "Game_Over");
        }
    }
}
