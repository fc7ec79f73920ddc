using Assets.Scripts.Player.Followers;
using UnityEngine;

namespace Assets.Scripts.Player.Spells
{
    /// <summary>
    /// Follower that flies after the owner, closing _followSpeed of the gap to _offset from the
    /// owner each second. The hero keeps the ones it has in CharacterController.FlyingFollowers.
    /// </summary>
    public class FlyingFollower : Follower
    {
        [SerializeField]
        private float _followSpeed;
        [SerializeField]
        private Vector3 _offset;

        protected override void Update()
        {
            base.Update();

            if (IsStopped || !Owner)
            {
                return;
            }

            var target = Owner.CachedTransform.position + _offset;
            CachedTransform.position += (target - CachedTransform.position) * Mathf.Min(1f, _followSpeed * Time.deltaTime);
        }
    }
}
