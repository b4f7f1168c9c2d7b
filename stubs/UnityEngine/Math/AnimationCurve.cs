// Stand-in for UnityEngine's AnimationCurve and Keyframe (Unity engine): keys with tangents, Hermite evaluation.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    [JsonObject(MemberSerialization.Fields)]
    public struct Keyframe
    {
        [SerializeField]
        private float m_Time;
        [SerializeField]
        private float m_Value;
        [SerializeField]
        private float m_InTangent;
        [SerializeField]
        private float m_OutTangent;

        public Keyframe(float time, float value)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = 0f;
            m_OutTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
        }

        public float time
        {
            get => m_Time;
            set => m_Time = value;
        }

        public float value
        {
            get => m_Value;
            set => m_Value = value;
        }

        public float inTangent
        {
            get => m_InTangent;
            set => m_InTangent = value;
        }

        public float outTangent
        {
            get => m_OutTangent;
            set => m_OutTangent = value;
        }
    }

    [Serializable]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        [SerializeField]
        private Keyframe[] m_Keys;

        public AnimationCurve()
        {
            m_Keys = new Keyframe[0];
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get => (Keyframe[])Keys.Clone();
            set
            {
                Keyframe[] copy = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
                m_Keys = copy;
            }
        }

        private Keyframe[] Keys => m_Keys ?? (m_Keys = new Keyframe[0]);

        public int length => Keys.Length;

        public Keyframe this[int index] => Keys[index];

        public int AddKey(float time, float value)
        {
            int index = AddKey(new Keyframe(time, value));
            if (index >= 0)
            {
                SmoothTangents(index, 0f);
            }
            return index;
        }

        public int AddKey(Keyframe key)
        {
            List<Keyframe> list = new List<Keyframe>(Keys);
            int insertAt = list.Count;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].time == key.time)
                {
                    return -1;
                }
                if (list[i].time > key.time)
                {
                    insertAt = i;
                    break;
                }
            }
            list.Insert(insertAt, key);
            m_Keys = list.ToArray();
            return insertAt;
        }

        public int MoveKey(int index, Keyframe key)
        {
            // If another key already sits at key.time, AddKey returns -1 and the key taken out at
            // index is not put back, so the curve loses a key and MoveKey returns -1; Unity
            // instead keeps such a key at its old time.
            RemoveKey(index);
            int newIndex = AddKey(key);
            return newIndex;
        }

        public void RemoveKey(int index)
        {
            List<Keyframe> list = new List<Keyframe>(Keys);
            list.RemoveAt(index);
            m_Keys = list.ToArray();
        }

        public void ClearKeys()
        {
            m_Keys = new Keyframe[0];
        }

        // Tangents set to the slope between the neighbouring keys (flat at the ends).
        public void SmoothTangents(int index, float weight)
        {
            Keyframe[] k = Keys;
            if (index < 0 || index >= k.Length)
            {
                return;
            }
            // The weight argument is never read in this stub, unlike Unity, where it is the
            // smoothing weight applied to the key's tangents.
            float slope = 0f;
            if (index > 0 && index < k.Length - 1)
            {
                float dt = k[index + 1].time - k[index - 1].time;
                slope = dt != 0f ? (k[index + 1].value - k[index - 1].value) / dt : 0f;
            }
            k[index].inTangent = slope;
            k[index].outTangent = slope;
        }

        public float Evaluate(float time)
        {
            Keyframe[] k = Keys;
            if (k.Length == 0)
            {
                return 0f;
            }
            if (k.Length == 1 || time <= k[0].time)
            {
                return k[0].value;
            }
            Keyframe last = k[k.Length - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            int i = 0;
            while (i < k.Length - 2 && time >= k[i + 1].time)
            {
                i++;
            }
            Keyframe k0 = k[i];
            Keyframe k1 = k[i + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k1.value;
            }
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * k0.outTangent * dt + h01 * k1.value + h11 * k1.inTangent * dt;
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return Linear(timeStart, value, timeEnd, value);
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public bool Equals(AnimationCurve other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            Keyframe[] a = Keys;
            Keyframe[] b = other.Keys;
            if (a.Length != b.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (!a[i].Equals(b[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public override bool Equals(object o) => o is AnimationCurve c && Equals(c);

        public override int GetHashCode() => Keys.Length.GetHashCode();
    }
}
