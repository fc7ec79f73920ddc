/*
 * Shows a character's preview and starts a test drive with that character when clicked: SetData
 * stores the index, sets the preview from GameController's CharacterList and activates the button,
 * and a click passes the stored index to StartTestDrive, so a click before any SetData uses index
 * 0.
 */
using Assets.Scripts.Extentions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Offers a few rounds with a helmet the player does not own.
    /// </summary>
    public class TestDriveButton : MonoBehaviour
    {
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Image _preview;
        private int _characterIndex;

        private void Awake()
        {
            _button.onClick.AddListener(ButtonOnClick);
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveListener(ButtonOnClick);
        }

        public void SetData(int characterIndex)
        {
            _characterIndex = characterIndex;
            _preview.sprite = MonoSingleton<GameController>.Instance.CharacterList[characterIndex].PreviewSprite;
            gameObject.SetActive(true);
        }

        private void ButtonOnClick()
        {
            MonoSingleton<GameController>.Instance.StartTestDrive(_characterIndex);
        }
    }
}
