// Stand-in for Unity's UnityEngine.Animator and AnimationCurve: the animator records the state played (a state counts as finished 0.5 s later); curves really evaluate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        public const float StateLength = 0.5f;

        [NonSerialized] private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        [NonSerialized] private string _state;
        [NonSerialized] private float _playedAt;

        public float speed = 1f;

        public string CurrentState
        {
            get { return _state; }
        }

        public float StateTime
        {
            // Grows with Time.time whatever speed holds, since speed is stored but never applied
            // here, unlike Unity.
            get { return Time.time - _playedAt; }
        }

        public void Play(string stateName)
        {
            _state = stateName;
            _playedAt = Time.time;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // layerIndex is ignored, and the time is elapsed seconds over StateLength, never
            // clamped: 0.25 s after Play gives 0.5, and 1 s gives 2.
            return new AnimatorStateInfo(StateTime / StateLength);
        }

        public void SetBool(string name, bool value)
        {
            // Parameters are only stored; no transitions read them, unlike a Unity Animator
            // controller.
            _parameters[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            _parameters[name] = value;
        }
    }

    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(float normalizedTime)
        {
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; private set; }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys ?? new Keyframe[0];
            Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
        }

        public AnimationCurve() : this(new Keyframe[0])
        {
        }

        public int length
        {
            get { return keys.Length; }
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            var last = keys[keys.Length - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            int i = 0;
            while (time > keys[i + 1].time)
            {
                i++;
            }
            Keyframe a = keys[i], b = keys[i + 1];
            float dt = b.time - a.time;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
            {
                return a.value;
            }
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * a.outTangent * dt
                + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * b.inTangent * dt;
        }
    }
}
