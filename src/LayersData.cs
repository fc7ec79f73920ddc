/// <summary>
/// Physics layers the weapons test against. Monsters sit on layers 9 and 21 (the second also
/// blocks the hero like a wall); layer 8 is the scenery the hero slides on.
/// </summary>
public static class LayersData
{
	public const int MonstersLayer = 9;
	public const int WallLayer = 21;
	public const int Pushable = 19;
	public const int NotPushableL = 20;
}
