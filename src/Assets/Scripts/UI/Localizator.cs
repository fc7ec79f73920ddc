/*
 * Displays localized text for a key and parameters: while enabled it listens to
 * LocalizationText.Language.Changed, and on enable, on each language change, and whenever
 * SetLocalizationKey or SetParameters is called (even while disabled), it passes
 * LocalizationText.GetText(_key, _params) to the subclass's Show.
 */
using Assets.Scripts.Localization;
using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Shows the text of its key, with its parameters, and shows it again when the language
    /// changes.
    /// </summary>
    public abstract class Localizator : MonoBehaviour
    {
        [SerializeField]
        private string _key = string.Empty;
        /// <summary>
        /// Starts empty rather than null, so a Refresh before any SetParameters call passes an
        /// empty array.
        /// </summary>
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

        protected void SetParameters(object[] parameters)
        {
            _params = parameters;
            Refresh();
        }

        protected abstract void Show(string text);

        private void Refresh()
        {
            Show(LocalizationText.GetText(_key, _params));
        }
    }
}
