/*
 * Kills a player who dashes into the spikes: on trigger entry from layer 16 it calls DeathAhead,
 * but only on a CharacterController whose IsDashing is true. Contact while not dashing does
 * nothing.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

public class HelmSpikes : MonoBehaviour
{
	AudioSource _audioSource;
	[SerializeField]
	AudioClip _hitSound;
	// Use this for initialization
	void Start ()
	{
		_audioSource = gameObject.GetComponent<AudioSource>();
	}
	
	void OnTriggerEnter2D(Collider2D myTrigger)
	{
		if (myTrigger.gameObject.layer == 16)
		{
			if (myTrigger.gameObject.GetComponent<CharacterController>())
			{
				CharacterController _playerCharacter = myTrigger.gameObject.GetComponent<CharacterController>();
				if (_playerCharacter != null)
				{
					if (_playerCharacter.IsDashing)
					{
                        _playerCharacter.DeathAhead();
					}
				}
			}
		}
	}
}
