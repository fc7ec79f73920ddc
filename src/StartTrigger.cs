/*
 * Starts the game when the player stands in this trigger while TowerJump is set. On the first
 * session it also ends the tutorial once the game has started.
 */
using Assets.Scripts.Services;
using UnityEngine;

public class StartTrigger : MonoBehaviour
{
	public GameController GameController;
	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}

	void OnTriggerStay2D(Collider2D myTrigger)
	{
		// This is checked before the start flag is set, so the tutorial stops on a later physics
		// step, and it runs for any overlapping collider.
		if (GameSettings.GameSessionsAmount == 0 && GameController.IsTutorial && GameController.isGameStarted)
		{
			GameController.StopTutorial();
		}
		if (myTrigger.gameObject.tag == "Player")
		{
			if (GameController.TowerJump)
			{
				GameController.isGameStarted = true;
			}
		}
	}
}
