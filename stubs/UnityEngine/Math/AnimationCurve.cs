// Stand-in for the Unity engine type UnityEngine.AnimationCurve.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        Keyframe[] m_Curve;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public AnimationCurve() : this(new Keyframe[0])
        {
        }

        public Keyframe[] keys
        {
            get => (Keyframe[])m_Curve.Clone();
            set
            {
                m_Curve = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(m_Curve, (p, q) => p.time.CompareTo(q.time));
            }
        }

        public int length => m_Curve.Length;

        public Keyframe this[int index] => m_Curve[index];

        public float Evaluate(float time)
        {
            int n = m_Curve.Length;
            if (n == 0)
                return 0f;
            if (time <= m_Curve[0].time)
                return m_Curve[0].value;
            if (time >= m_Curve[n - 1].time)
                return m_Curve[n - 1].value;
            int i = 0;
            while (time >= m_Curve[i + 1].time)
                i++;
            Keyframe k0 = m_Curve[i], k1 = m_Curve[i + 1];
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
                return k0.value;
            float dt = k1.time - k0.time;
            float s = (time - k0.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value
                + (s3 - 2f * s2 + s) * dt * k0.outTangent
                + (3f * s2 - 2f * s3) * k1.value
                + (s3 - s2) * dt * k1.inTangent;
        }
    }
}
