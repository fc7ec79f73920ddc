using UnityEngine;

/// <summary>
/// The chest keeper's jaws: they snap shut when the hero comes near and go limp when the keeper
/// dies.
/// </summary>
public class MonsterBiter : MonoBehaviour
{
	[SerializeField]
	private Animator _animator;

	public void KeeperClose()
	{
		_animator.Play("Close");
	}

	public void Death()
	{
		_animator.Play("Death");
	}
}
