/*
 * Runs a teleport portal. While the player stands in the trigger, a countdown of _activationTimout
 * runs and TeleportActivationBar is notified; leaving cancels and resets it. When the countdown
 * ends, teleportation to _world starts through the level controller unless the game is over, and
 * the portal plays Close and its sound. Each enable opens the portal; a source portal (_isFrom)
 * also closes two seconds later.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.Services.GameData;
using UnityEngine;

public class PortalScript : MonoBehaviour
{
    [SerializeField] private bool _activation;
    [SerializeField] private float _activationTimout;
    [SerializeField] private float _activationTimer;
    private Animator _animator;
    [SerializeField] private bool _isFrom;
    public LevelBlock LevelBlock;
    [SerializeField] private string _world;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        if (_activation)
        {
            // The countdown runs only while the player is inside, and the flag is cleared after
            // firing, so each entry starts teleportation at most once.
            _activationTimer -= Time.deltaTime;
            if (_activationTimer <= 0)
            {
                // When the game is over, the Close animation and the sound still play; only the
                // teleport is skipped.
                if (LevelBlock.LevelController.GameController.isGameOver == false)
                    LevelBlock.LevelController.TeleportationBegining(_world);
                _animator.Play("Close");
                if (Settings.IsSoundsTurnedOff == false)
                    GetComponent<AudioSource>().Play();
                _activation = false;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D myTrigger)
    {
        if (myTrigger.gameObject.tag == "Player")
        {
            _activation = true;
            // Entering again restarts the full countdown.
            _activationTimer = _activationTimout;
            TeleportActivationBar.Activation();
        }
    }

    private void OnTriggerExit2D(Collider2D myTrigger)
    {
        if (myTrigger.gameObject.tag == "Player")
        {
            _activation = false;
            _activationTimer = _activationTimout;
            TeleportActivationBar.Deactivation();
        }
    }

    public void OpenPortal()
    {
        // The sound is scheduled 0.6 seconds after the Open animation starts; the sound setting is
        // checked when the sound is scheduled, not when it plays.
        _animator.Play("Open");
        if (Settings.IsSoundsTurnedOff == false)
            CoroutinesHolder.Instance.AfterSeconds(0.6f, () => { GetComponent<AudioSource>().Play(); });
    }

    private void OnEnable()
    {
        // The animator is fetched here because OpenPortal and Update both use it, and OnEnable
        // runs before Start.
        _animator = GetComponent<Animator>();
        // Both branches open the portal; they differ only in the Close scheduled two seconds later
        // for a source portal.
        if (_isFrom)
        {
            OpenPortal();
            CoroutinesHolder.Instance.AfterSeconds(2, () => { _animator.Play("Close"); });
        }
        else if (!_isFrom)
        {
            OpenPortal();
        }
    }
}
