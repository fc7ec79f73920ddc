using System;
using System.Collections;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    /// <summary>
    /// Raises Click when the Button on the same object is clicked, and shows or hides itself with
    /// its animator. The listener is attached in Awake, so subclasses keep OnEnable and OnDisable for
    /// themselves.
    /// </summary>
    public class ButtonComponent : MonoBehaviour
    {
        [SerializeField]
        private Animator _animator;
        private Button _button;
        private IEnumerator _hidePointer;

        public event Action<ButtonComponent> Click;

        protected virtual void Awake()
        {
            _button = GetComponent<Button>();
            _button.onClick.AddListener(ButtonOnClick);
        }

        protected virtual void OnDestroy()
        {
            _button.onClick.RemoveListener(ButtonOnClick);
        }

        private void ButtonOnClick()
        {
            Click.SafeInvoke(this);
        }

        public void Show()
        {
            CoroutinesHolder.Stop(ref _hidePointer);
            gameObject.SetActive(true);
            _animator.Play("Appearance");
        }

        /// <summary>
        /// Otherwise the button plays its disappearance and turns off when it ends.
        /// </summary>
        public void Hide(bool immediately)
        {
            CoroutinesHolder.Hide(ref _hidePointer, gameObject, _animator, immediately);
        }
    }
}
