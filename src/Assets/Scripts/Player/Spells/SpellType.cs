/*
 * Kinds of spells the hero can have.
 */
namespace Assets.Scripts.Player.Spells
{
    public enum SpellType
    {
        Breakthrough,
        Dive
    }
}
