using System;
using System.Collections;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.UI.Components
{
    /// <summary>
    /// Base of the pop-up windows: Show turns the window on and plays its appearance, Hide plays the
    /// disappearance and turns it off. Closed is raised only when the player closes it with its
    /// close button.
    /// </summary>
    public class Window : MonoBehaviour
    {
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private ButtonComponent _closeButton;
        private IEnumerator _hidePointer;

        public event Action<Window> Closed;

        protected virtual void Awake()
        {
            _closeButton.Click += CloseButtonOnClick;
        }

        protected virtual void OnDestroy()
        {
            _closeButton.Click -= CloseButtonOnClick;
        }

        private void CloseButtonOnClick(ButtonComponent buttonComponent)
        {
            Close();
        }

        /// <summary>
        /// Subclasses finish their business here (a reward, a follow-up screen) before the base
        /// hides the window and raises Closed.
        /// </summary>
        protected virtual void Close()
        {
            Hide(false);
            Closed.SafeInvoke(this);
        }

        public virtual void Show()
        {
            CoroutinesHolder.Stop(ref _hidePointer);
            gameObject.SetActive(true);
            _animator.Play("Appearance");
        }

        public virtual void Hide(bool immediately)
        {
            CoroutinesHolder.Hide(ref _hidePointer, gameObject, _animator, immediately);
        }
    }
}
