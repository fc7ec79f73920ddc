/*
 * A Window subtype that adds nothing of its own.
 */
using Assets.Scripts.UI.Components;

namespace Assets.Scripts.UI.Windows
{
    public class NotificationWindow : Window
    {

    }
}
