using Assets.Scripts.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Shows the text of its key in the Text on the same object, and shows it again when the
    /// language changes.
    /// </summary>
    public class TextLocalizator : MonoBehaviour
    {
        [SerializeField]
        private string _key = string.Empty;
        private object[] _params = new object[0];

        private void OnEnable()
        {
            LocalizationText.Language.Changed += LanguageOnChanged;
            Refresh();
        }

        private void OnDisable()
        {
            LocalizationText.Language.Changed -= LanguageOnChanged;
        }

        private void LanguageOnChanged(SystemLanguage language)
        {
            Refresh();
        }

        public void SetLocalizationKey(string key)
        {
            _key = key;
            Refresh();
        }

        /// <summary>
        /// Fills the text's {0}, {1}... placeholders; kept for later keys and languages.
        /// </summary>
        public void SetParams(params object[] parameters)
        {
            _params = parameters;
            Refresh();
        }

        private void Refresh()
        {
            GetComponent<Text>().text = LocalizationText.GetText(_key, _params);
        }
    }
}
