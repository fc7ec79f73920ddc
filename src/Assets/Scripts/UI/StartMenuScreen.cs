using System.Collections;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// The start menu's own buttons. Its extra buttons show only once the player has gone far
    /// enough for the bottom panel.
    /// </summary>
    public class StartMenuScreen : MonoBehaviour
    {
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private GameObject _extraButtons;
        private IEnumerator _hidePointer;

        public void Show(bool showExtraButtons)
        {
            CoroutinesHolder.Stop(ref _hidePointer);
            gameObject.SetActive(true);
            _extraButtons.SetActive(showExtraButtons);
            _animator.Play("Appearance");
            // The menu says "tap to play": from now on a tap on the screen starts the round.
            GameController.IsGoButtonActive = true;
        }

        public void Hide(bool immediately = false)
        {
            CoroutinesHolder.Hide(ref _hidePointer, gameObject, _animator, immediately);
        }

        /// <summary>
        /// Moves the menu out of the way of the armor window but leaves it on, ready for Show.
        /// </summary>
        public void TempHide()
        {
            _animator.Play("Disappearance");
        }
    }
}
