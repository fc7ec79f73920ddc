using UnityEngine;

/// <summary>
/// Plays the menu theme outside a round and the gameplay tracks during one; each entry of
/// _trackPoints is the score at which the next gameplay track takes over.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicScript : MonoBehaviour
{
	public static MusicScript Instance;

	[SerializeField]
	private AudioClip _menuTheme;
	[SerializeField]
	private AudioClip[] _gameplayTracks;
	[SerializeField]
	private int[] _trackPoints;
	private int _curTrack;
	private AudioSource _audioSource;

	void Awake()
	{
		Instance = this;
		_audioSource = GetComponent<AudioSource>();
	}

	public void GameStart()
	{
		_curTrack = 0;
		Play(_gameplayTracks[_curTrack]);
	}

	public void GameOver()
	{
		Play(_menuTheme);
	}

	public void DistUpdate(int points)
	{
		if (_curTrack < _trackPoints.Length && points >= _trackPoints[_curTrack])
		{
			_curTrack++;
			Play(_gameplayTracks[_curTrack]);
		}
	}

	/// <summary>
	/// Call after the mute setting changes: muting stops the music, unmuting plays its track again.
	/// </summary>
	public void UpdateState()
	{
		if (GameData.Settings.IsSoundsTurnedOff)
		{
			_audioSource.Stop();
		}
		else
		{
			_audioSource.Play();
		}
	}

	private void Play(AudioClip clip)
	{
		_audioSource.clip = clip;
		if (!GameData.Settings.IsSoundsTurnedOff)
		{
			_audioSource.Play();
		}
	}
}
