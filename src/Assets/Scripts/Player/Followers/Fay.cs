/*
 * Teleporting follower that floats after its owner at an offset. It uses Falcon's
 * proportional-speed and acceleration scheme, but has no horizontal dead zone and no attack
 * charge. TeleportingFollower.Update runs first, and the IsStopped check comes after it.
 */
using UnityEngine;

namespace Assets.Scripts.Player.Followers
{
    public class Fay : TeleportingFollower
    {
        [SerializeField]
        private float _maxSpeed;
        [SerializeField]
        private float _acceleration;
        [SerializeField]
        private float _hightDelta;
        [SerializeField]
        private float _followSpeed, _vertSpeed;
        [SerializeField]
        private Vector3 _offset;

        private Vector3 _curPos;
        private Vector3 _target;
        private float _curSpeed, _targetSpeed;
        private float _curVertSpeed, _targetVertSpeed;
        private int _curShotCooldown;

        public override void ResetPosition()
        {
            base.ResetPosition();

            var charPos = GameController.PlayerCharacter.transform.position;
            // Spawns 3 units right of and 3 units above the player character, at a fixed z.
            CachedTransform.position = new Vector3(charPos.x + 3, charPos.y + 3, -0.0009f);
        }

        protected override void Update()
        {
            base.Update();

            if (IsStopped) return;

            _curPos = CachedTransform.position;

            if (Owner && Owner.CachedTransform)
            {
                _target = Owner.CachedTransform.position + _offset;

                // Any horizontal gap produces a target speed. With _followSpeed 1.5 and the target
                // 2 units behind, _targetSpeed is -3.
                if (_target.x - _curPos.x > 0)
                {
                    _targetSpeed = _followSpeed * (_target.x - _curPos.x);
                }
                else if (_curPos.x - _target.x > 0)
                {
                    _targetSpeed = -_followSpeed * (_curPos.x - _target.x);
                }
                else
                {
                    _targetSpeed = 0;
                }


                // As in Falcon, the target vertical speed is zero only when y lies between
                // target.y + 1.4 - _hightDelta and target.y + _hightDelta.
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

                // Each speed ramps by _acceleration per second toward its target, and ramping
                // stops once it passes plus or minus _maxSpeed.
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

                // The position is integrated directly from the speeds, and z is kept.
                var newX = _curPos.x + _curSpeed * Time.deltaTime;
                var newY = _curPos.y + _curVertSpeed * Time.deltaTime;
                
                CachedTransform.position = new Vector3(newX, newY, _curPos.z);
            }
        }
    }
}
