using UnityEngine;

/// <summary>
/// Lets a witch doctor call up a helper each time it lands: Summon(i) creates _summons[i] at the
/// summon point.
/// </summary>
public class WitchDoctorComponent : MonoBehaviour
{
	[SerializeField]
	private GameObject[] _summons;
	[SerializeField]
	private Transform _summonPoint;
	[SerializeField]
	private Animator _animator;

	public void Summon(int index)
	{
		_animator.Play("Summon");
		Instantiate(_summons[index], _summonPoint.position, Quaternion.identity);
	}
}
