/*
 * Keeps a bar object placed above its follow point every late update, at a height offset taken
 * once in Awake. While the combat event Neutral_Xzxt is active, the bar instead circles the follow
 * point at a distance equal to that offset. While Neutral_Jxxt is active, it is drawn four times
 * larger.
 */
using EvroVel.Tool;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO;

public class ActorBars : MonoBehaviour
{
    private float _upOffset;

    [FormerlySerializedAs("Follow")]
    public Transform OverrideFollow; 

    private float _angle;
    private ActorComponentBase _acBase;
    public float RotateSpeed=360;
    private float _rotateSpeed;

    private void Awake()
    {
        _acBase = transform.root.GetComponent<ActorComponentBase>();

        if (OverrideFollow)
        {
            // With an explicit follow target the offset is measured in world space; otherwise the
            // local y is used, which later serves as a world-space offset from the parent.
            _upOffset = transform.position.y - OverrideFollow.position.y;
        }
        else
        {
            _upOffset = transform.localPosition.y;
        }
    }

    private void OnEnable()
    {
        if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Neutral_Xzxt, true))
        {
            _angle = Random.Range(0, 360);
            // Integer Random.Range excludes 10, so it yields -10..9, and Mathf.Sign counts 0 as
            // positive, so each direction has ten of twenty outcomes.
            _rotateSpeed = Mathf.Sign(Random.Range(-10, 10)) * RotateSpeed;
        }
    }

    private void LateUpdate()
    {
        if (OverrideFollow)
        {
            transform.position = OverrideFollow.position + _upOffset * Vector3.up;
        }
        else
        {
            transform.position = transform.parent.position + _upOffset * Vector3.up;
        }

        // The rotation is reset each frame so the bar stays upright whatever the parent does.
        transform.rotation = Quaternion.Euler(0, 0, 0);


        if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Neutral_Xzxt, true))
        {
            _angle += _rotateSpeed * WbtTree.GeneralDeltaTime;
            var offset = _upOffset;
            // Example: _angle 90 turns Vector3.right into Vector3.up, so the bar sits straight
            // above the follow point. At 180 it sits on the left side.
            var dir = Quaternion.Euler(0, 0, _angle) * Vector3.right;
            // When no override is set, the orbit centres on the actor's effect socket, not on the
            // parent used above.
            Vector3 pos = (OverrideFollow ? OverrideFollow.position : _acBase.EffectSocket.position) +
                          dir * offset;

            transform.position = pos;
        }

        var target = transform;
        if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Neutral_Jxxt, true))
        {
            target.localScale = 4 * Vector3.one;
        }
        else
        {
            target.localScale = Vector3.one;
        }
    }
}
