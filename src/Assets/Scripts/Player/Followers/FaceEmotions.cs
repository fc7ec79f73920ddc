/*
 * Cycles a follower's face between the default look and a random custom emotion every 1 to 3
 * seconds, and shows sadness while the owner is dead. The loop works by having
 * CoroutinesHolder.AfterSeconds schedule UpdateEmotion again each time it runs. The pending call
 * is kept in _switchEmotionCoroutinePointer so that death and destruction can stop it. Died and
 * Revived are static events, and only those for the follower's Owner are acted on.
 */
using Assets.Scripts.Services;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Player.Followers
{
    [RequireComponent(typeof(Follower))]
    public class FaceEmotions : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _customEmotions;
        [SerializeField]
        private GameObject _sadness;
        [SerializeField]
        private GameObject _default;
        
        private Follower _follower;

        /// <summary>
        /// Handle of the pending timed call, shared by the scheduling call and both Stop calls.
        /// </summary>
        private IEnumerator _switchEmotionCoroutinePointer;

        private void Awake()
        {
            _follower = this.GetComponent<Follower>();

            CharacterController.Died += CharacterControllerOnDied;
            CharacterController.Revived += CharacterControllerOnRevived;

            UpdateEmotion();
        }

        private void OnDestroy()
        {
            CharacterController.Died -= CharacterControllerOnDied;
            CharacterController.Revived -= CharacterControllerOnRevived;

            CoroutinesHolder.Stop(ref _switchEmotionCoroutinePointer);
        }

        private void CharacterControllerOnRevived(CharacterController characterController)
        {
            // Reacts to the owner's revive only, and restarts the loop.
            if (characterController != _follower.Owner)
                return;
            // Sadness is hidden before the loop restarts. UpdateEmotion then toggles based on
            // whatever _default currently shows.
            _sadness.SetActive(false);

            UpdateEmotion();
        }

        private void CharacterControllerOnDied(CharacterController characterController)
        {
            if (characterController == _follower.Owner)
            {
                CoroutinesHolder.Stop(ref _switchEmotionCoroutinePointer);

                // Death leaves _default as it was. If the default face was active, the revive
                // shows a custom emotion next; otherwise it shows the default.
                foreach(var emotion in _customEmotions)
                {
                    emotion.gameObject.SetActive(false);
                }
                _sadness.SetActive(true);
            }
        }

        private void UpdateEmotion()
        {
            // With an empty _customEmotions array the default face stays shown, and the loop only
            // reschedules itself.
            if(_default.activeSelf)
            {
                if (_customEmotions.Length > 0)
                {
                    _default.SetActive(false);
                    // The integer overload of Random.Range excludes the maximum, so the index runs
                    // from 0 to Length - 1.
                    _customEmotions[UnityEngine.Random.Range(0, _customEmotions.Length)].SetActive(true);
                }
            }
            else
            {
                foreach(var emotion in _customEmotions)
                {
                    emotion.gameObject.SetActive(false);
                }

                _default.SetActive(true);
            }

            // The float overload of Random.Range includes both ends, so each switch waits between
            // 1 and 3 seconds.
            CoroutinesHolder.AfterSeconds(ref _switchEmotionCoroutinePointer, UnityEngine.Random.Range(1f, 3f), UpdateEmotion);
        }
    }
}
