/*
 * On the first player entry, stops the player walking. It then either marks the princess saved,
 * sending her home after two seconds if PrincessSaved returns true, or, with no princess, destroys
 * _obj with white particles and marks the game started. It then opens the level block's big chest
 * and deactivates itself. If neither reference is set, only the stop and the chest remain.
 */
using UnityEngine;

public class PrincessStopTrigger : MonoBehaviour
{
    private bool _isTriggered;
    [SerializeField] private LevelBlock LevelBlock;
    [SerializeField] private GirlScript Princess;
    [SerializeField] private GameObject _obj;
   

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
            GameController.PlayerCharacter.StopWalking();

            if (Princess != null)
            {
                 Princess.Saved();
                if (GameController.Instance.PrincessSaved())
                    Princess.Invoke("TeleportHome", 2);
            }
            else if (_obj)
            {
                // Destroy takes effect at the end of the frame, so the next line can still read
                // _obj's position for the particles.
                Destroy(_obj.gameObject);
                ParticlesManager.Instance.WhiteParticles(_obj.transform.position, 30);
                GameController.isGameStarted = true;
            }

           
            _isTriggered = true;
            LevelBlock.OpenBigChest();
            gameObject.SetActive(false);
        }
    }
}
