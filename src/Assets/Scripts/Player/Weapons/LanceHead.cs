/*
 * Trigger relay on the lance tip. A monster or wall-layer contact that carries a Monster goes to
 * the lance's Attack, and Tnt-tagged objects receive the Trig message.
 */
using UnityEngine;

namespace Assets.Scripts.Player.Weapons
{
    public class LanceHead : MonoBehaviour
    {
        [SerializeField] 
        private Lance _weapon;

        void OnTriggerEnter2D(Collider2D myTrigger)
        {
            if (myTrigger.gameObject.layer == LayersData.MonstersLayer ||
                myTrigger.gameObject.layer == LayersData.WallLayer)
            {
                // Wall objects with no Monster component are skipped.
                if (myTrigger.gameObject.GetComponent<Monster>())
                {
                    var monster = myTrigger.gameObject.GetComponent<Monster>();
                    _weapon.Attack(monster);
                }
            }
            else if (myTrigger.gameObject.tag == "Tnt")
            {
                myTrigger.gameObject.SendMessage("Trig");
            }
        }
    }
}
