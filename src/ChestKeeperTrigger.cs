/*
 * On the first player entry into this trigger, calls KeeperClose on the assigned MonsterBiter; the
 * flag turns every later entry into a no-op.
 */
using UnityEngine;

public class ChestKeeperTrigger : MonoBehaviour
{
    [SerializeField]
    private MonsterBiter _MonsterBiter;

    private bool _isTriggered = false;

    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }

    private void OnTriggerEnter2D(Collider2D myTrigger)
    {
        if (myTrigger.gameObject.tag == "Player" && !_isTriggered)
        {
            _isTriggered = true;
            _MonsterBiter.KeeperClose();
        }
    }
}
