/*
 * Keeps a shared static pool of 50 BloodScript copies, created in Start under this object.
 * BloodSpawn reuses them in rotation at one exact position, so it needs a Start to have run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class BloodBlockPull : MonoBehaviour
{
	private static List<BloodScript> BloodsCubeList = new List<BloodScript>();

	[SerializeField]
	private BloodScript BloodCube;
	private static int _curBloodNum;
	// Use this for initialization
	void Start ()
	{
		for (int i = 0; i < 50; i++)
		{
			BloodsCubeList.Add(Instantiate(BloodCube, BloodCube.transform.position, Quaternion.identity));
			BloodsCubeList[i].gameObject.transform.parent = gameObject.transform;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static void BloodSpawn(int count, Vector3 pos)
	{
		// Runs count + 1 times. The cursor advances before use and resets to 0 after the last
		// slot, so slots 1 to 49 are reused in turn.
		for (int i = 0; i <= count; i++)
		{
			_curBloodNum++;
			BloodsCubeList[_curBloodNum].transform.position = pos;
			BloodsCubeList[_curBloodNum].gameObject.SetActive(true);
			BloodsCubeList[_curBloodNum].Shot();
			if (_curBloodNum == BloodsCubeList.Count - 1)
			{
				_curBloodNum = 0;
			}
		}
	}
}
