/*
 * Places and clears content on the level's current and previous blocks. MonstersSet fills each
 * spawn point of the current block, trying in order a chest from LockedChestsSpawner, then the
 * one-shot chest, scroll, boss and locked-chest flags, and otherwise a random prefab of the
 * current phase. Spawned objects also go into the CurMonsters ring. Update destroys the slot at
 * the ring's cursor each time this object moves 5 units along x. The gold methods spawn and clear
 * gold at gold points in the same way.
 */
using System.Collections.Generic;
using Assets.Scripts.Extentions;
using Assets.Scripts.Game;
using UnityEngine;

public class SpawnController : MonoBehaviour
{
	public float PrevPos;

	private Transform _transform;
	public GameController GameController;
	public GameObject[] Monsters;
	public GameObject[] MonstersPhase2;
	public GameObject[] MonstersPhase3;
	public GameObject[] MonstersPhase4;
	public GameObject[] MonstersPhase5;
	public GameObject[] MonstersPhase6;
	public GameObject[] MonstersPhase7;
	public GameObject[] MonstersPhase8;
	public GameObject[] MonstersPhase9;
	public GameObject[] MonstersPhase10;
	/// <summary>
	/// Filled in Start from the ten inspector arrays and indexed by GameController.Phase, so Phase
	/// must lie between 0 and 9.
	/// </summary>
	public GameObject[][] Phases = new GameObject[10][];
	public GameObject Chest;
	public GameObject Scroll;
	public GameObject LockedChest;
	public bool IsChestTime;
	public bool IsScrollTime;
	public bool IsLockedChestTime;

	public GameObject Boss;    

	public bool IsBossTime;

	public GameObject[] CurMonsters;

	public int CurMonstersNum;

	public static List<Monster> AllMonsters = new List<Monster>();

	public int MonsterNum;

	public LevelController LevelController;

	/// <summary>
	/// Holds the level controller's transform in a static field, set in Start.
	/// </summary>
	public static Transform LcStaticTransform;

	public GameObject FlGold;

	private float NewSpawnDist = 5f;
	// Use this for initialization
	private void Start()
	{
		Phases[0] = Monsters;
		Phases[1] = MonstersPhase2;
		Phases[2] = MonstersPhase3;
		Phases[3] = MonstersPhase4;
		Phases[4] = MonstersPhase5;
		Phases[5] = MonstersPhase6;
		Phases[6] = MonstersPhase7;
		Phases[7] = MonstersPhase8;
		Phases[8] = MonstersPhase9;
		Phases[9] = MonstersPhase10;
		PrevPos = transform.position.x;
		_transform = transform;
		LcStaticTransform = LevelController.transform;
	}
	// Update is called once per frame
	private void Update()
	{
		// Distance is measured from the x of the last clear, so each 5-unit advance clears one
		// slot and moves the cursor, wrapping to 0 after the last slot.
		if (_transform.position.x - PrevPos >= NewSpawnDist)
		{
			if (CurMonsters[CurMonstersNum])
			{
				Destroy(CurMonsters[CurMonstersNum]);
			}
			PrevPos = transform.position.x;
			if (CurMonstersNum == CurMonsters.Length - 1)
			{
				CurMonstersNum = 0;
			}
			else
			{
				CurMonstersNum++;
			}
		}
	}

	public void MonstersSet()
	{
		// Nothing happens until the level controller has a current block.
		if (LevelController.CurrentBlock == null) return;
		foreach (MonsterSpawnPoint point in LevelController.CurrentBlock.SpawnPointList)
		{
			// The spawner is asked once per spawn point, and a non-null chest takes the point
			// ahead of every flag.
			GameObject lockedChest = LockedChestsSpawner.Instance.RequestChest();
			if (lockedChest != null)
			{
				point.Monster = Instantiate(lockedChest, point.transform.position, Quaternion.identity);
			}
			else
			{
				// Each flag is consumed by the first point that reaches it, so one call spawns at
				// most one each of chest, scroll, boss and locked chest from the flags.
				if (IsChestTime)
				{
					point.Monster = Instantiate(Chest, point.transform.position, Quaternion.identity);
					IsChestTime = false;
				}
				else
				{
					if (IsScrollTime)
					{
						point.Monster = Instantiate(Scroll, point.transform.position, Quaternion.identity);
						IsScrollTime = false;
					}
					else
					{
						if (IsBossTime)
						{
							point.Monster = Instantiate(Boss, point.transform.position, Quaternion.identity);
							IsBossTime = false;
						}
						else
						{
							if (IsLockedChestTime)
							{
								point.Monster = Instantiate(LockedChest, point.transform.position,
									Quaternion.identity);
								IsLockedChestTime = false;
							}
							else
							{
								// Random.Range with int arguments excludes the maximum, so any
								// prefab of the phase may be chosen.
								MonsterNum = Random.Range(0, Phases[GameController.Phase].Length);
								point.Monster =
										Instantiate(Phases[GameController.Phase][MonsterNum], point.transform.position,
											Quaternion.identity);
							}
						}
					}
				}
			}
			// The ring keeps what was spawned last, so Update can clear it once it lies behind.
			CurMonsters[CurMonstersNum] = point.Monster;
			// Wraps the cursor, so with 8 slots, slot 7 is followed by slot 0.
			CurMonstersNum = (CurMonstersNum + 1) % CurMonsters.Length;
		}
	}

	public void MonstersDestroy()
	{
		if (LevelController.PreviousBlock == null) return;
		foreach (MonsterSpawnPoint point in LevelController.PreviousBlock.SpawnPointList)
		{
			if (point.Monster)
			{
				// Only objects not tagged Monster are removed from the previous block; tagged
				// monsters stay in the scene.
				if (point.Monster.gameObject.tag != "Monster")
				{
					Destroy(point.Monster);
				}
			}
		}
	}

	public void MonsterMockery()
	{
		foreach (Monster monster in AllMonsters)
		{
			// Skips destroyed and inactive monsters. SendMessage calls a Mockery method on the
			// monster's object.
			if (monster && monster.gameObject.activeInHierarchy)
			{
				monster.SendMessage("Mockery");
			}
		}
	}

	public void MonstersReset()
	{
		// Only the boss flag is cleared; the chest, scroll and locked-chest flags carry over to
		// the next MonstersSet.
		IsBossTime = false;
		if (LevelController.CurrentBlock != null)
		{
			foreach (MonsterSpawnPoint point in LevelController.CurrentBlock.SpawnPointList)
			{
				if (point.Monster)
				{
					// Unlike MonstersDestroy, this removes every spawned object in both blocks,
					// whatever its tag.
					Destroy(point.Monster.gameObject);
				}
			}
		}
		if (LevelController.PreviousBlock != null)
		{
			foreach (MonsterSpawnPoint point in LevelController.PreviousBlock.SpawnPointList)
			{
				if (point.Monster)
				{
					Destroy(point.Monster.gameObject);
				}
			}
		}
		// The static list is shared by every SpawnController, so clearing it here empties it for
		// all of them.
		AllMonsters.Clear();
	}

	public void GoldSet()
	{
		if (LevelController.CurrentBlock == null) return;
		foreach (GoldSpawnPoint point in LevelController.CurrentBlock.GoldSpawnPointList)
		{
			// Random.Range with float arguments includes both ends, so a probability of 0.3 spawns
			// gold at about three points in ten.
			float prob = Random.Range(0.0f, 1.0f);
			if (prob <= LevelController.CurrentBlock.GoldSpawPrbability)
			{
				point.FlGold = Instantiate(FlGold, point.transform.position, Quaternion.identity);
				// Parenting the gold to its point keeps it with its block.
				point.FlGold.gameObject.transform.parent = point.gameObject.transform;
			}
		}
	}

	public void GoldDestroy()
	{
		// This clears only the previous block, while GoldFullDestroy below clears both blocks.
		if (LevelController.PreviousBlock == null) return;
		foreach (GoldSpawnPoint point in LevelController.PreviousBlock.GoldSpawnPointList)
		{
			if (point.FlGold)
			{
				Destroy(point.FlGold);
			}
		}
	}

	public void GoldFullDestroy()
	{
		if (LevelController.CurrentBlock != null)
		{
			foreach (GoldSpawnPoint point in LevelController.CurrentBlock.GoldSpawnPointList)
			{
				if (point.FlGold)
				{
					Destroy(point.FlGold);
				}
			}
		}
		if (LevelController.PreviousBlock != null)
		{
			foreach (GoldSpawnPoint point in LevelController.PreviousBlock.GoldSpawnPointList)
			{
				if (point.FlGold)
				{
					Destroy(point.FlGold);
				}
			}
		}
	}
}
