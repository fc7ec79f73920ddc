using Assets.Scripts.Services.GameData;
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
    /// <summary>
    /// The sound and blood switches of the settings window; each toggle is on while its setting is.
    /// </summary>
    public class SettingsWindow : MonoBehaviour
    {
        [SerializeField]
        private ToggleComponent _soundToggle;
        [SerializeField]
        private ToggleComponent _bloodToggle;

        private void OnEnable()
        {
            // Set before subscribing so showing the current settings changes none of them.
            _soundToggle.State.Value = !Settings.IsSoundsTurnedOff;
            _bloodToggle.State.Value = !Settings.IsBloodTurnedOff;
            _soundToggle.State.Changed += SoundToggleStateOnChanged;
            _bloodToggle.State.Changed += BloodToggleStateOnChanged;
        }

        private void OnDisable()
        {
            _soundToggle.State.Changed -= SoundToggleStateOnChanged;
            _bloodToggle.State.Changed -= BloodToggleStateOnChanged;
        }

        private void SoundToggleStateOnChanged(bool isOn)
        {
            Settings.IsSoundsTurnedOff = !isOn;
            UiAudioManager.Instance.UpdateState();
            MusicScript.Instance.UpdateState();
        }

        private void BloodToggleStateOnChanged(bool isOn)
        {
            Settings.IsBloodTurnedOff = !isOn;
            GameController.IsNoBlood = !isOn;
        }
    }
}
