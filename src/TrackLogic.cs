/*
 * Picks an enemy for its owner to home in on and reports the direction to it each time Execute is
 * called. It scans hurt boxes within SearchRadius, skipping the player's own hurt box and enemies
 * that are not receiving damage, and takes the first one within FanHalfAngle of the facing
 * direction. The target is kept between calls until it moves beyond twice the radius or leaves the
 * fan. An optional line renderer draws to the target, and its tint eases in and out.
 */
using System;
using UnityEngine;

public class TrackLogic : MonoBehaviour
{
    public LineRenderer Line;
    public float SearchRadius = 8f;
    public float FanHalfAngle = 30f;
    public float DirChangeSpeed = 1f;
    
    private const int COLLISION_BUFFER = 16;
    /// <summary>
    /// The fixed buffer avoids allocation, so only the first 16 hurt boxes found are considered.
    /// </summary>
    private readonly Collider2D[] _overlapResult = new Collider2D[COLLISION_BUFFER];

    private ActorComponentBase _trackTarget;
    private ALRARO.VeldaRia.ActorComponentMovement _acMovement;
    private AlraroRenderDataSetter _lineSetter;
    private Color _lineColor = Color.clear;

    private void Awake()
    {
        TryGetComponent(out _acMovement);
        if (Line)
        {
            _lineSetter = Line.GetComponent<AlraroRenderDataSetter>();
        }
    }

    public void Execute(Action<Vector2> onTrackTarget)
    {
        Vector2 dir = Vector2.zero;
        int found = Physics2D.OverlapCircleNonAlloc(transform.position, SearchRadius, _overlapResult, (int)HyLayer.LayerMask_HurtBox);
        for (int i = 0; i < found; i++)
        {
            Collider2D col = _overlapResult[i];
            col.TryGetComponent(out ALRARO.VeldaRia.HurtBox hurt);
            if (!hurt)
            {
                Debug.LogError("找不到 HurtBox " + col.name);
            }

            ALRARO.VeldaRia.HuangLaoBing bing = ALRARO.VeldaRia.BattleLogic.Instance.HuangLaoBing;
            // The player character's own hurt box is skipped so that it is never tracked.
            if (hurt.AcHurt == bing.AcHurt)
            {
                continue;
            }

            if (hurt.AcHurt.AcBase.ActorType != ActorType.Enemy || hurt.ReceiveDamage == false)
            {
                continue;
            }

            dir = hurt.AcHurt.AcBase.EffectSocket.position - transform.position;
            dir.Normalize();
            // The angle is measured against transform.right, so the fan points along the local x
            // axis. With the default of 30, a target up to 30 degrees off either side qualifies.
            if (Vector2.Angle(dir, transform.right) < FanHalfAngle)
            {
                _trackTarget = hurt.AcHurt.AcBase;
                break;
            }
        }

        // The held target is rechecked on every call. With the default radius of 8, it is dropped
        // beyond 16 units, which is looser than the search circle, so a target drifting just
        // outside the circle is still followed.
        if (_trackTarget)
        {
            dir = _trackTarget.EffectSocket.position - transform.position;
            if (dir.magnitude > SearchRadius * 2f)
            {
                _trackTarget = null;
            }
            else
            {
                dir.Normalize();
                if (Vector2.Angle(dir, transform.right) >= FanHalfAngle)
                {
                    _trackTarget = null;
                }
            }
        }

        if (_trackTarget)
        {
            // Here dir is normalized, and the callback runs only while a target is held.
            onTrackTarget.Invoke(dir);
        }

        if (Line)
        {
            LineLogic();
        }
    }

    private void LineLogic()
    {
        if (_trackTarget)
        {
            Line.SetPosition(0, transform.position);
            Line.SetPosition(1, _trackTarget.EffectSocket.position);
            
            Color lineColor = AlraroInkGlobal.Instance.GetCurrentAmbientColor(AmbientColorType.PredictLine);
            // Lerping with 10 times the delta time eases the colour toward the ambient
            // predict-line colour, covering about 16% of the gap per frame at 0.016 s frames.
            _lineColor = Color.Lerp(_lineColor, lineColor, 10f * ALRARO.WbtTree.GeneralDeltaTime);
        }
        else
        {
            // With no target, the line fades to transparent instead of being hidden, so it keeps
            // its last positions.
            _lineColor = Color.Lerp(_lineColor, Color.clear, 10f * ALRARO.WbtTree.GeneralDeltaTime);
        }
        _lineSetter.SetRuntimeMultiplier("_TintColor", _lineColor);
    }
}
