using UnityEngine;

/// <summary>
/// Sends a monster's spray to the pool that suits the hero: bubbles for the birds, ashes for the
/// dragon, blood cubes for everyone else.
/// </summary>
public static class BloodManagerScript
{
	public static void BloodSpawn(int count, Vector3 pos)
	{
		switch (GameController.PlayerCharacter.Name)
		{
			case "Chicken":
			case "Eagle":
				BubblesPull.Spawn(count, pos);
				break;
			case "Red Dragon":
				AshesPull.Spawn(count, pos);
				break;
			default:
				BloodBlockPull.BloodSpawn(count, pos);
				break;
		}
	}
}
