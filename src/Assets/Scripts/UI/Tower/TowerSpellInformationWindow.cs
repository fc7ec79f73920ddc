using Assets.Scripts.UI.Components;

namespace Assets.Scripts.UI.Tower
{
    /// <summary>
    /// Gets all its behaviour from Window; it exists as a distinct type for scene references.
    /// </summary>
    public class TowerSpellInformationWindow : Window
    {
    }
}
