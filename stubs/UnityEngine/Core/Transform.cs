// Stand-in for UnityEngine's Transform (Unity engine): hierarchy and local/world position, rotation and scale,
// no rendering.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;

        internal Transform()
        {
        }

        // RectTransform keeps its position as an anchored position, so the local position goes through this.
        internal virtual Vector3 LocalPos
        {
            get => localPos;
            set => localPos = value;
        }

        public Vector3 localPosition
        {
            get => LocalPos;
            set => LocalPos = value;
        }

        public Quaternion localRotation
        {
            get => localRot;
            set => localRot = value;
        }

        public Vector3 localScale
        {
            get => localScl;
            set => localScl = value;
        }

        public Vector3 position
        {
            get => parentRef == null ? LocalPos : parentRef.TransformPoint(LocalPos);
            set => LocalPos = parentRef == null ? value : parentRef.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentRef == null ? localRot : parentRef.rotation * localRot;
            set => localRot = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value;
        }

        public Vector3 lossyScale => parentRef == null ? localScl : Vector3.Scale(parentRef.lossyScale, localScl);

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRot.eulerAngles;
            set => localRot = Quaternion.Euler(value);
        }

        public Vector3 right
        {
            get => rotation * Vector3.right;
            set => rotation = Quaternion.FromToRotation(Vector3.right, value);
        }

        public Vector3 up
        {
            get => rotation * Vector3.up;
            set => rotation = Quaternion.FromToRotation(Vector3.up, value);
        }

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public Transform parent
        {
            get => parentRef;
            set => SetParent(value, true);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentRef != null)
                {
                    t = t.parentRef;
                }
                return t;
            }
        }

        public int childCount => children.Count;

        /// <summary>
        /// An index out of range throws the List's ArgumentOutOfRangeException here, while Unity
        /// throws a UnityException ("Transform child out of bounds").
        /// </summary>
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// This stub always returns 0 for a root transform, while Unity returns the root's place
        /// among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() => parentRef == null ? 0 : parentRef.children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            // A root transform is left where it is in this stub, while Unity reorders it among the
            // scene's root objects.
            if (parentRef == null)
            {
                return;
            }
            List<Transform> list = parentRef.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentRef || destroyed)
            {
                return;
            }
            if (p != null && p.IsChildOf(this))
            {
                Debug.LogError("Cannot make '" + name + "' a child of its own descendant '" + p.name + "'.");
                return;
            }
            GameObject go = gameObjectRef;
            bool wasActive = go.activeInHierarchy;
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            if (p == null)
            {
                go.sceneRef = go.scene;
            }
            AttachRaw(p);
            if (worldPositionStays)
            {
                rotation = worldRot;
                localScl = p == null ? worldScale : Divide(worldScale, p.lossyScale);
                position = worldPos;
            }
            if (wasActive != go.activeInHierarchy)
            {
                EngineLoop.ActiveChanged(go, !wasActive);
            }
        }

        // Re-links this transform under `p` without touching positions or running callbacks.
        internal void AttachRaw(Transform p)
        {
            parentRef?.children.Remove(this);
            parentRef = p;
            p?.children.Add(this);
        }

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray())
            {
                child.SetParent(null, true);
            }
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.parentRef)
            {
                if (t == parent)
                {
                    return true;
                }
            }
            return false;
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.children)
                {
                    if (child.gameObjectRef.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            for (Transform t = this; t != null; t = t.parentRef)
            {
                p = t.LocalPos + t.localRot * Vector3.Scale(t.localScl, p);
            }
            return p;
        }

        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentRef != null)
            {
                p = parentRef.InverseTransformPoint(p);
            }
            return Divide(Quaternion.Inverse(localRot) * (p - LocalPos), localScl);
        }

        public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public Vector3 TransformDirection(float x, float y, float z) => TransformDirection(new Vector3(x, y, z));

        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

        public Vector3 InverseTransformDirection(float x, float y, float z) => InverseTransformDirection(new Vector3(x, y, z));

        public Vector3 TransformVector(Vector3 v)
        {
            for (Transform t = this; t != null; t = t.parentRef)
            {
                v = t.localRot * Vector3.Scale(t.localScl, v);
            }
            return v;
        }

        public Vector3 TransformVector(float x, float y, float z) => TransformVector(new Vector3(x, y, z));

        public Vector3 InverseTransformVector(Vector3 v)
        {
            if (parentRef != null)
            {
                v = parentRef.InverseTransformVector(v);
            }
            return Divide(Quaternion.Inverse(localRot) * v, localScl);
        }

        public Vector3 InverseTransformVector(float x, float y, float z) => InverseTransformVector(new Vector3(x, y, z));

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.rotation = rotation;
            this.position = position;
        }

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }

        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);

        public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
            {
                localRot = localRot * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
        }

        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self)
            {
                localRot = localRot * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);

        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(dir, worldUp);
            }
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        internal static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }
    }
}
