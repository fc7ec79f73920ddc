/*
 * Runs the revive prompt. Show activates it and lets the revive button be pressed only when
 * HeartsPanel reports more than zero hearts. Reviving hides the prompt, calls HeartsPanel.Revive,
 * sets the revive tutorial flag, hides the currency panel and revives the player character, then
 * tells GameController through OnRevive; declining hides the prompt and calls OnGameOver(false).
 */
using Assets.Scripts.Extentions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Offers to spend a heart to bring the fallen hero back; declining ends the round.
    /// </summary>
    public class ReviveOffer : MonoBehaviour
    {
        [SerializeField]
        private Button _reviveButton;
        [SerializeField]
        private Button _declineButton;

        private void Awake()
        {
            _reviveButton.onClick.AddListener(ReviveButtonOnClick);
            _declineButton.onClick.AddListener(DeclineButtonOnClick);
        }

        private void OnDestroy()
        {
            _reviveButton.onClick.RemoveListener(ReviveButtonOnClick);
            _declineButton.onClick.RemoveListener(DeclineButtonOnClick);
        }

        public void Show()
        {
            gameObject.SetActive(true);
            // With zero or fewer hearts, the button stays visible but cannot be clicked.
            _reviveButton.interactable = HeartsPanel.Instance.RequestHearts() > 0;
        }

        private void ReviveButtonOnClick()
        {
            gameObject.SetActive(false);
            HeartsPanel.Instance.Revive();
            GameData.Tutorial.IsReviveUsed = true;
            var gameController = MonoSingleton<GameController>.Instance;
            gameController.UIController.HideCurrencyPanel();
            GameController.PlayerCharacter.Revive();
            gameController.OnRevive();
        }

        private void DeclineButtonOnClick()
        {
            gameObject.SetActive(false);
            MonoSingleton<GameController>.Instance.OnGameOver(false);
        }
    }
}
