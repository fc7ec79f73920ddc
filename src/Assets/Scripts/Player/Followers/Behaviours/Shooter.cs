/*
 * Fires a projectile from its follower on owner dashes once a dash-count cooldown has run out. It
 * listens to the static CharacterController.Dashed event and ignores dashes by any controller
 * other than the follower's Owner. Each shot also plays the weapon animator's "Attack" state when
 * an animator is assigned.
 */
using Assets.Scripts.Player.Followers.Behaviours;
using UnityEngine;

namespace Assets.Scripts.Player.Followers.Behaviours
{
    [RequireComponent(typeof(Follower))]
    public class Shooter : MonoBehaviour
    {
        [SerializeField]
        private HeroFollowerProjectile _projectile;
        [SerializeField]
        private int _cooldown;
        [SerializeField]
        private Animator _weaponAnimator;
                
        private Follower _follower;

        /// <summary>
        /// Dashes still to skip before the next shot. With _cooldown 2, the first dash shoots,
        /// dashes two and three are skipped, and dash four shoots again.
        /// </summary>
        private int _remainingDashes;

        private void Awake()
        {
            _follower = this.GetComponent<Follower>();

            // The event is static, so OnDestroy must remove the handler or the event keeps a
            // reference to this component.
            CharacterController.Dashed += CharacterControllerOnDashed;
        }

        private void OnDestroy()
        {
            CharacterController.Dashed -= CharacterControllerOnDashed;
        }

        private void CharacterControllerOnDashed(CharacterController characterController)
        {
            if(characterController == _follower.Owner)
            {
                if(_remainingDashes > 0) 
                {
				    _remainingDashes --;
                    return;
                }

                var projectile = Instantiate(_projectile);
                projectile.Initialize(_follower);
                _remainingDashes = _cooldown;
                if (_weaponAnimator != null)
                {
                    _weaponAnimator.Play("Attack");
                }
            }
        }
    }
}
