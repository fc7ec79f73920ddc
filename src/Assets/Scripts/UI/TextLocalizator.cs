using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Shows the localized text in the Text on the same object.
    /// </summary>
    public class TextLocalizator : Localizator
    {
        /// <summary>
        /// Fills the text's {0}, {1}... placeholders.
        /// </summary>
        public void SetParams(params object[] parameters)
        {
            SetParameters(parameters);
        }

        protected override void Show(string text)
        {
            GetComponent<Text>().text = text;
        }
    }
}
