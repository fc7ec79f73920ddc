/*
 * Moves a bubble straight up at _hoverSpeed units per second. When it touches an object named
 * "Roof" it bursts: it emits 100 particles, keeps the particle system alive for two more seconds,
 * and destroys itself.
 */
using UnityEngine;

public class LavaBubble : MonoBehaviour
{
	Transform _transform;
	[SerializeField]
	float _hoverSpeed;

	Vector3 _v3y = new Vector3(0, 1, 0);
	[SerializeField]
	ParticleSystem _particles;
	[SerializeField]
	float _scale;

	// Use this for initialization
	void Start ()
	{
		_transform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		_transform.position += _v3y*_hoverSpeed*Time.deltaTime;
	}


	void OnTriggerEnter2D(Collider2D _trigger)
	{
		if (_trigger.gameObject.name == "Roof")
		{
			Blast();
		}
	}

	void Blast()
	{
		_particles.Emit(100);
		// The particle object is detached before the bubble is destroyed; otherwise the emitted
		// particles would be destroyed with their parent right away.
		_particles.gameObject.transform.parent = null;
		Destroy(_particles.gameObject, 2);
		Destroy(gameObject);
	}
}
