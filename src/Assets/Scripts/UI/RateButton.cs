using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Opens the game's store page to rate it; once pressed it is not offered again.
    /// </summary>
    public class RateButton : MonoBehaviour
    {
        [SerializeField]
        private Button _button;
        [SerializeField]
        private string _storeUrl;

        private void Awake()
        {
            _button.onClick.AddListener(ButtonOnClick);
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveListener(ButtonOnClick);
        }

        private void ButtonOnClick()
        {
            GameSettings.IsRateButtonPressed = true;
            Application.OpenURL(_storeUrl);
            gameObject.SetActive(false);
        }
    }
}
