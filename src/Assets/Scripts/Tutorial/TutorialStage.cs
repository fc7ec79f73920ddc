/*
 * Tutorial stages; None comes first, so it is the default value.
 */
namespace Assets.Scripts.Tutorial
{
    public enum TutorialStage
    {
        None,
        TowerWatchNewSpell,
        Helmets
    }
}
