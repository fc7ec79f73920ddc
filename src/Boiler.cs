/*
 * Releases lava drops on a timer from a fixed-size ring of reusable LavaDrop objects. Each slot's
 * drop is created from the prefab on first use and rewound with ReturnToStart on later uses.
 * Update adds up time until the current timeout passes, then Drop fires one drop, moves the ring
 * index on, and picks the next wait: the short drop delay inside a burst, or the longer window
 * timeout after one.
 */
using UnityEngine;

public class Boiler : MonoBehaviour
{
    [SerializeField]
    LavaDrop[] _lavaDrops = new LavaDrop[10];

    [SerializeField]
    private LavaDrop _lavaDropPref;
    [SerializeField]
    private int _dropsToWindow;
    [SerializeField]
    private float _dropDelay;
    [SerializeField]
    private float _windowTimeout;

    private float _dropTimer;
    private float _nextDropTimeout;
    private int _dropCounter;

    private int _dropNum;

    // Use this for initialization
    void Start ()
    {
        _nextDropTimeout = _dropDelay;
	}
	
	// Update is called once per frame
	void Update ()
    {
	    if (_dropTimer < _nextDropTimeout)
        {
            _dropTimer += Time.deltaTime;
        }
        else
        {
            Drop();
        }
	}

    private void Drop()
    {
        // A null slot means the ring has not reached it yet; a slot that already holds a drop is
        // reset and reactivated, not instantiated again.
        if (_lavaDrops[_dropNum] != null)
        {
            _lavaDrops[_dropNum].ReturnToStart();
            _lavaDrops[_dropNum].gameObject.SetActive(true);
        }
        else
        {
            // The drop is placed 0.1 nearer on z and parented to the boiler, so the local start
            // position that LavaDrop stores is relative to the boiler.
            _lavaDrops[_dropNum] = Instantiate(_lavaDropPref, transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity);
            _lavaDrops[_dropNum].transform.parent = gameObject.transform;
        }

        // With 10 slots, index 9 wraps to 0, reusing the oldest drop.
        if (_dropNum < _lavaDrops.Length - 1)
        {
            _dropNum++;
        }
        else
        {
            _dropNum = 0;
        }

        // With _dropsToWindow 3, drops 1 to 3 raise the counter to 3 and each waits _dropDelay;
        // drop 4 finds the counter equal to 3, waits _windowTimeout and resets it, so each cycle
        // is four drops and then a pause.
        if (_dropCounter < _dropsToWindow)
        {
            _dropCounter++;
            _nextDropTimeout = _dropDelay;
            _dropTimer = 0;
        }
        else if (_dropCounter == _dropsToWindow)
        {
            _nextDropTimeout = _windowTimeout;
            _dropCounter = 0;
            _dropTimer = 0;
        }
    }
}
