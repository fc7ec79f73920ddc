/*
 * Short-lived shock wave spawned by the hammer. Start pushes it along x by Force. Update
 * accumulates time: once past _movetime it stops and disables its collider, and once past
 * _lifeTime it destroys itself. While its collider is on, monsters it touches go to Hammer.Attack
 * and Tnt-tagged objects receive Trig.
 */
using UnityEngine;

namespace Assets.Scripts.Player.Weapons
{
    public class HammerWave : MonoBehaviour
    {

        /// <summary>
        /// Read once in Start. Hammer does not assign it, so the prefab's value is used.
        /// </summary>
        public float Force;
        public Hammer Hammer;
        private float _lifeTimer;
        [SerializeField]
        private float _lifeTime;
        [SerializeField]
        private float _movetime;
        /// <summary>
        /// Makes sure the stop step runs only once.
        /// </summary>
        private bool _isStoped;



        private void Start()
        {
            GetComponent<Rigidbody2D>().AddForce(new Vector2(Force, 0));
        }

        private void Update()
        {
            _lifeTimer += Time.deltaTime;
            if (_lifeTimer > _movetime&& _isStoped==false)
            {
                GetComponent<Rigidbody2D>().velocity *= 0;
                GetComponent<BoxCollider2D>().enabled = false;
                _isStoped = true;
            }
            if (_lifeTimer > _lifeTime)
            {
                Destroy(this.gameObject);
            }

           
        }

        void OnTriggerEnter2D(Collider2D myTrigger)
        {
            if (myTrigger.gameObject.layer == LayersData.MonstersLayer ||
                myTrigger.gameObject.layer == LayersData.WallLayer)
            {
                if (myTrigger.gameObject.GetComponent<Monster>())
                {
                    var monster = myTrigger.gameObject.GetComponent<Monster>();
                    Hammer.Attack(monster);
                }
            }
            else if (myTrigger.gameObject.tag == "Tnt" )
            {
                myTrigger.gameObject.SendMessage("Trig");
            }
        }
           
    }
}
