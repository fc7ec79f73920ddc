using System.Collections.Generic;
using Assets.Scripts.Units;
using UnityEngine;

namespace Assets.Scripts.Player.Weapons
{
    /// <summary>
    /// A blast that hurts every unit inside it once and sets off TNT. The damage is credited to
    /// Source, or to the blast itself when no Source is set (a TNT blast).
    /// </summary>
    public class Explosion : MonoBehaviour
    {
        [SerializeField] private float _damage;
        [SerializeField] private float _lifeTime;
        [SerializeField] private AudioSource _audioSource;

        private readonly List<Unit> _hitUnits = new List<Unit>();

        public GameObject Source { get; set; }

        private void Start()
        {
            CameraScript.Shake();
            if (GameData.Settings.IsSoundsTurnedOff == false)
            {
                _audioSource.Play();
            }

            Destroy(gameObject, _lifeTime);
        }

        private void OnTriggerEnter2D(Collider2D myTrigger)
        {
            var unit = myTrigger.gameObject.GetComponent<Unit>();
            if (unit != null)
            {
                if (_hitUnits.Contains(unit))
                {
                    return;
                }

                _hitUnits.Add(unit);
                unit.ReceiveDamage(Source != null ? Source : gameObject, WeaponType.Bomb, _damage);
            }
            else if (myTrigger.gameObject.tag == "Tnt")
            {
                myTrigger.gameObject.SendMessage("Trig");
            }
        }
    }
}
