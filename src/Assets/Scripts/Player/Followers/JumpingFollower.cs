using UnityEngine;

namespace Assets.Scripts.Player.Followers
{
    /// <summary>
    /// Follower that runs on the ground behind the owner, keeping _offset on x, and jumps whenever
    /// the owner jumps; fallen too far behind, it comes back by the owner as a teleporting follower.
    /// </summary>
    [RequireComponent(typeof(Rigidbody2D))]
    public class JumpingFollower : TeleportingFollower
    {
        [SerializeField]
        private float _followSpeed;
        [SerializeField]
        private float _jumpForce;
        [SerializeField]
        private Vector3 _offset;

        private Rigidbody2D _rigidbody;

        protected override void Awake()
        {
            base.Awake();
            _rigidbody = GetComponent<Rigidbody2D>();
        }

        public override void MoveOut()
        {
            base.MoveOut();
            Owner.Jumped += OwnerOnJumped;
        }

        protected override void Update()
        {
            base.Update();

            if (IsStopped || !Owner)
            {
                return;
            }

            var gap = Owner.CachedTransform.position.x + _offset.x - CachedTransform.position.x;
            _rigidbody.velocity = new Vector2(_followSpeed * gap, _rigidbody.velocity.y);
        }

        protected override void OnDestroy()
        {
            if (Owner != null)
            {
                Owner.Jumped -= OwnerOnJumped;
            }

            base.OnDestroy();
        }

        private void OwnerOnJumped(CharacterController owner)
        {
            if (IsStopped)
            {
                return;
            }

            _rigidbody.velocity = new Vector2(_rigidbody.velocity.x, 0);
            _rigidbody.AddForce(new Vector2(0, _jumpForce));
        }
    }
}
