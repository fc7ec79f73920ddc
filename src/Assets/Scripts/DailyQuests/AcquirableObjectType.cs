namespace Assets.Scripts.DailyQuests
{
    /// <summary>
    /// What a chest gives; the weapons carry the names of their WeaponType.
    /// </summary>
    public enum AcquirableObjectType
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
