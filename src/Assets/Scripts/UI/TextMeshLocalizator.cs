using Assets.Scripts.Localization;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Shows the text of its key in the TextMeshPro text on the same object, and shows it again
    /// when the language changes.
    /// </summary>
    public class TextMeshLocalizator : MonoBehaviour
    {
        [SerializeField]
        private string _key = string.Empty;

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

        private void Refresh()
        {
            GetComponent<TMP_Text>().text = LocalizationText.GetText(_key);
        }
    }
}
