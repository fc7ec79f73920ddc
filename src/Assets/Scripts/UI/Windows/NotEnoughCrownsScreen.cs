using Assets.Scripts.Extentions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
    /// <summary>
    /// Tells the player that a purchase needs more of a resource than they have. The component
    /// stays on an active object so the singleton finds it; the screen is its child.
    /// </summary>
    public class NotEnoughCrownsScreen : MonoSingleton<NotEnoughCrownsScreen>
    {
        [SerializeField]
        private GameObject _screen;
        [SerializeField]
        private TextLocalizator _message;
        [SerializeField]
        private Button _closeButton;

        protected override void Awake()
        {
            base.Awake();
            _closeButton.onClick.AddListener(CloseButtonOnClick);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _closeButton.onClick.RemoveListener(CloseButtonOnClick);
        }

        public void Appear(ResourceType resourceType)
        {
            _message.SetLocalizationKey("Not enough " + resourceType);
            _screen.SetActive(true);
        }

        private void CloseButtonOnClick()
        {
            _screen.SetActive(false);
        }
    }
}
