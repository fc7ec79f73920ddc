/*
 * Weapon kinds; None comes first, so it is the default value.
 */
namespace Assets.Scripts.Player.Weapons
{
    public enum WeaponType
    {
        None,
        Bomb,
        Flail,
        Hammer,
        Knives,
        Lance,
        Rockets,
        Shurikens,
        Axe,
        Spears
    }
}
