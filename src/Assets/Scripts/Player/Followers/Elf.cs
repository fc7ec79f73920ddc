/*
 * Jumping follower that moves to a fixed world point after the base reset.
 */
using UnityEngine;

namespace Assets.Scripts.Player.Followers
{
    public class Elf : JumpingFollower
    {
        public override void ResetPosition()
        {
            base.ResetPosition();
            CachedTransform.position = new Vector3(2, -3, -0.0009f);
        }
    }
}
