using Assets.Scripts.Services.SocialNetworking;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Invites the player to the community group; once pressed it is not offered again.
    /// </summary>
    public class FollowUsComponent : MonoBehaviour
    {
        [SerializeField]
        private Button _button;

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
            GameSettings.IsFollowUsPressed = true;
            SocialNetworksManager.ProcessFollowVkRequest();
            gameObject.SetActive(false);
        }
    }
}
