using UnityEngine;

public class KamikazeTrigger : MonoBehaviour
{
    public Monster Kamikaze;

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
            // Detonate is called on every player entry, with no one-shot guard.
            Kamikaze.Detonate();
        }
    }
}
