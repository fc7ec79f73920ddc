/*
 * Trigger relay on the flail head. On contact with the monster or wall layer it passes the Monster
 * it touched to the flail's Attack, and it sends the Trig message to objects tagged Tnt.
 */
using UnityEngine;

namespace Assets.Scripts.Player.Weapons
{
    public class FlailHead : MonoBehaviour
    {
        [SerializeField] 
        private Flail _flail;

        void OnTriggerEnter2D(Collider2D myTrigger)
        {
            if (myTrigger.gameObject.layer == LayersData.MonstersLayer ||
                myTrigger.gameObject.layer == LayersData.WallLayer)
            {
                // Wall objects that have no Monster component are ignored.
                if (myTrigger.gameObject.GetComponent<Monster>())
                {
                    var monster = myTrigger.gameObject.GetComponent<Monster>();
                    _flail.Attack(monster);
                }
            }
            else if (myTrigger.gameObject.tag == "Tnt")
            {
                myTrigger.gameObject.SendMessage("Trig");
            }
        }
    }
}
