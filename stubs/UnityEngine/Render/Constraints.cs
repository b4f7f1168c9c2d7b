// Stand-in for UnityEngine.Animations' ParentConstraint and PositionConstraint (Unity engine): the constrained transform follows its sources after each frame.
using System.Collections.Generic;

namespace UnityEngine.Animations
{
    public struct ConstraintSource
    {
        public Transform sourceTransform { get; set; }
        public float weight { get; set; }
    }

    public abstract class ConstraintBase : Behaviour, IEngineTicked
    {
        // Sources and offsets sit in a holder that knows its constraint, so a clone made field by
        // field gets its own lists on first use.
        private protected sealed class Sources
        {
            public ConstraintBase owner;
            public List<ConstraintSource> items = new List<ConstraintSource>();
            public List<Vector3> translationOffsets = new List<Vector3>();
            public List<Vector3> rotationOffsets = new List<Vector3>();

            public Sources CopyFor(ConstraintBase constraint)
            {
                return new Sources
                {
                    owner = constraint,
                    items = new List<ConstraintSource>(items),
                    translationOffsets = new List<Vector3>(translationOffsets),
                    rotationOffsets = new List<Vector3>(rotationOffsets),
                };
            }
        }

        private Sources sources;

        private protected Sources S
        {
            get
            {
                if (sources == null)
                {
                    sources = new Sources { owner = this };
                }
                else if (sources.owner != (object)this)
                {
                    sources = sources.CopyFor(this);
                }
                RenderTicker.Add(this);
                return sources;
            }
        }

        public bool constraintActive { get; set; }
        public bool locked { get; set; }
        public float weight { get; set; } = 1f;
        public int sourceCount => S.items.Count;

        public int AddSource(ConstraintSource source)
        {
            S.items.Add(source);
            S.translationOffsets.Add(Vector3.zero);
            S.rotationOffsets.Add(Vector3.zero);
            return S.items.Count - 1;
        }

        public void RemoveSource(int index)
        {
            if (index < 0 || index >= S.items.Count)
            {
                return;
            }
            S.items.RemoveAt(index);
            S.translationOffsets.RemoveAt(index);
            S.rotationOffsets.RemoveAt(index);
        }

        public ConstraintSource GetSource(int index) => S.items[index];

        public void SetSource(int index, ConstraintSource source) => S.items[index] = source;

        public void GetSources(List<ConstraintSource> sources)
        {
            sources.Clear();
            sources.AddRange(S.items);
        }

        public void SetSources(List<ConstraintSource> sources)
        {
            S.items.Clear();
            S.translationOffsets.Clear();
            S.rotationOffsets.Clear();
            foreach (var source in sources)
            {
                AddSource(source);
            }
        }

        void IEngineTicked.EngineTick()
        {
            if (constraintActive && enabled && gameObject.activeInHierarchy && weight > 0f)
            {
                Apply();
            }
        }

        internal abstract void Apply();

        internal override void OnEngineAttach()
        {
            base.OnEngineAttach();
            RenderTicker.Add(this);
        }

        internal override void OnEngineDestroy()
        {
            RenderTicker.Remove(this);
            base.OnEngineDestroy();
        }
    }

    // Moves the object to the weighted mean of its sources' positions, plus translationOffset.
    public class PositionConstraint : ConstraintBase
    {
        public Vector3 translationOffset { get; set; }
        public Vector3 translationAtRest { get; set; }

        internal override void Apply()
        {
            Vector3 sum = Vector3.zero;
            float total = 0f;
            foreach (var source in S.items)
            {
                if (source.sourceTransform != null && source.weight > 0f)
                {
                    sum += source.sourceTransform.position * source.weight;
                    total += source.weight;
                }
            }
            Vector3 target = total > 0f ? sum / total + translationOffset : translationAtRest;
            transform.position = Vector3.Lerp(transform.position, target, Mathf.Clamp01(weight));
        }
    }

    // Moves and turns the object as if it were a child of its sources: each source's offsets are
    // in that source's space (translation turned by the source's rotation).
    public class ParentConstraint : ConstraintBase
    {
        public void SetTranslationOffset(int index, Vector3 value) => S.translationOffsets[index] = value;
        public Vector3 GetTranslationOffset(int index) => S.translationOffsets[index];
        public void SetRotationOffset(int index, Vector3 value) => S.rotationOffsets[index] = value;
        public Vector3 GetRotationOffset(int index) => S.rotationOffsets[index];

        internal override void Apply()
        {
            var s = S;
            Vector3 position = Vector3.zero;
            Quaternion rotation = Quaternion.identity;
            float total = 0f;
            for (int i = 0; i < s.items.Count; i++)
            {
                var source = s.items[i];
                if (source.sourceTransform == null || source.weight <= 0f)
                {
                    continue;
                }
                var t = source.sourceTransform;
                Vector3 p = t.position + t.rotation * s.translationOffsets[i];
                Quaternion r = t.rotation * Quaternion.Euler(s.rotationOffsets[i]);
                total += source.weight;
                position += p * source.weight;
                rotation = total == source.weight ? r : Quaternion.Slerp(rotation, r, source.weight / total);
            }
            // When no source carries weight, this stub leaves the transform where it is. Unity
            // instead moves the object to its at-rest translation and rotation.
            if (total <= 0f)
            {
                return;
            }
            float w = Mathf.Clamp01(weight);
            transform.position = Vector3.Lerp(transform.position, position / total, w);
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, w);
        }
    }
}
