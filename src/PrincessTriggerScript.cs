/*
 * On the first player entry, calls FollowerSaving on the game controller and deactivates its own
 * object. The _isTriggered field survives deactivation, so the trigger does not fire again if the
 * object is reactivated.
 */
using UnityEngine;

public class PrincessTriggerScript : MonoBehaviour
{
    private bool _isTriggered;    
    [SerializeField] private LevelBlock LevelBlock;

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
        if (_isTriggered == true)
        {
            return;
        }

        if (myTrigger.gameObject.tag == "Player")
        {
            
           GameController.Instance.FollowerSaving();
            _isTriggered = true;           
            gameObject.SetActive(false);
        }
    }
}
