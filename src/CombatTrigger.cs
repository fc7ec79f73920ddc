using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

public class CombatTrigger : MonoBehaviour
{
    public Monster Monster;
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
            // Combat is called on every player entry, not only the first.
            Monster.Combat();
        }
    }
}
