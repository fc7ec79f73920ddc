using UnityEngine;

public class FlGoldScript : MonoBehaviour {

	public CoinScript Coin;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Spawns a single non-pooled coin, which fires itself from its own Start.
	/// </summary>
	void OnTriggerEnter2D (Collider2D myTrigger){
		if(myTrigger.gameObject.tag == "Player"){
			Instantiate (Coin, gameObject.transform.position, Quaternion.identity);
			Destroy (gameObject);
		}
	}
}
