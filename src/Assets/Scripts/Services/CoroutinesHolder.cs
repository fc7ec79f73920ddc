using System;
using System.Collections;
using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.Services
{
    /// <summary>
    /// Runs delayed actions for objects that cannot run coroutines of their own. A pointer passed
    /// by ref lets the caller stop the pending action; starting a new one stops the old one.
    /// </summary>
    public class CoroutinesHolder : MonoSingleton<CoroutinesHolder>
    {
        public void AfterSeconds(float seconds, Action action)
        {
            StartCoroutine(AfterSecondsRoutine(seconds, action));
        }

        public static void AfterSeconds(ref IEnumerator pointer, float seconds, Action action)
        {
            Start(ref pointer, AfterSecondsRoutine(seconds, action));
        }

        public static void NextFrame(Action action)
        {
            Instance.StartCoroutine(NextFrameRoutine(action));
        }

        public static void Stop(ref IEnumerator pointer)
        {
            if (pointer != null)
            {
                Instance.StopCoroutine(pointer);
                pointer = null;
            }
        }

        /// <summary>
        /// Waits for the animation the animator starts now to play to its end.
        /// </summary>
        public static void AfterNewAnimationComplete(ref IEnumerator pointer, Animator animator, Action action)
        {
            Start(ref pointer, AnimationRoutine(animator, 1f, action));
        }

        /// <summary>
        /// Waits until the animation the animator starts now reaches the normalized time.
        /// </summary>
        public static void AfterNewAnimationComplete(Animator animator, float normalizedTime, Action action)
        {
            Instance.StartCoroutine(AnimationRoutine(animator, normalizedTime, action));
        }

        /// <summary>
        /// Turns the object off at once, or plays the animator's disappearance and turns the object
        /// off when it ends, unless Stop on the same pointer comes first.
        /// </summary>
        public static void Hide(ref IEnumerator pointer, GameObject target, Animator animator, bool immediately)
        {
            Stop(ref pointer);
            if (immediately)
            {
                target.SetActive(false);
                return;
            }
            animator.Play("Disappearance");
            AfterNewAnimationComplete(ref pointer, animator, () => target.SetActive(false));
        }

        private static void Start(ref IEnumerator pointer, IEnumerator routine)
        {
            Stop(ref pointer);
            pointer = routine;
            Instance.StartCoroutine(routine);
        }

        private static IEnumerator AfterSecondsRoutine(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action.SafeInvoke();
        }

        private static IEnumerator NextFrameRoutine(Action action)
        {
            yield return null;
            action.SafeInvoke();
        }

        private static IEnumerator AnimationRoutine(Animator animator, float normalizedTime, Action action)
        {
            // The new state takes effect on the next frame.
            yield return null;
            while (animator != null && animator.GetCurrentAnimatorStateInfo(0).normalizedTime < normalizedTime)
            {
                yield return null;
            }

            action.SafeInvoke();
        }
    }
}
