using UnityEngine;

/// <summary>
/// The bar that fills while the hero waits inside a portal; shown on entry, hidden on exit.
/// </summary>
public class TeleportActivationBar : MonoBehaviour
{
	private static TeleportActivationBar _instance;

	[SerializeField]
	private GameObject _bar;
	[SerializeField]
	private Animator _animator;

	void Awake()
	{
		_instance = this;
		_bar.SetActive(false);
	}

	public static void Activation()
	{
		_instance._bar.SetActive(true);
		_instance._animator.Play("Fill");
	}

	public static void Deactivation()
	{
		_instance._bar.SetActive(false);
	}
}
