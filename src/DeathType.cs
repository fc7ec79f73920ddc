/// <summary>
/// How a monster died: by a weapon (named as in WeaponType) or by the world.
/// </summary>
public enum DeathType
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
	Spears,
	Abyss,
	TnT,
	WindmillSpin
}
