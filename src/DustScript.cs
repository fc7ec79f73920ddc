/*
 * Dust particle that gets one random push on Start and destroys itself after a random 0.2 to 0.5
 * seconds.
 */
using UnityEngine;
using System;

public class DustScript : MonoBehaviour {
	public float VertForce;
	public float LifeTime;
	private float LifeTimer;

	// Use this for initialization
	void Start () {
		// This overwrites any LifeTime set in the inspector.
		LifeTime = UnityEngine.Random.Range(0.2f, 0.5f);
		// The integer Range excludes 300, so the horizontal force runs from -300 to 299.
		int hForce = UnityEngine.Random.Range(-300, 300);
		float vForce = UnityEngine.Random.Range(VertForce, VertForce * 2f);
		GetComponent<Rigidbody2D>().AddForce(new Vector2(hForce, vForce));
	}
	
	// Update is called once per frame
	void Update () {
		LifeTimer += UnityEngine.Time.deltaTime;
		if (LifeTimer > LifeTime) {
			Destroy(gameObject);
		}
	}
}
