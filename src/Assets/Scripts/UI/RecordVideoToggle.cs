using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Lets the player turn gameplay video recording on and off.
    /// </summary>
    public class RecordVideoToggle : MonoBehaviour
    {
        [SerializeField]
        private ToggleComponent _toggle;
        private readonly VideoRecorder _videoRecorder = new VideoRecorder();

        public VideoRecorder VideoRecorder
        {
            get { return _videoRecorder; }
        }

        private void OnEnable()
        {
            // Set before subscribing, so showing the recorder's state does not switch it.
            _toggle.State.Value = _videoRecorder.IsRecording;
            _toggle.State.Changed += ToggleStateOnChanged;
        }

        private void OnDisable()
        {
            _toggle.State.Changed -= ToggleStateOnChanged;
        }

        private void ToggleStateOnChanged(bool isOn)
        {
            if (isOn)
            {
                _videoRecorder.StartRecording();
            }
            else
            {
                _videoRecorder.StopRecording();
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }
    }
}
