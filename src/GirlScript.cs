using UnityEngine;

/// <summary>
/// The princess waiting in her rescue block. Saved plays her joy; TeleportHome (reached by
/// Invoke) sends her away in a flash of white.
/// </summary>
public class GirlScript : MonoBehaviour
{
	[SerializeField]
	private Animator _animator;

	public void Saved()
	{
		_animator.Play("Saved");
	}

	private void TeleportHome()
	{
		ParticlesManager.Instance.WhiteParticles(transform.position, 30);
		gameObject.SetActive(false);
	}
}
