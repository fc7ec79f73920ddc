/*
 * Flying follower that trails its owner at an offset. It eases its horizontal and vertical speeds
 * toward targets that grow with distance. On owner dashes that pass a cooldown, it charges right
 * at _attackSpeed for _attackTime seconds. Contact with a living monster deals damage through
 * Follower.Attack. Movement is integrated by hand in Update from Time.deltaTime by setting the
 * transform position directly.
 */
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.Player.Followers
{
    public class Falcon : Follower
    {
        [SerializeField]
        private float _maxSpeed;
        [SerializeField]
        private float _acceleration;

        private float _distDelta;
        private Vector3 _curPos;
        private Vector3 _target;
        /// <summary>
        /// Speeds persist between frames, and each current speed moves toward its target by
        /// _acceleration per second.
        /// </summary>
        private float _curSpeed, _targetSpeed;
        private float _curVertSpeed, _targetVertSpeed;

        [SerializeField]
        private float _hightDelta;
        [SerializeField]
        private float _followSpeed, _vertSpeed;
        [SerializeField]
        private Vector3 _offset;
        [SerializeField]
        private int _shotCooldown;
        private int _curShotCooldown;
        [SerializeField]
        private float _attackTime;
        private float _attackTimer;
        [SerializeField]
        private float _attackSpeed;
        [SerializeField]
        private AudioClip _shotSound;

        protected override void Update()
        {
            // IsStopped is true from Awake until MoveOut, so the falcon stays still until it is
            // sent out.
            if (IsStopped) return;

            _curPos = CachedTransform.position;


            if (Owner && Owner.CachedTransform)
            {
                // During an attack the falcon flies toward +x at a constant speed with no vertical
                // motion. When the timer ends, _curSpeed still holds _attackSpeed and then eases
                // back toward the follow target speed.
                if (_attackTimer > 0)
                {
                    _attackTimer -= Time.deltaTime;

                    _curSpeed = _attackSpeed;
                    _curVertSpeed = 0;

                    var newX = _curPos.x + _curSpeed * Time.deltaTime;
                    var newY = _curPos.y + _curVertSpeed * Time.deltaTime;

                    CachedTransform.position = new Vector3(newX, newY, _curPos.z);
                }
                else
                {

                    _target = Owner.CachedTransform.position + _offset;
                    // The target speed is proportional to the gap. With _followSpeed 2 and the
                    // target 3 units ahead, _targetSpeed is 6. Within _distDelta of the target it
                    // is 0.
                    if (_target.x - _curPos.x > _distDelta)
                    {
                        _targetSpeed = _followSpeed * (_target.x - _curPos.x);
                    }
                    else if (_curPos.x - _target.x > _distDelta)
                    {
                        _targetSpeed = -_followSpeed * (_curPos.x - _target.x);
                    }
                    else
                    {
                        _targetSpeed = 0;
                    }

                    // Above the target by more than _hightDelta it descends. Otherwise it moves
                    // toward target.y, with speed proportional to the gap. The target vertical
                    // speed is zero only when y lies between target.y + 1.4 - _hightDelta and
                    // target.y + _hightDelta.
                    if (_curPos.y - _target.y > _hightDelta)
                    {
                        _targetVertSpeed = -_vertSpeed * (_curPos.y - _target.y);
                    }
                    else if (_target.y + 1.4f - _curPos.y > _hightDelta)
                    {
                        _targetVertSpeed = _vertSpeed * (_target.y - _curPos.y);
                    }
                    else
                    {
                        _targetVertSpeed = 0;
                    }

                    // Ramping happens only while the current speed is inside plus or minus
                    // _maxSpeed. _maxSpeed limits the ramp, while the target speed itself is not
                    // clamped.
                    if (_curSpeed < _targetSpeed && _curSpeed < _maxSpeed)
                    {
                        _curSpeed += _acceleration * Time.deltaTime;
                    }
                    else if (_curSpeed > _targetSpeed && _curSpeed > -_maxSpeed)
                    {
                        _curSpeed -= _acceleration * Time.deltaTime;
                    }

                    if (_curVertSpeed < _targetVertSpeed && _curVertSpeed < _maxSpeed)
                    {
                        _curVertSpeed += _acceleration * Time.deltaTime;
                    }
                    else if (_curVertSpeed > _targetVertSpeed && _curVertSpeed > -_maxSpeed)
                    {
                        _curVertSpeed -= _acceleration * Time.deltaTime;
                    }

                    var newX = _curPos.x + _curSpeed * Time.deltaTime;
                    var newY = _curPos.y + _curVertSpeed * Time.deltaTime;

                    CachedTransform.position = new Vector3(newX, newY, _curPos.z);
                }
            }
        }

        public override void ResetPosition()
        {
            base.ResetPosition();

            // Spawns 2 units left of and 0.5 units above the player character, at a fixed z.
            var charPos = GameController.PlayerCharacter.transform.position;
            CachedTransform.position = new Vector3(charPos.x - 2, charPos.y + 0.5f, -0.0009f);
        }

        protected override void OwnerOnDash()
        {
            // The base call clears IsStopped only once the falcon is following.
            base.OwnerOnDash();

            // This uses the same skip count as Shooter. With _shotCooldown 1, the first, third and
            // fifth dashes start an attack.
            if (_curShotCooldown > 0)
            {
                _curShotCooldown--;
                return;
            }

            _attackTimer = _attackTime;
            if (!GameData.Settings.IsSoundsTurnedOff)
                _audioSource.PlayOneShot(_shotSound);

            _curShotCooldown = _shotCooldown;
        }

        private void OnTriggerEnter2D(Collider2D myTrigger)
        {
            // Only wall-layer or monster-layer objects with a living Monster take damage. There is
            // no hit-once guard, so each new trigger contact hits again.
            if (myTrigger.gameObject.layer == LayersData.WallLayer || myTrigger.gameObject.layer == LayersData.MonstersLayer)
            {
                if (myTrigger.gameObject.GetComponent<Monster>())
                {
                    var monster = myTrigger.gameObject.GetComponent<Monster>();

                    if(monster != null && !monster.IsDead)
                    {
                        Attack(monster);
                    }
                }
            }
        }
    }
}
