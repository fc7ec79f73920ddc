using UnityEngine;

/// <summary>
/// Scene particle systems shared by everyone: a burst when a round starts, the blood cubes of
/// burst deaths, and the white blocks and white particles emitted at a given spot.
/// </summary>
public class ParticlesManager : MonoBehaviour
{
	public static ParticlesManager Instance;

	[SerializeField]
	private ParticleSystem _gameStart;
	[SerializeField]
	private ParticleSystem _bloodCubes;
	[SerializeField]
	private ParticleSystem _whiteBlocks;
	[SerializeField]
	private ParticleSystem _whiteParticles;

	void Awake()
	{
		Instance = this;
	}

	public void GameStart()
	{
		_gameStart.Play();
	}

	/// <summary>
	/// The blood cubes system hangs on the camera, so the cubes splash over the whole view.
	/// </summary>
	public void BloodCubes(int count)
	{
		_bloodCubes.Emit(count);
	}

	public void WhiteBlocks(Vector3 position, int count)
	{
		_whiteBlocks.transform.position = position;
		_whiteBlocks.Emit(count);
	}

	public void WhiteParticles(Vector3 position, int count)
	{
		_whiteParticles.transform.position = position;
		_whiteParticles.Emit(count);
	}
}
