/*
 * Keeps a pool of BloodScript copies. Start instantiates _pullSize copies under this object into a
 * static list, so every instance feeds one shared pool. The static Spawn reuses the copies in
 * rotation and needs a Start to have filled the list first.
 */
using System.Collections.Generic;
using UnityEngine;

public class BubblesPull : MonoBehaviour
{
	private static List<BloodScript> ObjectList = new List<BloodScript>();

	[SerializeField]
	private BloodScript Object;
	private static int _curObjNum;

	[SerializeField]
	private int _pullSize;

	private static Vector3 _v3x = new Vector3(1f, 0f, 0f);
	private static Vector3 _v3y = new Vector3(0f, 1f, 0f);
	private static Vector3 _v3z = new Vector3(0f, 0f, 1f);

	// Use this for initialization
	void Start ()
	{
		for (int i = 0; i < _pullSize; i++)
		{
			ObjectList.Add(Instantiate(Object, Object.transform.position, Quaternion.identity));
			ObjectList[i].gameObject.transform.parent = gameObject.transform;
		}
	}

	public static void Spawn(int count, Vector3 pos)
	{
		// Runs count + 1 times, so count 3 fires four objects. The cursor advances before use and
		// returns to 0 after the last slot, so slots 1 to Count-1 are handed out in turn.
		for (int i = 0; i <= count; i++)
		{
			_curObjNum++;
			ObjectList[_curObjNum].gameObject.SetActive(true);
			// Scatters each object up to 0.9 units from pos on x and y, and z stays pos.z.
			ObjectList[_curObjNum].transform.position = pos + _v3x * Random.Range(-0.9f, 0.9f) * 1f + _v3y * Random.Range(-0.9f, 0.9f);
			ObjectList[_curObjNum].Shot();
			if (_curObjNum == ObjectList.Count - 1)
			{
				_curObjNum = 0;
			}
		}
	}
}
