using Assets.Scripts.Player.Weapons;
using UnityEngine;

/// <summary>
/// A TNT charge (on a kamikaze or in the level): Detonate, or Trig from a weapon that touches it,
/// blows it up once into _explosionPrefab.
/// </summary>
public class TntScript : MonoBehaviour
{
	[SerializeField]
	private Explosion _explosionPrefab;
	private bool _isDetonated;

	/// <summary>
	/// The carrier calls this on every physics step until the charge is gone, and Destroy waits
	/// for the end of the frame, so the flag keeps it to one blast.
	/// </summary>
	public void Detonate()
	{
		if (_isDetonated)
		{
			return;
		}
		_isDetonated = true;
		Instantiate(_explosionPrefab, transform.position, Quaternion.identity);
		Destroy(gameObject);
	}

	private void Trig()
	{
		Detonate();
	}
}
