/*
 * Keeps a Cinemachine virtual camera framing weighted targets. Each Update it drops destroyed
 * targets and smooths the orthographic size toward the largest per-axis distance of the zoom
 * targets from their weighted centre. It then moves a hidden follow object to the weighted centre
 * of the pan targets, which include the mouse pointer. The protagonist is looked up every frame
 * until found, then added to both lists, and the pan centre is clamped to stay within the current
 * size of it on each axis.
 */
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using ALRARO.VeldaRia;

/// <summary>
/// 自动调整相机，起始游戏时直接加入一个 cam，放在主角物体的下面
/// zoom 规定时会缩到可视范围内
/// pan 角色会在可视范围内尽量处于 cam 中心
/// </summary>
public class CameraAutoZoom : MonoBehaviour
{
    public List<TransformWithWeight> ZoomTargets = null!;

    [Header("Zoom")]
    public float InitialZoom = 6;

    public float MinSize = 7;
    public float MaxSize = 9;
    public float ZoomDamping = 1f;

    [Header("Pan")]
    public Transform MustInclude = null!; // 必须包含的点，在这里就是主角

    public List<TransformWithWeight> PanTargets = null!;

    [Header("VeldaRia Config")]
    public float PointerWeight = 0.2f;
    public float ProtagonistWeight = 1f;

    [SerializeField] private ProtagonistFinder Finder;

    private CinemachineVirtualCamera _vCam;
    private Camera _mainCamera;

    private Transform _mousePointer;
    private Transform _followTarget;
    private float _zoomSize;
    private float _currentZoomRate;

    private void Awake()
    {
        TryGetComponent(out _vCam);
        _mainCamera = Camera.main;

        // 鼠标位置
        GameObject mousePointerObj = new GameObject("Mouse Pointer");
        // Both helper objects are children of this object, and the camera follows _followTarget
        // rather than any target directly.
        mousePointerObj.transform.SetParent(transform);
        _mousePointer = mousePointerObj.transform;

        // follow target
        GameObject followTargetObj = new GameObject("Follow Target");
        followTargetObj.transform.SetParent(transform);
        _followTarget = followTargetObj.transform;
    }

    private void Start()
    {
        _zoomSize = InitialZoom;
        _vCam.Follow = _followTarget;
        ZoomTargets ??= new List<TransformWithWeight>();
        // The mouse pointer is added below only to the pan list, so it pulls the view but never
        // affects the zoom.
        PanTargets ??= new List<TransformWithWeight>();

        // 追加鼠标位置影响 cam 的 pan
        PanTargets.Add(new TransformWithWeight(_mousePointer, PointerWeight));
    }

    private void OnDrawGizmos()
    {
        if (_followTarget)
        {
            Gizmos.DrawWireSphere(_followTarget.position, 1f);
            if (MustInclude)
            {
                Gizmos.DrawWireCube(MustInclude.position, new Vector3(_zoomSize * 2, _zoomSize * 2, _zoomSize * 2));
            }
        }
    }

    private void Update()
    {
        if (!Finder.Protagonist)
        {
            Finder.TryFindProtagonist(out Finder.Protagonist);

            if (Finder.Protagonist)
            {
                InitProtagonist(Finder.Protagonist);
            }
        }

        _mousePointer.transform.position = HyInputManager.CurrentMouseWorldPos;
        // Unity's null check also matches destroyed transforms, so these entries are dropped
        // before any position is read.
        ZoomTargets.RemoveAll((TransformWithWeight target) => { return target.Transform == null; }); // 防止 destroyed object 残留
        PanTargets.RemoveAll((TransformWithWeight target) => { return target.Transform == null; });

        // Zoom
        if (ZoomTargets.Count > 0)
        {
            Vector3 centerOfMass = CenterOfMass(ZoomTargets);

            float maxDist = 0;
            foreach (var target in ZoomTargets)
            {
                Vector3 pos = target.Transform.position;
                float xOffset = Mathf.Abs(pos.x - centerOfMass.x);
                float yOffset = Mathf.Abs(pos.y - centerOfMass.y);
                // The offset is the larger of the x and y distances, then the larger of that and
                // the running value, then clamped. E.g. with MinSize 7 and MaxSize 9, offsets 3
                // then 12 give 7 then 9.
                float offset = xOffset > yOffset ? xOffset : yOffset;
                offset = offset > maxDist ? offset : maxDist;

                maxDist = Mathf.Clamp(offset, MinSize, MaxSize);
            }


            // Zoom runs before pan, so the clamp below uses this frame's size.
            _zoomSize = Mathf.SmoothDamp(_zoomSize, maxDist, ref _currentZoomRate, ZoomDamping);
            _vCam.m_Lens.OrthographicSize = _zoomSize;
        }

        // Pan
        if (PanTargets.Count > 0)
        {
            Vector3 centerOfMass = CenterOfMass(PanTargets);
            if (MustInclude) // 保证必须包含的对象一直保留在视野内
            {
                Vector3 mustP = MustInclude.position;
                // Clamping each axis to ±_zoomSize around MustInclude keeps the centre inside the
                // square drawn in OnDrawGizmos.
                centerOfMass.x = Mathf.Clamp(centerOfMass.x, mustP.x - _zoomSize, mustP.x + _zoomSize);
                centerOfMass.y = Mathf.Clamp(centerOfMass.y, mustP.y - _zoomSize, mustP.y + _zoomSize);
            }

            _followTarget.position = centerOfMass;
        }
    }

    private void InitProtagonist(Transform protagonist)
    {
        MustInclude = protagonist;
        PanTargets.Add(new TransformWithWeight(protagonist, ProtagonistWeight));
        ZoomTargets.Add(new TransformWithWeight(protagonist, ProtagonistWeight));
    }

    private Vector3 CenterOfMass(List<TransformWithWeight> points)
    {
        float totalWeight = 0;
        Vector3 deltaSum = Vector3.zero;
        foreach (var targetWithWeight in points)
        {
            deltaSum += targetWithWeight.Transform.position * targetWithWeight.Weight;
            totalWeight += targetWithWeight.Weight;
        }

        // Weighted average of positions; e.g. weights 1 and 0.2 at x 0 and 10 give 2 / 1.2 ≈ 1.67.
        return deltaSum / totalWeight;
    }
}

[System.Serializable]
public class ProtagonistFinder
{
    public Transform Protagonist;

    public void TryFindProtagonist(out Transform transform)
    {
        try
        {
            // Any exception while reaching the protagonist yields null, so the caller simply tries
            // again next frame.
            transform = BattleLogic.Instance.HuangLaoBing.transform;
        }
        catch
        {
            transform = null;
        }
    }
}

[System.Serializable]
public struct TransformWithWeight
{
    public Transform Transform;
    /// <summary>
    /// The range limits only the inspector; the constructor stores any weight as given.
    /// </summary>
    [Range(0, 1)] public float Weight;

    public TransformWithWeight(Transform transform, float weight = 1.0f)
    {
        Transform = transform;
        Weight = weight;
    }
}
