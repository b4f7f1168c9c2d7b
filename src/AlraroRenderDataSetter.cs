/*
 * Lets designers list named float, color and vector shader properties with base values, and lets
 * other scripts scale each one at runtime by name through SetRuntimeMultiplier. The value pushed
 * to the shader is Value times RuntimeMultiplier. In renderer mode the values go into a
 * MaterialPropertyBlock applied in OnWillRenderObject, leaving the shared material untouched. In
 * UGUI mode Init gives the graphic its own copy of DefaultMaterialForUgui, and LateUpdate writes
 * into that copy. Awake must run before any Set or Get call, because the name lookups are filled
 * only there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[DisallowMultipleComponent]
public class AlraroRenderDataSetter : MonoBehaviour
{
    /// <summary>
    /// Read by Init to choose which target to create, and by LateUpdate and OnWillRenderObject to
    /// choose which of them writes values.
    /// </summary>
    [Header("目标是renderer还是ugui组件")]
    public bool RendererModeOrUguiMode = true;

    private Renderer _renderer;
    public Renderer Renderer => _renderer;
    private Material _materialOnUgui;
    public Material MaterialOnUgui => _materialOnUgui;
    public Material DefaultMaterialForUgui;

    [Header("Properties:")]
    public List<FloatProperty> FloatProperties;

    public List<ColorProperty> ColorProperties;
    public List<VectorProperty> VectorProperties;

    #region Awake

    private void Awake()
    {
        // Init runs first so that null lists are replaced by empty ones before they are iterated.
        Init();
        foreach (var prop in FloatProperties)
        {
            // Dictionary.Add throws ArgumentException on a repeated name, so names must be unique
            // within each list. Entries added to the lists after Awake cannot be reached by name.
            _floatPropertyDic.Add(prop.PropertyName, prop);
        }

        foreach (var prop in ColorProperties)
        {
            _colorPropertyDic.Add(prop.PropertyName, prop);
        }

        foreach (var prop in VectorProperties)
        {
            _vectorPropertyDic.Add(prop.PropertyName, prop);
        }
    }

    public void Init()
    {
        if (RendererModeOrUguiMode)
        {
            _renderer = GetComponent<Renderer>();
            _materialProperty = new MaterialPropertyBlock();
        }
        else
        {
            var uguiGraphic = GetComponent<MaskableGraphic>();

            // Copying the material keeps per-object values out of the shared asset, and DontSave
            // keeps the copy out of saved scenes. Each Init call instantiates a new copy.
            var material = Instantiate(DefaultMaterialForUgui);
            material.hideFlags = HideFlags.DontSave;

            uguiGraphic.material = material;
            _materialOnUgui = material;
        }

        if (FloatProperties == null)
        {
            FloatProperties = new List<FloatProperty>();
        }

        if (ColorProperties == null)
        {
            ColorProperties = new List<ColorProperty>();
        }

        if (VectorProperties == null)
        {
            VectorProperties = new List<VectorProperty>();
        }
    }

    #endregion

    private Dictionary<string, FloatProperty> _floatPropertyDic = new Dictionary<string, FloatProperty>();
    private Dictionary<string, ColorProperty> _colorPropertyDic = new Dictionary<string, ColorProperty>();
    private Dictionary<string, VectorProperty> _vectorPropertyDic = new Dictionary<string, VectorProperty>();


    #region Getter Setter

    public bool GetRuntimeMultiplier(string propertyName, out Color c)
    {
        // On a miss, false is returned and the out value is the neutral multiplier white; the
        // float overload yields 0 instead.
        c = Color.white;
        if (_colorPropertyDic.TryGetValue(propertyName, out var value))
        {
            c = value.RuntimeMultiplier;
            return true;
        }

        return false;
    }

    public void SetRuntimeMultiplier(string propertyName, Color c)
    {
        // Unknown names are ignored without error. The stored entry is the same object the list
        // holds, so the next render or LateUpdate picks up the change.
        if (_colorPropertyDic.TryGetValue(propertyName, out var value))
        {
            value.RuntimeMultiplier = c;
        }
    }

    public bool GetRuntimeMultiplier(string propertyName, out Vector4 c)
    {
        c = Vector4.one;
        if (_vectorPropertyDic.TryGetValue(propertyName, out var value))
        {
            c = value.RuntimeMultiplier;
            return true;
        }

        return false;
    }

    public void SetRuntimeMultiplier(string propertyName, Vector4 c)
    {
        if (_vectorPropertyDic.TryGetValue(propertyName, out var value))
        {
            value.RuntimeMultiplier = c;
        }
    }

    public bool GetRuntimeMultiplier(string propertyName, out float f)
    {
        f = 0f;
        if (_floatPropertyDic.TryGetValue(propertyName, out var value))
        {
            f = value.RuntimeMultiplier;
            return true;
        }

        return false;
    }

    public void SetRuntimeMultiplier(string propertyName, float f)
    {
        if (_floatPropertyDic.TryGetValue(propertyName, out var value))
        {
            value.RuntimeMultiplier = f;
        }
    }


    #endregion

    #region LateUpdate

    private void LateUpdate()
    {
        if (RendererModeOrUguiMode)
        {
            return;
        }

        foreach (var prop in FloatProperties)
        {
            _materialOnUgui.SetFloat(prop.PropertyName, prop.Value * prop.RuntimeMultiplier);
        }

        foreach (var prop in ColorProperties)
        {
            // Color multiplication is per channel: a white multiplier leaves Value unchanged, and
            // Color(1, 0.5, 0.5, 1) halves green and blue.
            _materialOnUgui.SetColor(prop.PropertyName, prop.Value * prop.RuntimeMultiplier);
        }

        foreach (var prop in VectorProperties)
        {
            // Scaled per component, e.g. a Value of (2, 4, 6, 8) times (0.5, 1, 1, 0) gives (1, 4,
            // 6, 0).
            var vector = new Vector4(prop.Value.x * prop.RuntimeMultiplier.x, prop.Value.y * prop.RuntimeMultiplier.y,
                prop.Value.z * prop.RuntimeMultiplier.z, prop.Value.w * prop.RuntimeMultiplier.w);
            _materialOnUgui.SetVector(prop.PropertyName, vector);
        }
    }

    [System.Serializable]
    public class FloatProperty
    {
        public string PropertyName;
        public float Value;
        /// <summary>
        /// A property rather than a field, so Unity does not serialize it; it starts at 1 after
        /// every load and exists only for runtime scaling.
        /// </summary>
        public float RuntimeMultiplier { get; set; } = 1f;
    }

    [System.Serializable]
    public class ColorProperty
    {
        public string PropertyName;
        public Color Value;
        public Color RuntimeMultiplier { get; set; } = Color.white;
    }

    [System.Serializable]
    public class VectorProperty
    {
        public string PropertyName;
        public Vector4 Value;
        public Vector4 RuntimeMultiplier { get; set; } = Vector4.one;
    }

    #endregion

    #region OverrideSrpOnWillRenderObject

    private MaterialPropertyBlock _materialProperty;

    private void OnWillRenderObject()
    {
        if (!RendererModeOrUguiMode)
        {
            return;
        }

        // Reading the current block first keeps values already stored in it; the block is written
        // back only after all three lists are applied.
        _renderer.GetPropertyBlock(_materialProperty);

        foreach (var prop in FloatProperties)
        {
            _materialProperty.SetFloat(prop.PropertyName, prop.Value * prop.RuntimeMultiplier);
        }

        foreach (var prop in ColorProperties)
        {
            _materialProperty.SetColor(prop.PropertyName, prop.Value * prop.RuntimeMultiplier);
        }

        foreach (var prop in VectorProperties)
        {
            var vector = new Vector4(prop.Value.x * prop.RuntimeMultiplier.x, prop.Value.y * prop.RuntimeMultiplier.y,
                prop.Value.z * prop.RuntimeMultiplier.z, prop.Value.w * prop.RuntimeMultiplier.w);
            _materialProperty.SetVector(prop.PropertyName, vector);
        }

        _renderer.SetPropertyBlock(_materialProperty);
    }

    #endregion
}
