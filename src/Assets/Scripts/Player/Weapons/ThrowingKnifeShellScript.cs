using UnityEngine;

namespace Assets.Scripts.Player.Weapons
{
    /// <summary>
    /// A thrown blade (knife, axe or spear): it flies off with its force, hurts the first live
    /// monster it touches for the hero, sticks in it, and is gone after _lifeTime.
    /// </summary>
    [RequireComponent(typeof(Rigidbody2D))]
    public class ThrowingKnifeShellScript : MonoBehaviour
    {
        [SerializeField] private WeaponType _weaponType = WeaponType.Knives;
        [SerializeField] private float _damage;
        [SerializeField] private Vector2 _force;
        [SerializeField] private float _lifeTime;

        private bool _isHit;

        private void Start()
        {
            GetComponent<Rigidbody2D>().AddForce(_force);
            Destroy(gameObject, _lifeTime);
        }

        private void OnTriggerEnter2D(Collider2D myTrigger)
        {
            if (_isHit)
            {
                return;
            }

            if (myTrigger.gameObject.layer == LayersData.MonstersLayer ||
                myTrigger.gameObject.layer == LayersData.WallLayer)
            {
                var monster = myTrigger.gameObject.GetComponent<Monster>();
                if (monster == null || monster.IsDead)
                {
                    return;
                }

                _isHit = true;
                monster.ReceiveDamage(GameController.PlayerCharacter.gameObject, _weaponType, _damage);

                GetComponent<Rigidbody2D>().simulated = false;
                transform.parent = myTrigger.gameObject.transform;
            }
            else if (myTrigger.gameObject.tag == "Tnt")
            {
                myTrigger.gameObject.SendMessage("Trig");
            }
        }
    }
}
