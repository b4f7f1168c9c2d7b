/*
 * A hanging lantern on a 2D spring joint. Hits push its rigidbody by the hit's impact as an
 * impulse. A looping yoyo tween drives its _TintMultiplier after a random delay of 0.2–0.8 s.
 * Every frame, a line is aimed from the lantern toward the joint's connected body and stretched to
 * that distance.
 */
using DG.Tweening;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;
using static ALRARO.WbtTree;

public class Lantern : MonoBehaviour
{
    private ActorComponentHurt _acHurt;

    public AlraroRenderDataSetter LanternRendererSetter;

    public Transform Line;

    private SpringJoint2D _joint;

    private Rigidbody2D _rigid;

    private void Awake()
    {
        _rigid = GetComponent<Rigidbody2D>();
        _joint = GetComponent<SpringJoint2D>();
        _acHurt = GetComponent<ActorComponentHurt>();
        _acHurt.OnGetHurt += OnGetHurt;
    }

    private void OnGetHurt(HitHurtEventData eventdata)
    {
        _rigid.AddForce(eventdata.Impact, ForceMode2D.Impulse);
    }

    private void Start()
    {
        WbtDOTween.Float(ScaleType.General, 1f, 1.5f, 1f, f => { LanternRendererSetter.SetRuntimeMultiplier("_TintMultiplier", f); })
            .SetLoops(-1, LoopType.Yoyo).SetDelay(Random.Range(0.2f, .8f));
    }

    private void Update()
    {
        // For example, with the body 2 units straight above, Line.up becomes (0, 1) and its y
        // scale becomes 2.
        var offset = _joint.connectedBody.position - (Vector2)transform.position;
        Line.up = offset.normalized;
        Line.localScale = new Vector3(1f, offset.magnitude, 1f);
    }
}
