using UnityEngine;

/// <summary>
/// The iron armour's steam, puffed out each time the hero lands.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class IronSteamScript : MonoBehaviour
{
	[SerializeField]
	private int _count;

	public void SteamEmit()
	{
		GetComponent<ParticleSystem>().Emit(_count);
	}
}
