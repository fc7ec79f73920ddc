using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One piece of level. LevelController puts the next block at this one's ExitPoint once the hero
/// passes CheckPoint; SpotPoint is where the camera looks when the block is shown as an intro.
/// Pooled blocks are used again and again, so ReturnToDefault undoes what a round changed.
/// </summary>
public class LevelBlock : MonoBehaviour
{
	public GameObject CheckPoint;
	public GameObject ExitPoint;
	public GameObject SpotPoint;
	public LevelController LevelController;
	public List<MonsterSpawnPoint> SpawnPointList;
	public List<GoldSpawnPoint> GoldSpawnPointList;
	public float GoldSpawPrbability;

	/// <summary>
	/// The exit used instead of ExitPoint after a trigger switches the exits (a block with two
	/// ways out).
	/// </summary>
	[SerializeField]
	private GameObject _secondExitPoint;
	[SerializeField]
	private ChestScript _bigChest;
	/// <summary>
	/// Objects that change during a round (one-shot triggers hide themselves, pieces get moved);
	/// their active state and position are put back by ReturnToDefault.
	/// </summary>
	[SerializeField]
	private GameObject[] _resettableObjects;

	private GameObject _defaultExitPoint;
	private bool[] _defaultActiveStates;
	private Vector3[] _defaultLocalPositions;

	void Awake()
	{
		_defaultExitPoint = ExitPoint;
		_defaultActiveStates = new bool[_resettableObjects.Length];
		_defaultLocalPositions = new Vector3[_resettableObjects.Length];
		for (int i = 0; i < _resettableObjects.Length; i++)
		{
			_defaultActiveStates[i] = _resettableObjects[i].activeSelf;
			_defaultLocalPositions[i] = _resettableObjects[i].transform.localPosition;
		}
	}

	public void ReturnToDefault()
	{
		ExitPoint = _defaultExitPoint;
		for (int i = 0; i < _resettableObjects.Length; i++)
		{
			_resettableObjects[i].transform.localPosition = _defaultLocalPositions[i];
			_resettableObjects[i].SetActive(_defaultActiveStates[i]);
		}
	}

	/// <summary>
	/// Places the next block now, as a checkpoint crossing does; the tutorial, which does not
	/// check checkpoints, moves on this way.
	/// </summary>
	public void BlockSet()
	{
		GameController.Instance.LevelController.BlockSet();
	}

	/// <summary>
	/// The hero took the other way, so the next block goes at the second exit.
	/// </summary>
	public void SwitchExitPoints()
	{
		ExitPoint = _secondExitPoint;
	}

	/// <summary>
	/// The reward of a rescue block: the big chest opens for the hero.
	/// </summary>
	public void OpenBigChest()
	{
		_bigChest.Open(GameController.PlayerCharacter);
	}

	/// <summary>
	/// The hero comes back at the start of this block, so the monsters still standing on it are
	/// cleared away.
	/// </summary>
	public void Revive()
	{
		foreach (var point in SpawnPointList)
		{
			if (point.Monster && point.Monster.GetComponent<Monster>())
			{
				Destroy(point.Monster);
			}
		}
	}
}
