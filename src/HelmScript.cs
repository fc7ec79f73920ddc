/*
 * Knocks a helm off whatever holds it: it is unparented, made dynamic, spun and thrown upward with
 * a random sideways push, then destroyed three seconds later.
 */
using UnityEngine;

public class HelmScript : MonoBehaviour
{
	Rigidbody2D _rigidbody;

	// Use this for initialization
	void Start ()
	{
		_rigidbody = gameObject.GetComponent<Rigidbody2D>();
		// Raises the centre of mass 0.66 units in local space, so the random torque in KnockOff
		// tumbles the helm around that point.
		_rigidbody.centerOfMass = new Vector2(0f, 0.66f);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void KnockOff()
	{
		gameObject.GetComponent<Transform>().parent = null;
		_rigidbody.isKinematic = false;
		// Integer Random.Range excludes the maximum, so torque is -700 to 699 and x force -600 to
		// 599; y force is a fixed 650, so the helm always goes up.
		int torque = Random.Range(-700, 700);
		_rigidbody.AddTorque(torque);
		int xForce = Random.Range(-600, 600);
		_rigidbody.AddForce(new Vector2(xForce, 650));
		Destroy(gameObject, 3);
	}
}
