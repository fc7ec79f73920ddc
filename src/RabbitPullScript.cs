using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static ring of rabbits that jump out of monsters killed by the Rabbit hero.
/// </summary>
public class RabbitPullScript : MonoBehaviour
{
	private static List<BloodScript> ObjectList = new List<BloodScript>();

	[SerializeField]
	private BloodScript Object;
	private static int _curObjNum;

	[SerializeField]
	private int _pullSize;

	void Start()
	{
		for (int i = 0; i < _pullSize; i++)
		{
			ObjectList.Add(Instantiate(Object, Object.transform.position, Quaternion.identity));
			ObjectList[i].gameObject.transform.parent = gameObject.transform;
		}
	}

	/// <summary>
	/// Fires count rabbits around pos, up to 0.5 off on x and y.
	/// </summary>
	public static void Spawn(int count, Vector3 pos)
	{
		for (int i = 0; i < count; i++)
		{
			ObjectList[_curObjNum].transform.position = pos + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), 0f);
			ObjectList[_curObjNum].gameObject.SetActive(true);
			ObjectList[_curObjNum].Shot();
			_curObjNum = (_curObjNum + 1) % ObjectList.Count;
		}
	}
}
