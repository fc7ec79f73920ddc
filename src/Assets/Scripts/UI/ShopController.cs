/*
 * Opens and closes the shop window: ShowShop first stops any pending hide, then activates the
 * window, plays "Appearance" and sets IsOpen, while HideShop clears IsOpen and passes the window,
 * the animator and the immediately flag to CoroutinesHolder.Hide, with _hidePointer by ref so that
 * a later ShowShop can stop that hide.
 */
using System.Collections;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// The shop window, opened from the menu's shop button; its items buy through Purchaser.
    /// </summary>
    public class ShopController : MonoBehaviour
    {
        [SerializeField]
        private GameObject _shopWindow;
        [SerializeField]
        private Animator _shopWindowAnimator;
        private IEnumerator _hidePointer;

        public bool IsOpen { get; private set; }

        public void ShowShop()
        {
            CoroutinesHolder.Stop(ref _hidePointer);
            _shopWindow.SetActive(true);
            _shopWindowAnimator.Play("Appearance");
            IsOpen = true;
        }

        public void HideShop(bool immediately)
        {
            IsOpen = false;
            CoroutinesHolder.Hide(ref _hidePointer, _shopWindow, _shopWindowAnimator, immediately);
        }
    }
}
