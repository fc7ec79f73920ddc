using Assets.Scripts.Extentions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Components
{
    /// <summary>
    /// A two-state switch: each click of its button flips State, and the check mark follows State
    /// however it is set.
    /// </summary>
    public class ToggleComponent : MonoBehaviour
    {
        [SerializeField]
        private Button _button;
        [SerializeField]
        private GameObject _checkMark;
        private Observable<bool> _state;

        /// <summary>
        /// Made on first use, so a toggle read before its Awake (an inactive one) already has it.
        /// </summary>
        public Observable<bool> State
        {
            get
            {
                if (_state == null)
                {
                    _state = new Observable<bool>();
                    _state.Changed += StateOnChanged;
                }
                return _state;
            }
        }

        private void Awake()
        {
            _button.onClick.AddListener(ButtonOnClick);
            _checkMark.SetActive(State.Value);
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveListener(ButtonOnClick);
        }

        private void ButtonOnClick()
        {
            State.Value = !State.Value;
        }

        private void StateOnChanged(bool isOn)
        {
            _checkMark.SetActive(isOn);
        }
    }
}
