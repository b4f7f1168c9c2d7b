// Stand-in for UnityEngine's Renderer, MeshRenderer, ParticleSystemRenderer and SortingLayer (Unity engine): values kept and read back, no drawing.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        // Materials and the property block sit in a holder that knows its renderer, so a clone made
        // field by field gets its own copies on first use.
        private sealed class State
        {
            public Renderer owner;
            public Material[] materials = new Material[0];
            public ShaderProperties block;

            public State CopyFor(Renderer renderer)
            {
                return new State
                {
                    owner = renderer,
                    materials = (Material[])materials.Clone(),
                    block = block?.Copy(),
                };
            }
        }

        private State state;
        private bool enabledValue = true;
        private int sortingOrderValue;
        private int sortingLayerIdValue;

        private State S
        {
            get
            {
                if (state == null)
                {
                    state = new State { owner = this };
                }
                else if (state.owner != (object)this)
                {
                    state = state.CopyFor(this);
                }
                return state;
            }
        }

        public bool enabled
        {
            get => enabledValue;
            set => enabledValue = value;
        }

        // No cameras cull here: a renderer is visible while it is enabled on an active object.
        public bool isVisible => enabledValue && gameObject != null && gameObject.activeInHierarchy;

        public int sortingOrder
        {
            get => sortingOrderValue;
            set => sortingOrderValue = value;
        }

        public int sortingLayerID
        {
            get => sortingLayerIdValue;
            set => sortingLayerIdValue = value;
        }

        public string sortingLayerName
        {
            get => SortingLayer.IDToName(sortingLayerIdValue);
            set => sortingLayerIdValue = SortingLayer.NameToID(value);
        }

        public Material sharedMaterial
        {
            get => S.materials.Length > 0 ? S.materials[0] : null;
            set
            {
                if (S.materials.Length == 0)
                {
                    S.materials = new Material[1];
                }
                S.materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])S.materials.Clone();
            set => S.materials = value != null ? (Material[])value.Clone() : new Material[0];
        }

        // Reading .material gives this renderer its own copy of its material, as in Unity.
        public Material material
        {
            get
            {
                if (S.materials.Length == 0)
                {
                    S.materials = new Material[1];
                }
                return OwnInstance(0);
            }
            set
            {
                sharedMaterial = value;
                if (value != null && value.instanceOwner == null)
                {
                    value.instanceOwner = this;
                }
            }
        }

        public Material[] materials
        {
            get
            {
                var result = new Material[S.materials.Length];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = OwnInstance(i);
                }
                return result;
            }
            set
            {
                sharedMaterials = value;
                foreach (var m in S.materials)
                {
                    if (m != null && m.instanceOwner == null)
                    {
                        m.instanceOwner = this;
                    }
                }
            }
        }

        private Material OwnInstance(int index)
        {
            var current = S.materials[index];
            if (current != null && current.instanceOwner == (object)this)
            {
                return current;
            }
            Material copy;
            if (current != null)
            {
                copy = new Material(current);
                copy.name = current.name + " (Instance)";
            }
            else
            {
                copy = new Material(Shader.Find(DefaultShaderName));
                copy.name = "Default-Material (Instance)";
            }
            copy.instanceOwner = this;
            S.materials[index] = copy;
            return copy;
        }

        internal virtual string DefaultShaderName => "Sprites/Default";

        public bool HasPropertyBlock() => S.block != null && !S.block.IsEmpty;

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            S.block = properties != null ? properties.properties.Copy() : null;
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            if (S.block == null)
            {
                dest.Clear();
            }
            else
            {
                dest.properties.CopyFrom(S.block);
            }
        }

        // World-space bounds: the local box of the kind of renderer, carried through the transform.
        public Bounds bounds
        {
            get
            {
                if (!TryGetLocalBounds(out var local, out bool worldSpace))
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                if (worldSpace)
                {
                    return local;
                }
                var min = local.min;
                var max = local.max;
                Bounds result = default;
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
                    var world = transform.TransformPoint(corner);
                    if (i == 0)
                    {
                        result = new Bounds(world, Vector3.zero);
                    }
                    else
                    {
                        result.Encapsulate(world);
                    }
                }
                return result;
            }
        }

        public Bounds localBounds => TryGetLocalBounds(out var local, out bool worldSpace) && !worldSpace ? local : new Bounds(Vector3.zero, Vector3.zero);

        internal virtual bool TryGetLocalBounds(out Bounds local, out bool worldSpace)
        {
            local = default;
            worldSpace = false;
            return false;
        }
    }

    /// <summary>
    /// TryGetLocalBounds is not overridden here, so bounds is a zero-size box at the transform
    /// position and localBounds is zero; Unity takes them from the mesh of the object's MeshFilter.
    /// </summary>
    public class MeshRenderer : Renderer
    {
        internal override string DefaultShaderName => "Standard";
    }

    public class ParticleSystemRenderer : Renderer
    {
        internal override string DefaultShaderName => "Particles/Standard Unlit";
    }

    public struct SortingLayer
    {
        // "Default" is 0, as in Unity; every other name gets its own id when first asked.
        private static readonly IdTable ids = new IdTable(0, "Default");

        /// <summary>
        /// Any name passed here gets a new id and from then on passes IsValid and IDToName; in
        /// Unity sorting layers come only from the project's Tags and Layers settings, and asking
        /// for an unknown name does not create one.
        /// </summary>
        public static int NameToID(string name) => ids.IdOf(name);

        public static string IDToName(int id) => ids.NameOf(id) ?? "";

        public static bool IsValid(int id) => ids.NameOf(id) != null;
    }
}
