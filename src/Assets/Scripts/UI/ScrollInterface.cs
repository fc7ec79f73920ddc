using Assets.Scripts.Player.Spells;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// The button of the hero's active scroll: it shows the spell's icon and casts the scroll when
    /// pressed.
    /// </summary>
    public class ScrollInterface : MonoBehaviour
    {
        [SerializeField]
        private Button _castButton;
        [SerializeField]
        private Image _icon;
        /// <summary>
        /// One icon for each SpellType, in the enum's order.
        /// </summary>
        [SerializeField]
        private Sprite[] _spellIcons;

        private void Awake()
        {
            _castButton.onClick.AddListener(CastButtonOnClick);
        }

        private void OnDestroy()
        {
            _castButton.onClick.RemoveListener(CastButtonOnClick);
        }

        private void CastButtonOnClick()
        {
            GameController.PlayerCharacter.CastSCroll();
        }

        public void SetSpellIcon(SpellsData.DictionaryElement spellData)
        {
            _icon.sprite = _spellIcons[(int)spellData.Key];
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
