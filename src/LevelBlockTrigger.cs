using UnityEngine;

public class LevelBlockTrigger : MonoBehaviour
{
    public LevelBlock LevelBlock;
    public bool SwitchExitPoints;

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
        if (myTrigger.gameObject.tag == "Player")
        {
            // Exit points are swapped before BlockSet, so the block is set up with the switched
            // exits.
            if (SwitchExitPoints) LevelBlock.SwitchExitPoints();
            LevelBlock.BlockSet();
        }
    }
}
