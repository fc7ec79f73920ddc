/*
 * Plays a one-time trap sequence when a boss monster reaches it. The sprite is hidden, the
 * optional particle systems are turned on, the fallen warriors are thrown, and the sheep are
 * killed. The collider is then disabled and the object destroyed after five seconds. Two calls on
 * CoroutinesHolder give a short slow motion with a thunder sound.
 */
using System;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using UnityEngine;

public class HeroTrapScript : MonoBehaviour
{
    [SerializeField] private ParticleSystem _particles;
    [SerializeField] private ParticleSystem _particles2;
   
    [SerializeField] private GameObject[] _fallenWarriors;
    [SerializeField] private SheepScript[] _sheeps;
    private bool _isPlayed;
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
        // The layer test is only a first filter; an object on the wall layer still needs a Monster
        // component with IsBoss set to pass the next check.
        if (myTrigger.gameObject.layer == LayersData.MonstersLayer || myTrigger.gameObject.layer == LayersData.WallLayer)
        {
            if (myTrigger.gameObject.GetComponent<Monster>() && myTrigger.gameObject.GetComponent<Monster>().IsBoss)
            {
                GetComponent<SpriteRenderer>().enabled = false;
                // Both particle references are optional and are only switched on when assigned.
                if (_particles)
                {
                    _particles.gameObject.SetActive(true);
                }

                if (_particles2)
                {
                    _particles2.gameObject.SetActive(true);
                }

                // _isPlayed keeps the warriors and sheep from being thrown or killed twice if
                // another boss contact arrives before the collider is disabled.
                if (_fallenWarriors.Length > 0 && !_isPlayed)
                {
                    foreach (var warrior in _fallenWarriors)
                    {
                        warrior.GetComponent<Rigidbody2D>().isKinematic = false;
                        // Integer Random.Range excludes the maximum: torque is -200 to 199, x
                        // force -800 to 799, and y force 400 to 799, so every warrior is thrown
                        // upward.
                        int torque = UnityEngine.Random.Range(-200, 200);
                        warrior.GetComponent<Rigidbody2D>().AddTorque(torque);
                        int xForce = UnityEngine.Random.Range(-800, 800);
                        int yForce = UnityEngine.Random.Range(400, 800);
                        warrior.GetComponent<Rigidbody2D>().AddForce(new Vector2(xForce, yForce));
                    }
                }

                if (_sheeps.Length > 0 && !_isPlayed)
                {
                    foreach (var sheep in _sheeps)
                    {
                        sheep.Death();
                    }
                }

                _isPlayed = true;
                // Disabling the collider stops further trigger events during the five seconds
                // before the object is destroyed.
                GetComponent<BoxCollider2D>().enabled = false;
                Destroy(gameObject, 5);
                // At 0.15 seconds, as CoroutinesHolder counts it, time runs at 0.15 speed and
                // thunder plays; the second call at 0.4 seconds restores normal speed.
                CoroutinesHolder.Instance.AfterSeconds(0.15f, () =>
                {
                    Time.timeScale = 0.15f;
                    UiAudioManager.Instance.PlayThunderSound();
                });
                CoroutinesHolder.Instance.AfterSeconds(0.4f, () => { Time.timeScale = 1f; });
            }
        }
    }
}
