// Stand-in for UnityEngine's Material, MaterialPropertyBlock and Shader (Unity engine): shader property values kept and read back, no rendering.
using System.Collections.Generic;

namespace UnityEngine
{
    // Property values by shader property id (see Shader.PropertyToID).
    internal sealed class ShaderProperties
    {
        private readonly Dictionary<int, object> values = new Dictionary<int, object>();

        internal ShaderProperties Copy()
        {
            var copy = new ShaderProperties();
            copy.CopyFrom(this);
            return copy;
        }

        internal void CopyFrom(ShaderProperties other)
        {
            values.Clear();
            foreach (var pair in other.values)
            {
                values[pair.Key] = pair.Value;
            }
        }

        internal bool IsEmpty => values.Count == 0;
        internal void Clear() => values.Clear();
        internal bool Has(int id) => values.ContainsKey(id);
        internal void Set(int id, object value) => values[id] = value;

        internal float GetFloat(int id)
        {
            values.TryGetValue(id, out var v);
            return v switch
            {
                float f => f,
                int i => i,
                _ => 0f,
            };
        }

        internal Color GetColor(int id)
        {
            values.TryGetValue(id, out var v);
            return v switch
            {
                Color c => c,
                Vector4 w => new Color(w.x, w.y, w.z, w.w),
                _ => Color.white,
            };
        }

        internal Vector4 GetVector(int id)
        {
            values.TryGetValue(id, out var v);
            return v switch
            {
                Vector4 w => w,
                Color c => new Vector4(c.r, c.g, c.b, c.a),
                _ => new Vector4(0f, 0f, 0f, 0f),
            };
        }

        internal Texture GetTexture(int id)
        {
            values.TryGetValue(id, out var v);
            return v as Texture;
        }
    }

    public class Shader : Object
    {
        private static readonly IdTable propertyIds = new IdTable(1);
        private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        private static readonly ShaderProperties globals = new ShaderProperties();
        private static readonly HashSet<string> globalKeywords = new HashSet<string>();

        private Shader()
        {
        }

        /// <summary>
        /// Fixed in this stub. Unity reads the queue from the shader's tags and reports whether the
        /// shader can run on the current hardware.
        /// </summary>
        public int renderQueue => 2000;
        public bool isSupported => true;

        // Every name is found (there are no shader assets here); the same name gives the same shader.
        public static Shader Find(string name)
        {
            lock (found)
            {
                if (!found.TryGetValue(name ?? "", out var shader) || shader == null)
                {
                    shader = new Shader { name = name ?? "" };
                    found[name ?? ""] = shader;
                }
                return shader;
            }
        }

        public static int PropertyToID(string name) => propertyIds.IdOf(name);

        internal static string NameOfProperty(int id) => propertyIds.NameOf(id);

        public static void SetGlobalFloat(string name, float value) => globals.Set(PropertyToID(name), value);
        public static void SetGlobalFloat(int nameID, float value) => globals.Set(nameID, value);
        public static float GetGlobalFloat(string name) => globals.GetFloat(PropertyToID(name));
        public static float GetGlobalFloat(int nameID) => globals.GetFloat(nameID);
        public static void SetGlobalInt(string name, int value) => globals.Set(PropertyToID(name), value);
        public static void SetGlobalInt(int nameID, int value) => globals.Set(nameID, value);
        public static int GetGlobalInt(string name) => (int)globals.GetFloat(PropertyToID(name));
        public static int GetGlobalInt(int nameID) => (int)globals.GetFloat(nameID);
        public static void SetGlobalColor(string name, Color value) => globals.Set(PropertyToID(name), value);
        public static void SetGlobalColor(int nameID, Color value) => globals.Set(nameID, value);
        public static Color GetGlobalColor(string name) => globals.GetColor(PropertyToID(name));
        public static Color GetGlobalColor(int nameID) => globals.GetColor(nameID);
        public static void SetGlobalVector(string name, Vector4 value) => globals.Set(PropertyToID(name), value);
        public static void SetGlobalVector(int nameID, Vector4 value) => globals.Set(nameID, value);
        public static Vector4 GetGlobalVector(string name) => globals.GetVector(PropertyToID(name));
        public static Vector4 GetGlobalVector(int nameID) => globals.GetVector(nameID);
        public static void SetGlobalTexture(string name, Texture value) => globals.Set(PropertyToID(name), value);
        public static void SetGlobalTexture(int nameID, Texture value) => globals.Set(nameID, value);
        public static Texture GetGlobalTexture(string name) => globals.GetTexture(PropertyToID(name));
        public static Texture GetGlobalTexture(int nameID) => globals.GetTexture(nameID);

        public static void EnableKeyword(string keyword)
        {
            lock (globalKeywords)
            {
                globalKeywords.Add(keyword);
            }
        }

        public static void DisableKeyword(string keyword)
        {
            lock (globalKeywords)
            {
                globalKeywords.Remove(keyword);
            }
        }

        public static bool IsKeywordEnabled(string keyword)
        {
            lock (globalKeywords)
            {
                return globalKeywords.Contains(keyword);
            }
        }
    }

    public class Material : Object
    {
        private static readonly int ColorId = Shader.PropertyToID("_Color");
        private static readonly int MainTexId = Shader.PropertyToID("_MainTex");

        // Values live in a holder that knows its material, so a field-by-field clone of a material
        // gets its own copy on first use instead of sharing the original's values.
        private sealed class State
        {
            public Material owner;
            public ShaderProperties properties = new ShaderProperties();
            public HashSet<string> keywords = new HashSet<string>();

            public State CopyFor(Material material)
            {
                return new State
                {
                    owner = material,
                    properties = properties.Copy(),
                    keywords = new HashSet<string>(keywords),
                };
            }
        }

        private State state;
        private Shader shaderValue;
        private int renderQueueValue = -1;

        // The renderer that made this material as its own instance (Renderer.material).
        internal Renderer instanceOwner;

        private Material()
        {
        }

        public Material(Shader shader)
        {
            state = new State { owner = this };
            shaderValue = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            state = source != null ? source.S.CopyFor(this) : new State { owner = this };
            if (source != null)
            {
                shaderValue = source.shaderValue;
                renderQueueValue = source.renderQueueValue;
                name = source.name;
            }
        }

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

        public Shader shader
        {
            get => shaderValue;
            set => shaderValue = value;
        }

        public int renderQueue
        {
            get => renderQueueValue >= 0 ? renderQueueValue : (shaderValue != null ? shaderValue.renderQueue : 2000);
            set => renderQueueValue = value;
        }

        /// <summary>
        /// Always the _Color property here. Unity uses the property the shader marks as its main
        /// color and falls back to _Color.
        /// </summary>
        public Color color
        {
            get => GetColor(ColorId);
            set => SetColor(ColorId, value);
        }

        /// <summary>
        /// Always the _MainTex property here. Unity uses the property the shader marks as its main
        /// texture and falls back to _MainTex.
        /// </summary>
        public Texture mainTexture
        {
            get => GetTexture(MainTexId);
            set => SetTexture(MainTexId, value);
        }

        public Vector2 mainTextureOffset
        {
            get => GetTextureOffset(MainTexId);
            set => SetTextureOffset(MainTexId, value);
        }

        public Vector2 mainTextureScale
        {
            get => GetTextureScale(MainTexId);
            set => SetTextureScale(MainTexId, value);
        }

        public string[] shaderKeywords
        {
            get => new List<string>(S.keywords).ToArray();
            set
            {
                S.keywords.Clear();
                foreach (var keyword in value ?? new string[0])
                {
                    S.keywords.Add(keyword);
                }
            }
        }

        public bool HasProperty(string name) => HasProperty(Shader.PropertyToID(name));
        /// <summary>
        /// Unity answers from the shader's declared properties. Here only values set on this
        /// material count, plus _Color and _MainTex, so a property that was never set gives false.
        /// </summary>
        public bool HasProperty(int nameID) => S.properties.Has(nameID) || nameID == ColorId || nameID == MainTexId;

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => S.properties.Set(nameID, value);
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => S.properties.GetFloat(nameID);
        public void SetInt(string name, int value) => SetInt(Shader.PropertyToID(name), value);
        public void SetInt(int nameID, int value) => S.properties.Set(nameID, value);
        public int GetInt(string name) => GetInt(Shader.PropertyToID(name));
        public int GetInt(int nameID) => (int)S.properties.GetFloat(nameID);
        public void SetInteger(string name, int value) => SetInt(name, value);
        public void SetInteger(int nameID, int value) => SetInt(nameID, value);
        public int GetInteger(string name) => GetInt(name);
        public int GetInteger(int nameID) => GetInt(nameID);
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => S.properties.Set(nameID, value);
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int nameID) => S.properties.GetColor(nameID);
        public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);
        public void SetVector(int nameID, Vector4 value) => S.properties.Set(nameID, value);
        public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));
        public Vector4 GetVector(int nameID) => S.properties.GetVector(nameID);
        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
        public void SetTexture(int nameID, Texture value) => S.properties.Set(nameID, value);
        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));
        public Texture GetTexture(int nameID) => S.properties.GetTexture(nameID);

        // Offset and scale are kept as Unity keeps them: in the "<texture>_ST" vector (scale xy, offset zw).
        public void SetTextureOffset(string name, Vector2 value) => SetTextureOffset(Shader.PropertyToID(name), value);

        public void SetTextureOffset(int nameID, Vector2 value)
        {
            var st = TextureST(nameID, out int stId);
            S.properties.Set(stId, new Vector4(st.x, st.y, value.x, value.y));
        }

        public Vector2 GetTextureOffset(string name) => GetTextureOffset(Shader.PropertyToID(name));

        public Vector2 GetTextureOffset(int nameID)
        {
            var st = TextureST(nameID, out _);
            return new Vector2(st.z, st.w);
        }

        public void SetTextureScale(string name, Vector2 value) => SetTextureScale(Shader.PropertyToID(name), value);

        public void SetTextureScale(int nameID, Vector2 value)
        {
            var st = TextureST(nameID, out int stId);
            S.properties.Set(stId, new Vector4(value.x, value.y, st.z, st.w));
        }

        public Vector2 GetTextureScale(string name) => GetTextureScale(Shader.PropertyToID(name));

        public Vector2 GetTextureScale(int nameID)
        {
            var st = TextureST(nameID, out _);
            return new Vector2(st.x, st.y);
        }

        private Vector4 TextureST(int nameID, out int stId)
        {
            stId = Shader.PropertyToID((Shader.NameOfProperty(nameID) ?? nameID.ToString()) + "_ST");
            return S.properties.Has(stId) ? S.properties.GetVector(stId) : new Vector4(1f, 1f, 0f, 0f);
        }

        public void EnableKeyword(string keyword) => S.keywords.Add(keyword);
        public void DisableKeyword(string keyword) => S.keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => S.keywords.Contains(keyword);

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat != null)
            {
                S.properties.CopyFrom(mat.S.properties);
            }
        }
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly ShaderProperties properties = new ShaderProperties();

        public bool isEmpty => properties.IsEmpty;
        public void Clear() => properties.Clear();

        public bool HasProperty(string name) => properties.Has(Shader.PropertyToID(name));
        public bool HasProperty(int nameID) => properties.Has(nameID);
        public void SetFloat(string name, float value) => properties.Set(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => properties.Set(nameID, value);
        public float GetFloat(string name) => properties.GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => properties.GetFloat(nameID);
        public void SetInt(string name, int value) => properties.Set(Shader.PropertyToID(name), value);
        public void SetInt(int nameID, int value) => properties.Set(nameID, value);
        public int GetInt(string name) => (int)properties.GetFloat(Shader.PropertyToID(name));
        public int GetInt(int nameID) => (int)properties.GetFloat(nameID);
        public void SetColor(string name, Color value) => properties.Set(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => properties.Set(nameID, value);
        public Color GetColor(string name) => properties.GetColor(Shader.PropertyToID(name));
        public Color GetColor(int nameID) => properties.GetColor(nameID);
        public void SetVector(string name, Vector4 value) => properties.Set(Shader.PropertyToID(name), value);
        public void SetVector(int nameID, Vector4 value) => properties.Set(nameID, value);
        public Vector4 GetVector(string name) => properties.GetVector(Shader.PropertyToID(name));
        public Vector4 GetVector(int nameID) => properties.GetVector(nameID);
        public void SetTexture(string name, Texture value) => properties.Set(Shader.PropertyToID(name), value);
        public void SetTexture(int nameID, Texture value) => properties.Set(nameID, value);
        public Texture GetTexture(string name) => properties.GetTexture(Shader.PropertyToID(name));
        public Texture GetTexture(int nameID) => properties.GetTexture(nameID);
    }
}
