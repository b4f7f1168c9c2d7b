/*
 * Draws a predicted ballistic path with a LineRenderer and feeds its material's time, alpha,
 * progress and ambient colour every frame. Predict samples the path, and Show or Hide toggle the
 * renderer.
 */
using UnityEngine;
using ALRARO;

public class PredictLine : MonoBehaviour
{
    public int Resolution = 10;
    public float PredictTime = 1f;
    
    private LineRenderer _lineRenderer;
    private Material _lineMaterial;
    private Vector3[] _points;
    
    public float AlphaMultiplier = 1;
    public float Progress01 = 0.5f;
    public float MaxProgress = 10;
    
    private static readonly int ShaderPropertyCustomTime = Shader.PropertyToID("_CustomTime");
    private static readonly int ShaderPropertyAlphaMultiplier = Shader.PropertyToID("_AlphaMultiplier");
    private static readonly int ShaderPropertyProgress = Shader.PropertyToID("_Progress");
    private static readonly int ShaderPropertyForeColor = Shader.PropertyToID("_ForeColor");
    private void Awake()
    {
        // A LineRenderer must be on the same object, since it is used with no null check.
        TryGetComponent(out _lineRenderer);
        // _points is sized once here, so Predict relies on Resolution keeping this value.
        _points = new Vector3[Resolution];

        // Reading .material gives this renderer its own material instance, so the per-frame shader
        // values do not touch other lines.
        _lineMaterial = _lineRenderer.material;

        Hide();
    }

    public void Update()
    {
        _lineMaterial.SetFloat(ShaderPropertyCustomTime, WbtTree.GeneralTimeSinceLoad);
        _lineMaterial.SetFloat(ShaderPropertyAlphaMultiplier, AlphaMultiplier);
        // The shader receives the 0 to 1 progress scaled by MaxProgress. The defaults give 0.5 ×
        // 10 = 5.
        _lineMaterial.SetFloat(ShaderPropertyProgress, Progress01 * MaxProgress );
        var currentAmbientColor = AlraroInkGlobal.Instance.GetCurrentAmbientColor(AmbientColorType.PredictLine);
        _lineMaterial.SetColor(ShaderPropertyForeColor, currentAmbientColor);
    }
    
    public void Show()
    {
        _lineRenderer.enabled = true;
    }

    public void Hide()
    {
        _lineRenderer.enabled = false;
    }
    
    public void Predict(Vector3 origin, Vector3 velocity, float gravity)
    {
        // In world space the points are offset by origin. Otherwise the object is moved to origin
        // and the points stay relative to it.
        Vector3 xyPos = Vector3.zero;

        if (_lineRenderer.useWorldSpace)
        {
            xyPos = origin;
        }
        else
        {
            transform.position = origin;
        }
        
        var interval = PredictTime / Resolution;
        for (int i = 0; i < Resolution; i++)
        {
            var t = i * interval;
            var x = velocity.x * t;
            // This is constant-acceleration motion, with gravity applied along y with its own
            // sign, so pulling downward needs a negative value. With PredictTime 1 and Resolution
            // 10, t runs from 0 to 0.9, and the last sample falls one interval short of
            // PredictTime.
            var y = velocity.y * t + 0.5f * gravity * t * t;
            _points[i] = new Vector3(x, y) + xyPos;
        }

        _lineRenderer.positionCount = Resolution;
        for (int i = 0; i < Resolution; i++)
        {
            _lineRenderer.SetPosition(i, _points[i]);
        }
    }
}
