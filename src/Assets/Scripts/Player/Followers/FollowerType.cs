/*
 * Kinds of followers that can go with the hero.
 */
namespace Assets.Scripts.Player.Followers
{
    public enum FollowerType
    {
        Princess,
        Fay,
        Falcon,
        Wizard,
        Elf
    }
}
