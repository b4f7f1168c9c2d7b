/*
 * A LineRenderer wrapper that starts hidden, scrolls its texture by time × AnimationSpeed and
 * applies Alpha to white each frame. Draw sets the first two positions.
 */
using UnityEngine;
using Color = UnityEngine.Color;
using ALRARO;

public class DrawLine : MonoBehaviour
{
    static readonly int MainTex = Shader.PropertyToID("_MainTex");
    public int Resolution = 10;
    public float AnimationSpeed = 1;

    public float Alpha = 0f;


    private LineRenderer _lineRenderer;
    private Material _lineMaterial;
    private Vector3[] _points;
    private Color _color;

    void Awake()
    {
        TryGetComponent(out _lineRenderer);

        _points = new Vector3[Resolution];
        _color = Color.white;
        _lineMaterial = _lineRenderer.material;
        Hide();
    }

    public void Update()
    {
        _lineMaterial.SetTextureOffset(MainTex,
            new Vector2(WbtTree.GeneralTimeSinceLoad * AnimationSpeed % 1, 0)
        );

        _color.a = Alpha;
        _lineMaterial.color = _color;
    }

    public void Show()
    {
        _lineRenderer.enabled = true;
    }

    public void Hide()
    {
        _lineRenderer.enabled = false;
    }

    public void Draw(Vector2 p0, Vector2 p1)
    {
        // Only indices 0 and 1 are written, so the renderer's positionCount must already be at
        // least 2.
        _lineRenderer.SetPosition(0, p0);
        _lineRenderer.SetPosition(1, p1);
    }
}
