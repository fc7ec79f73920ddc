/*
 * Keeps a shared static pool of 50 BloodScript copies of a part prefab, created in Start under
 * this object. BloodSpawn places, activates and fires them in rotation, so it needs a Start to
 * have run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoulderPartsPullScript : MonoBehaviour
{
	private static List<BloodScript> BoulderPartList = new List<BloodScript>();

	[SerializeField]
	private BloodScript BoulderPart;
	private static int _curPartNum;
	// Use this for initialization
	void Start ()
	{
		for (int i = 0; i < 50; i++)
		{
			BoulderPartList.Add(Instantiate(BoulderPart, BoulderPart.transform.position, Quaternion.identity));
			BoulderPartList[i].gameObject.transform.parent = gameObject.transform;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static void BloodSpawn(int count, Vector3 pos)
	{
		// Runs count + 1 times. The cursor advances before use and resets to 0 after slot 49, so
		// slots 1 to 49 cycle.
		for (int i = 0; i <= count; i++)
		{
			_curPartNum++;
			BoulderPartList[_curPartNum].transform.position = pos;
			BoulderPartList[_curPartNum].gameObject.SetActive(true);
			BoulderPartList[_curPartNum].Shot();
			if (_curPartNum == BoulderPartList.Count - 1)
			{
				_curPartNum = 0;
			}
		}
	}
}
