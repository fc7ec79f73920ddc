/*
 * Opens a fixed web page in the system browser when the credits window's web button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
    public class CreditsWindow : MonoBehaviour
    {
        [SerializeField]
        private Button _webButton;
        
        private void Awake()
        {
            _webButton.onClick.AddListener(WebButtonOnClicked);
        }

        private void WebButtonOnClicked()
        {
            Application.OpenURL("http://studio.example/");
        }
    }
}
