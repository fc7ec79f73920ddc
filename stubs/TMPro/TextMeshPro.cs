// Stand-in for TextMesh Pro (TMPro): text components that keep their text, colour and size.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private string _text = string.Empty;
        public float fontSize = 36f;

        public virtual string text
        {
            get { return _text; }
            set { _text = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
