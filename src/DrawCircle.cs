/*
 * Wraps a LineRenderer that starts hidden. Every frame it scrolls the texture and applies Alpha to
 * a white colour. It can lay out an evenly spaced circle or set two endpoints.
 */
using System;
using UnityEngine;
using Color = UnityEngine.Color;
using Random = UnityEngine.Random;
using ALRARO;

public class DrawCircle : MonoBehaviour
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
        // Time × AnimationSpeed is taken modulo 1; e.g. time 2.5 at speed 1.5 gives 3.75 % 1 =
        // 0.75.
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

    public void Draw(Vector3 origin, float radius)
    {
        const float curveAngle = 360;
        float anglePerSegment = curveAngle / Resolution;

        int count = 0;

        for (int i = 0; i < Resolution; i++)
        {
            Vector3 v = Vector3.right;

            // Points step by 360 / Resolution degrees about the z axis, starting from +x;
            // Resolution 4 gives right, up, left and down.
            v = Quaternion.Euler(i * anglePerSegment * Vector3.forward) * v;

            // _points was sized from Resolution in Awake, so Draw expects Resolution to be
            // unchanged since then.
            _points[i] = origin + radius * v;
            count++;
        }

        _lineRenderer.positionCount = count;
        for (int i = 0; i < count; i++)
        {
            _lineRenderer.SetPosition(i, _points[i]);
        }
    }

    public void DrawTwoPointLine(Vector2 p0, Vector2 p1)
    {
        // Writes indices 0 and 1 only, so positionCount must already be at least 2.
        _lineRenderer.SetPosition(0, p0);
        _lineRenderer.SetPosition(1, p1);
    }
}
