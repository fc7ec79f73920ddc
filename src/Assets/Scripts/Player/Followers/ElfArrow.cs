/*
 * Arrow projectile that turns to face its flight direction and sticks into what it hits. It
 * damages monsters through the owning follower.
 */
using UnityEngine;

namespace Assets.Scripts.Player.Followers
{
    public class ElfArrow : HeroFollowerProjectile
    {
        private Vector2 _velocityVector;

        private bool _isHit;
        private bool _isStuck;

        private void Update()
        {
            // Once the arrow is stuck its rotation is no longer updated.
            if (!_isStuck)
            {
                _velocityVector = _rigidBody.velocity;
                _velocityVector.Normalize();
                
                // The angle comes from the arccosine of the normalized vertical component. Flying
                // straight up (0,1) gives 0 degrees and flying sideways gives 90 degrees,
                // whichever side it moves toward.
                _transform.localRotation = Quaternion.AngleAxis(Mathf.Acos(_velocityVector.y) * Mathf.Rad2Deg, Vector3.back);
            }
        }

        protected override void OnTriggerEnter2D(Collider2D myTrigger)
        {
            // Only the first qualifying trigger counts, so one arrow damages at most one monster.
            if (!_isHit)
            {
                // A hit on layer 8 attaches the arrow to that object without dealing damage.
                if (myTrigger.gameObject.layer == 8)
                {
                    // Parenting makes the arrow move with the hit object. Turning off simulation
                    // and the collider stops physics and any further triggers.
                    _transform.parent = myTrigger.gameObject.transform;
                    _rigidBody.simulated = false;
                    _isStuck = true;
                    _isHit = true;
                    GetComponent<PolygonCollider2D>().enabled = false;
                    return;
                }

                if (myTrigger.gameObject.layer == LayersData.WallLayer || myTrigger.gameObject.layer == LayersData.MonstersLayer)
                {
                    var monster = myTrigger.gameObject.GetComponent<Monster>();
                    // A missing or dead Monster leaves _isHit false, so the arrow keeps flying and
                    // can still hit something else.
                    if (monster == null || monster.IsDead) return;

                    Attack(monster);
                    _isHit = true;

                    // A disappeared monster still takes the hit, but the arrow is not attached and
                    // keeps flying. _isHit is already true, so it deals no more damage.
                    if (!monster.IsDisappeared)
                    {
                        if (_transform != null)
                        {
                            _isStuck = true;
                            _transform.parent = monster.Mouth.transform;
                            _rigidBody.simulated = false;
                            GetComponent<PolygonCollider2D>().enabled = false;
                        }
                    }
                }
            }
        }
    }
}
