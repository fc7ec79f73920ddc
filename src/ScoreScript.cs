using TMPro;
using UnityEngine;

/// <summary>
/// The round's score on screen. It moves to the game-over spot when the round ends and back when a
/// new round is prepared.
/// </summary>
public class ScoreScript : MonoBehaviour
{
	public static ScoreScript Instance;

	[SerializeField]
	private TextMeshProUGUI _scoreText;
	[SerializeField]
	private Animator _animator;
	private int _score;

	/// <summary>
	/// Written by GameController whether or not the score is on screen.
	/// </summary>
	public int Score
	{
		get { return _score; }
		set
		{
			_score = value;
			_scoreText.text = value.ToString();
		}
	}

	private void Awake()
	{
		Instance = this;
	}

	public void GameOver()
	{
		_animator.Play("GameOver");
	}

	public void GameRestart()
	{
		_animator.Play("Idle");
	}
}
