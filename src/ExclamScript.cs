/*
 * Keeps the object at its parent character's position each frame and destroys it five seconds
 * after it starts.
 */
using UnityEngine;

public class ExclamScript : MonoBehaviour {
	
	public CharacterController parent;
	Transform _transform;


	// Use this for initialization
	void Start () {
		_transform = transform;
		Destroy (gameObject, 5f);
	}


	
	void Update () {
		if(parent){
			_transform.position = parent.CharacterControllerTransform.position;
		}
	}
}
