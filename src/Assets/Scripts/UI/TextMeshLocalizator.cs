using TMPro;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Shows the localized text in the TextMeshPro text on the same object.
    /// </summary>
    public class TextMeshLocalizator : Localizator
    {
        protected override void Show(string text)
        {
            GetComponent<TMP_Text>().text = text;
        }
    }
}
