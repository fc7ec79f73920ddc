/*
 * Follows the player and drives a light ray and particles from a decaying combo value. Each frame
 * the value jumps up to the integer part of Combo.Points, falls by one unit per second and is
 * capped at MaxCombo. The ray appears once the value passes 1 and hides when it drops below 1 or
 * the player dies.
 */
using Assets.Scripts.UI;
using UnityEngine;

public class BlessEffectScript : MonoBehaviour
{
	public CharacterController Player;

	private Transform _transform;

	public float _curCombo;

	public float MaxCombo;

	private Transform _crownTransform;

	private Vector3 _baseCrownScale;

	public ParticleSystem _particles;

	public GameObject LightRay;

	private SpriteRenderer _lightRaySpriteRenderer;

	private Color _lightColor;

	private Animator _lightRayAnim;

	private bool _isLightAppeared;

	// Use this for initialization
	void Start()
	{
		_transform = transform;
		_lightRaySpriteRenderer = LightRay.GetComponent<SpriteRenderer>();
		_lightColor = _lightRaySpriteRenderer.color;
		_lightRayAnim = LightRay.GetComponent<Animator>();
	}

	// Update is called once per frame
	void Update()
	{
		// Removes this effect once the player or its transform is gone.
		if (!Player || !Player.CharacterControllerTransform)
		{
			Destroy(gameObject);
			return;
		}

		if (!Player.IsDead)
		{


			_transform.position = Player.CharacterControllerTransform.position;

			if ((int)Combo.Points > _curCombo)
			{
				// Example: Points of 5.7 sets 5, and two seconds later the value is 3 unless
				// Points rises again.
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

			if (!_isLightAppeared && _curCombo > 1)
			{
				_isLightAppeared = true;
				_lightRayAnim.Play("Appear");
				_particles.gameObject.SetActive(true);
			}
		}

		if (_isLightAppeared)
		{
			// Emission scales from 0 to 300 as the combo goes from 0 to MaxCombo.
			_particles.emissionRate = 300 * _curCombo / MaxCombo;
			if (_curCombo < 1 || Player.IsDead)
			{
				_particles.gameObject.SetActive(false);
				_isLightAppeared = false;
				_lightRayAnim.Play("Hide");
			}
		}

		_particles.emissionRate = 300 * _curCombo / MaxCombo;
	}
}
