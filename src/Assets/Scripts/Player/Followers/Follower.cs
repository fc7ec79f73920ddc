/*
 * Base class for followers. A follower stays disabled and stopped after Awake until a round starts
 * with its FollowerType selected. MoveOut then binds it to the player character and subscribes it
 * to dashes. Subclasses override Update, ResetPosition and OwnerOnDash, and send damage through
 * Attack. Attack plays the hit sound, damages a living monster and shakes the camera.
 */
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.Player.Followers
{
    public abstract class Follower : MonoBehaviour
    {
        [SerializeField]
        private FollowerType _followerType;
        [SerializeField]
        private float _damage;
        [SerializeField]
        protected AudioClip _hitSound;
               
        protected AudioSource _audioSource;

        public CharacterController Owner { get; private set; }
        public Transform CachedTransform { get; private set; }
        
        protected bool IsFollowing { get; private set; }
        protected bool IsStopped { get; set; }
        public FollowerType FollowerType
        {
            get
            {
                return _followerType;
            }                
        }

        protected virtual void Awake()
        {
            // Starting stopped makes the subclasses' Update return early until MoveOut.
            IsStopped = true;

            CachedTransform = GetComponent<Transform>();
            _audioSource = GetComponent<AudioSource>();

            GameController.RoundStarted += GameControllerOnRoundStarted;

            // While the component is disabled, Unity does not call Update at all. MoveOut enables
            // it again.
            enabled = false;
        }

        protected virtual void Update()
        {

        }

        protected virtual void OnDestroy()
        {
            // Owner is only set in MoveOut, so a follower that was never sent out has no dash
            // handler to remove.
            if(Owner != null)
            {
                Owner.OnDash -= OwnerOnDash;
            }

            GameController.RoundStarted -= GameControllerOnRoundStarted;
        }

        private void GameControllerOnRoundStarted()
        {
            // When no follower type is selected, no follower moves out this round.
            if(GameData.Followers.SelectedFollowerType.Value.HasValue)
            {
                if(GameData.Followers.SelectedFollowerType.Value == FollowerType)
                {
                    MoveOut();
                }
            }
        }

        public virtual void ResetPosition()
        {

        }

        public virtual void MoveOut()
        {
            enabled = true;
            Owner = GameController.PlayerCharacter;
            // Each call adds one dash handler, and OnDestroy removes one.
            Owner.OnDash += OwnerOnDash;
            
            IsFollowing = true;
            IsStopped = false;
        }

        protected virtual void OwnerOnDash()
        {
            // Dashes before MoveOut are ignored. After it, a dash clears IsStopped.
            if (!IsFollowing)
                return;

            IsStopped = false;

        }

        public virtual void Attack(Monster monster)
        {
            // The sound and the camera shake happen even for a null or dead monster; only the
            // damage is skipped.
            if (!GameData.Settings.IsSoundsTurnedOff)
                _audioSource.PlayOneShot(_hitSound);

            if (monster != null && !monster.IsDead)
            {
                monster.ReceiveDamage(this.gameObject, Player.Weapons.WeaponType.None, _damage, true);
            }

            CameraScript.Shake();
        }
    }
}
