using System.Collections.Generic;
using GameAnalyticsSDK;
using UnityEngine;

/// <summary>
/// Shared ring of 200 pre-made coins handed out in order by CoinSpawn.
/// </summary>
public class CoinPullScript : MonoBehaviour 
{
	[SerializeField] private CoinScript _coin;
	/// <summary>
	/// Static list, filled anew by the pool that starts last; a spawn before Start runs indexes an
	/// empty list.
	/// </summary>
	static List<CoinScript> CoinsStatic = new List<CoinScript>();
	static int _curCoinNum;


	void Start () 
	{
		CoinsStatic.Clear ();
		for (int i = 0; i < 200; i++) 
		{
			CoinsStatic.Add (Instantiate (_coin, _coin.transform.position, Quaternion.identity));
			CoinsStatic[i].transform.parent = gameObject.transform;
			CoinsStatic [i].IsInPool = true;
		}
	}



	void Update () 
	{
		
	}



	public static void CoinSpawn(int count, Vector3 pos)
	{
		for(int i = 1; i <= count; i++)
		{
			// Incrementing before use means slot 0 is skipped on the first pass; wrapping at
			// Count-1 recycles coins still flying when more than 199 are out.
			_curCoinNum++;
			CoinsStatic[_curCoinNum].transform.position = pos;
			CoinsStatic[_curCoinNum].gameObject.SetActive (true);
			CoinsStatic [_curCoinNum].Shot ();
			if (_curCoinNum == (CoinsStatic.Count - 1))
			{
				_curCoinNum = 0;
			}
		}
	}
}
