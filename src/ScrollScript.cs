using UnityEngine;

/// <summary>
/// A scroll lying in the level (SpawnController.Scroll): the hero who touches it picks up one of
/// the spells the tower has opened.
/// </summary>
public class ScrollScript : MonoBehaviour
{
	void OnTriggerEnter2D(Collider2D myTrigger)
	{
		var hero = myTrigger.GetComponent<CharacterController>();
		var spellData = GameData.Tower.GetRandomAvailableSpellData();
		if (hero == null || spellData == null)
		{
			return;
		}
		hero.PickUpScroll(spellData);
		Destroy(gameObject);
	}
}
