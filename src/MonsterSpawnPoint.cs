using UnityEngine;

/// <summary>
/// A spot of a level block where SpawnController puts a monster, chest or scroll; Monster keeps
/// what was put there so it can be cleared with the block.
/// </summary>
public class MonsterSpawnPoint : MonoBehaviour
{
	public GameObject Monster;
}
