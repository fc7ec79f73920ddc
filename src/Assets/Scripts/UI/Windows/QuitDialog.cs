using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
    /// <summary>
    /// Asks whether to leave the game; yes quits the application.
    /// </summary>
    public class QuitDialog : DialogWindow
    {
        public void Show()
        {
            Display(isConfirmed =>
            {
                if (isConfirmed)
                {
                    Application.Quit();
                }
            });
        }
    }
}
