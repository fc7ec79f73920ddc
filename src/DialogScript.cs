using Assets.Scripts.UI;
using UnityEngine;

public class DialogScript : MonoBehaviour {

	public Transform Prnt;
	private Transform _transform;

	[SerializeField]
	private TextMeshLocalizator _textLocalizator;

	public TextMeshLocalizator TextLocalizator
	{
		get { return _textLocalizator; }
	}

	// Use this for initialization
	void Start () {
		// The bubble removes itself two seconds after it starts, whatever the parent does.
		Destroy(gameObject, 2f);
		_transform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		// Tracks the parent each frame; once the parent is destroyed the bubble stays where it
		// last was.
		if (Prnt)
		{
			_transform.position = Prnt.position;
		}
	}
}
