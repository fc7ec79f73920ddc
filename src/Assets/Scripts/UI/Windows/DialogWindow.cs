/*
 * A yes/no dialog. Display stores the callback and activates the window, and either button
 * deactivates it and passes true or false to the callback. Button listeners are attached only
 * while the window is enabled.
 */
using System;
using Assets.Scripts.Extentions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
    public class DialogWindow : MonoBehaviour
    {
        [SerializeField]
        private Button _yesButton;
        [SerializeField]
        private Button _noButton;

        protected Action<bool> Callback { get; private set; }
        
        public virtual void Display(Action<bool> callback)
        {
            Callback = callback;
            gameObject.SetActive(true);
        }
        
        private void OnEnable()
        {
            _yesButton.onClick.AddListener(OnYesButtonClick);
            _noButton.onClick.AddListener(OnNoButtonClick);
        }

        private void OnDisable()
        {
            _yesButton.onClick.RemoveListener(OnYesButtonClick);
            _noButton.onClick.RemoveListener(OnNoButtonClick);
        }

        /// <summary>
        /// The window is deactivated before the callback runs, so a callback that calls Display
        /// again leaves the window open.
        /// </summary>
        private void OnYesButtonClick()
        {
            gameObject.SetActive(false);
            Callback.SafeInvoke(true);
        }

        private void OnNoButtonClick()
        {
            gameObject.SetActive(false);
            Callback.SafeInvoke(false);
        }
    }
}
