// Stand-in plumbing for UnityEngine's animators, particle systems and constraints (Unity engine): runs their per-frame work from the Engine loop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal interface IEngineTicked
    {
        void EngineTick();
    }

    // Components that advance with time register here; after each frame (after LateUpdate) they are
    // brought up to date, fire their callbacks and drop out once destroyed.
    internal static class RenderTicker
    {
        private static readonly List<IEngineTicked> items = new List<IEngineTicked>();
        private static readonly HashSet<IEngineTicked> known = new HashSet<IEngineTicked>();

        internal static void Add(IEngineTicked item)
        {
            if (!known.Add(item))
            {
                return;
            }
            items.Add(item);
            Engine.AfterFrame -= Tick;
            Engine.AfterFrame += Tick;
        }

        internal static void Remove(IEngineTicked item)
        {
            if (known.Remove(item))
            {
                items.Remove(item);
            }
        }

        private static void Tick()
        {
            foreach (var item in items.ToArray())
            {
                if ((Object)item == null)
                {
                    Remove(item);
                    continue;
                }
                try
                {
                    item.EngineTick();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    // Names and ids shared by Shader.PropertyToID, Animator.StringToHash and SortingLayer.
    internal static class NameIds
    {
        private static readonly object gate = new object();
        private static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();
        private static readonly uint[] crcTable = BuildCrcTable();

        internal static int Crc32(string s)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(s ?? ""))
            {
                crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return (int)~crc;
        }

        internal static int HashAndRemember(string name)
        {
            int hash = Crc32(name);
            lock (gate)
            {
                hashNames[hash] = name ?? "";
            }
            return hash;
        }

        internal static string NameOfHash(int hash)
        {
            lock (gate)
            {
                return hashNames.TryGetValue(hash, out var name) ? name : null;
            }
        }

        private static uint[] BuildCrcTable()
        {
            var table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                table[i] = c;
            }
            return table;
        }
    }

    // A sequential id per name, both ways (for shader property ids and sorting layer ids).
    internal sealed class IdTable
    {
        private readonly object gate = new object();
        private readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private readonly List<string> names = new List<string>();
        private readonly int first;

        internal IdTable(int first, params string[] preset)
        {
            this.first = first;
            foreach (var name in preset)
            {
                IdOf(name);
            }
        }

        internal int IdOf(string name)
        {
            name ??= "";
            lock (gate)
            {
                if (!ids.TryGetValue(name, out int id))
                {
                    id = first + names.Count;
                    ids[name] = id;
                    names.Add(name);
                }
                return id;
            }
        }

        internal string NameOf(int id)
        {
            lock (gate)
            {
                int index = id - first;
                return index >= 0 && index < names.Count ? names[index] : null;
            }
        }
    }
}
