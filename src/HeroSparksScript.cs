using UnityEngine;

/// <summary>
/// Sparks of the hero's death; they stay on the hero (Prnt) until it revives and removes them.
/// </summary>
public class HeroSparksScript : MonoBehaviour
{
	public Transform Prnt;

	void Update()
	{
		if (Prnt)
		{
			transform.position = Prnt.position;
		}
	}
}
