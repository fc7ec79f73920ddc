/*
 * Moves a cart after the player. Horizontally it catches up when it is more than DistDelta away
 * and otherwise drives at the fixed Speed. Vertically it aims at a point 1.4 units below the
 * player. GenerateCup spawns a cup near the cart and gives it the same player.
 */
using UnityEngine;

public class ChampionsCartScript : MonoBehaviour
{
	public CharacterController Player;
	private Transform _transform;

	private Vector3 _curPos;

	public float DistDelta;
	private float AccelTime;
	private float CurSpeed;
	public float FollowSpeed;
	public float Speed;

	public float _curVertDist;
	public float HightDelta;
	public float VertSpeed;
	public float Acceleration;

	public float CurVertSpeed;

	private float _newX;
	private float _newY;

	public float _pulsTimer;
	private float _pulsFrq = 1f;

	private float _curPoints;
	private float _prevPoints;
	public float _pointsBonus;

	private Animator _anim;

	public ChampionsCupScript Cup;

	// Use this for initialization
	void Start()
	{
		_transform = transform;
		_anim = GetComponent<Animator>();
	}

	// Update is called once per frame
	void Update()
	{
		if (!Player)
		{
			// Destroy takes effect at the end of the frame, so the rest of Update still runs; the
			// Player check below keeps it from using a missing player.
			Destroy(gameObject);
		}

		_curPoints = GameController.Points;

		_curPos = _transform.position;

		if (Player && Player.CharacterControllerTransform)
		{
			if (Player.CharacterControllerTransform.position.x - _transform.position.x > DistDelta)
			{
				// Outside the DistDelta band the speed grows with the excess. DistDelta 2,
				// FollowSpeed 3 and the player 5 ahead give 3 * (5 - 2) = 9 units per second.
				CurSpeed = FollowSpeed * (Player.CharacterControllerTransform.position.x - _transform.position.x - DistDelta);
			}
			else
			{
				if (_transform.position.x - Player.CharacterControllerTransform.position.x > DistDelta)
				{
					CurSpeed = -FollowSpeed * (_transform.position.x - Player.CharacterControllerTransform.position.x - DistDelta);
				}
				else
				{
					// Inside the band the cart moves at the fixed Speed.
					CurSpeed = Speed;
					AccelTime = 0;
				}
			}

			// The target height is player y minus 1.4. Beyond HightDelta the vertical speed is
			// proportional to the whole offset, not only to the excess as in the horizontal case.
			if (transform.position.y - Player.CharacterControllerTransform.position.y + 1.4f > HightDelta)
			{
				CurVertSpeed = -VertSpeed * (_transform.position.y - Player.CharacterControllerTransform.position.y + 1.4f);
			}
			else
			{
				if (Player.CharacterControllerTransform.position.y - 1.4f - transform.position.y > HightDelta)
				{
					CurVertSpeed = VertSpeed * (Player.CharacterControllerTransform.position.y - 1.4f - _transform.position.y);
				}
				else
				{
					CurVertSpeed = 0;
				}
			}

			// Both axes step by speed times frame time, so the movement does not depend on frame
			// rate.
			_newX = _curPos.x + CurSpeed * Time.deltaTime;
			_newY = _curPos.y + CurVertSpeed * Time.deltaTime;

			_transform.position = new Vector3(_newX, _newY, _curPos.z);
		}
	}

	public void GenerateCup()
	{
		// The cup spawns one unit right of the cart and one unit above it, and it destroys itself
		// once this player is gone.
		ChampionsCupScript cup = Instantiate(Cup, _transform.position + new Vector3(1, 1, 0), Quaternion.identity);
		cup.Player = Player;
	}
}
