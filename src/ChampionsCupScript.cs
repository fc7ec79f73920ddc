/*
 * Removes this cup on the first physics step after its Player reference is gone.
 */
using UnityEngine;

public class ChampionsCupScript : MonoBehaviour
{

	public CharacterController Player;

	// Use this for initialization
	void Start()
	{

	}

	void FixedUpdate()
	{
		if (!Player)
		{
			Destroy(gameObject);
		}
	}
}
