// Stand-in for UnityEngine's LayerMask (Unity engine): a 32-bit layer mask and the layer name table.
// There are no project settings here: the table holds Unity's built-in layers, and a name it has not
// seen yet gets the next free index from 8 on, so every caller asking by name gets the same layer.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    [JsonObject(MemberSerialization.Fields)]
    public struct LayerMask
    {
        private const int FirstUserLayer = 8;

        private static readonly string[] s_Names = CreateTable();
        private static readonly object s_Lock = new object();

        [SerializeField]
        private int m_Mask;

        public int value
        {
            get => m_Mask;
            set => m_Mask = value;
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        private static string[] CreateTable()
        {
            string[] names = new string[32];
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = "";
            }
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= s_Names.Length)
            {
                return "";
            }
            lock (s_Lock)
            {
                return s_Names[layer];
            }
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            lock (s_Lock)
            {
                for (int i = 0; i < s_Names.Length; i++)
                {
                    if (s_Names[i] == layerName)
                    {
                        return i;
                    }
                }
                // Unity returns -1 for any name that is not set up in the project. Here the first
                // empty slot from FirstUserLayer on is claimed for the name instead, so GetMask
                // also registers new names. -1 comes back only once slots 8 to 31 are all taken.
                for (int i = FirstUserLayer; i < s_Names.Length; i++)
                {
                    if (s_Names[i].Length == 0)
                    {
                        s_Names[i] = layerName;
                        return i;
                    }
                }
                return -1;
            }
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
            {
                throw new ArgumentNullException(nameof(layerNames));
            }
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
