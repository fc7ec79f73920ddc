using UnityEngine;

/// <summary>
/// Holds only a prefab reference; it has no behaviour of its own.
/// </summary>
public class GoldSpawnPoint : MonoBehaviour
{
	public GameObject FlGold; 
	
	// Use this for initialization
	void Start () 
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
		
	}
}
