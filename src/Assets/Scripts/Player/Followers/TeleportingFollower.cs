using UnityEngine;

namespace Assets.Scripts.Player.Followers
{
    /// <summary>
    /// Follower that stops while the owner is dead and, when it falls more than _teleportDistance
    /// behind, flashes and reappears at _teleportOffset from the owner.
    /// </summary>
    public class TeleportingFollower : Follower
    {
        [SerializeField]
        private float _teleportDistance;
        [SerializeField]
        private Vector3 _teleportOffset;
        [SerializeField]
        private ParticleSystem _teleportParticles;

        protected override void Update()
        {
            base.Update();

            if (IsStopped || !Owner)
            {
                return;
            }

            if (Owner.IsDead)
            {
                IsStopped = true;
                return;
            }

            if ((Owner.CachedTransform.position - CachedTransform.position).magnitude > _teleportDistance)
            {
                CachedTransform.position = Owner.CachedTransform.position + _teleportOffset;
                _teleportParticles.Play();
            }
        }
    }
}
