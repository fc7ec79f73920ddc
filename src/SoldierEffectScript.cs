using UnityEngine;

/// <summary>
/// The soldier armour's salute, played each time the hero kills a monster.
/// </summary>
public class SoldierEffectScript : MonoBehaviour
{
	[SerializeField]
	private Animator _animator;

	public void Kill()
	{
		_animator.Play("Kill");
	}
}
