/*
 * Lengthens particle lifetime as Kill calls raise Kills. Each change sets it to 0.12 + 0.25 *
 * Kills / 100 seconds, so 40 kills give 0.22 s. Emission drops to 0 once the player is dead.
 */
using UnityEngine;

public class DarkKnightEffect : MonoBehaviour
{
	public CharacterController Player;

	private float _curPoints;
	private float _prevPoints;
	public float _pointsBonus;

	public float Kills;
	private float _newKills;

	private ParticleSystem _particles;

	// Use this for initialization
	void Start()
	{
		_particles = GetComponent<ParticleSystem>();
	}

	// Update is called once per frame
	void Update()
	{
		if (Player.IsDead)
		{
			_particles.emissionRate = 0;
		}

		if (_newKills < Kills)
		{
			_particles.startLifetime = 0.12f + 0.25f * (Kills/100);
			_newKills = Kills;
		}
	}

	public void Kill()
	{
		Kills++;
	}
}
