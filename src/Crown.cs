/*
 * Moves a crown along with the character and scales it by combo. The combo follows the integer
 * part of Combo.Points, falls by one unit per second and is capped at MaxCombo. It sets the sprite
 * scale and turns the particles on above 1. Horizontally the crown is pulled toward a point
 * DistDelta ahead of the character. Vertically it rides the character's rise and otherwise falls
 * under Acceleration.
 */
using Assets.Scripts.UI;
using UnityEngine;

public class Crown : MonoBehaviour
{
	public CharacterController Character;
	private Transform _transform;
	private Vector3 _curPos;

	public float DistDelta;
	private float AccelTime;
	private float CurSpeed;
	public float FollowSpeed;
	public float Speed;
	public float HightDelta;
	public float VertSpeed;
	public float Acceleration;

	public float _curVertSpeed;

	public GameObject CrownSprite;

	private Animator _crownAnim;

	private Rigidbody2D _characterRigidBody;

	public float _curDist;

	private Vector3 _vector3x = new Vector3(1f, 0f, 0f);
	private Vector3 _vector3y = new Vector3(0f, 1f, 0f);
	private Vector3 _vector3z = new Vector3(0f, 0f, 1f);

	public bool _coll;

	private float _newX;
	private float _newY;
	private float _newZ;

	private float _curCombo;
	public float MaxCombo;

	private Transform _crownTransform;

	private Vector3 _baseCrownScale;

	public ParticleSystem _particles;

	// Use this for initialization
	void Start()
	{
		_transform = transform;
		_crownAnim = CrownSprite.GetComponent<Animator>();
		_characterRigidBody = Character.GetComponent<Rigidbody2D>();
		_crownTransform = CrownSprite.transform;
		_baseCrownScale = _crownTransform.localScale;
	}

	// Update is called once per frame
	void Update()
	{
		if (!Character)
		{
			Destroy(gameObject);
		}

		if ((int)Combo.Points > _curCombo)
		{
			_curCombo = (int)Combo.Points;
		}
		if (_curCombo > 0)
		{
			_curCombo -= Time.deltaTime;
		}
		if (_curCombo >= MaxCombo)
		{
			_curCombo = MaxCombo;
		}

		if (_curCombo > 1)
		{
			_particles.gameObject.SetActive(true);
		}
		else
		{
			_particles.gameObject.SetActive(false);
		}

		// Scale runs from 1x the start scale at zero combo to 2x at MaxCombo, and half of MaxCombo
		// gives 1.5x.
		_crownTransform.localScale = _baseCrownScale * (1 + _curCombo / MaxCombo);

		_curPos = _transform.position;

		if (Character && Character.CharacterControllerTransform)
		{
			// Both branches pull toward character x + DistDelta. With DistDelta 1 and FollowSpeed
			// 2, a crown level with the character gets 2 * (0 + 1) = 2, and one 3 units ahead gets
			// -2 * (3 - 1) = -4. A crown exactly DistDelta ahead falls through to Speed.
			if (Character.CharacterControllerTransform.position.x - _transform.position.x > -DistDelta)
			{
				AccelTime += Time.deltaTime;
				CurSpeed = FollowSpeed * (Character.CharacterControllerTransform.position.x - _transform.position.x + DistDelta);
			}
			else
			{
				if (_transform.position.x - Character.CharacterControllerTransform.position.x > DistDelta)
				{
					AccelTime += Time.deltaTime;
					CurSpeed = -FollowSpeed * (_transform.position.x - Character.CharacterControllerTransform.position.x - DistDelta);
				}
				else
				{
					CurSpeed = Speed;
					AccelTime = 0;
				}
			}

			_newX = _curPos.x + CurSpeed * Time.deltaTime;

			// This is the crown's height above the point 0.9 units over the character.
			_curDist = transform.position.y - Character.CharacterControllerTransform.position.y - 0.9f;

			// At or below that point, the crown snaps to it and takes the character's upward speed
			// only while the character rises. Otherwise _newY keeps its last value and the crown
			// holds that height.
			if (_curDist <= 0)
			{
				if (_characterRigidBody.velocity.y > 0)
				{
					_curVertSpeed = _characterRigidBody.velocity.y;
					_newY = Character.CharacterControllerTransform.position.y + 0.9f;
				}
			}
			else
			{
				// Above that point, the stored vertical speed drops by Acceleration each second,
				// so after a launch the crown rises, slows and falls back.
				_curVertSpeed -= Acceleration * Time.deltaTime;
				_newY = _curPos.y + _curVertSpeed * Time.deltaTime;
			}

			_transform.position = (_vector3x * _newX) + (_vector3y * _newY) + (_vector3z * _curPos.z);
		}
	}
}
