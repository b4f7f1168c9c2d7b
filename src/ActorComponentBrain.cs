/*
 * Gives a brain object on a child of an actor quick access to the actor's other components. Each
 * property looks its component up again on every access, with no caching. Every lookup goes
 * through AcBase, which is resolved from the direct parent's transform.
 */
using EvroVel.Tool;
using Random = UnityEngine.Random;
using UnityEngine;
using ALRARO.VeldaRia;

public class ActorComponentBrain : MonoBehaviour
{
    /// <summary>
    /// Requires this object to sit directly under the actor root. With no parent, this access and
    /// every property below throws.
    /// </summary>
    public ActorComponentBase AcBase => transform.parent.GetComponent<ActorComponentBase>();

    /// <summary>
    /// Each call does two GetComponent lookups (parent, then component), so frequent callers may
    /// want to keep the result in a local.
    /// </summary>
    public ActorComponentMovement AcMovement => AcBase.GetComponent<ActorComponentMovement>();
    public ActorComponentHurt AcHurt => AcBase.GetComponent<ActorComponentHurt>();
    public ActorComponentHp AcHp => AcBase.GetComponent<ActorComponentHp>();
    public ActorComponentEnemy AcEnemy => AcBase.GetComponent<ActorComponentEnemy>();
    public ActorComponentGamepad AcGamepad => AcBase.GetComponent<ActorComponentGamepad>();
    public ActorComponentClassicAnimation AcClassicAnimation => AcBase.GetComponent<ActorComponentClassicAnimation>();
    public ActorComponentSpineAnimation AcSpineAnimation => AcBase.GetComponent<ActorComponentSpineAnimation>();
    public ActorComponentCreateLogic AcCreateLogic => AcBase.GetComponent<ActorComponentCreateLogic>();
    public ActorComponentDamageHlb AcDamageHlb => AcBase.GetComponent<ActorComponentDamageHlb>();
    public _VeldaRia.Scripts.Alraro.ActorComponentGrabSubject AcGrabSubject
        => AcBase.GetComponent<_VeldaRia.Scripts.Alraro.ActorComponentGrabSubject>();

    public ActorComponentHit AcHit => AcBase.GetComponent<ActorComponentHit>();

    public ActorComponentCreatable AcCreatable => AcBase.GetComponent<ActorComponentCreatable>();
    
    public ActorComponentNanShou AcNanShou => AcBase.GetComponent<ActorComponentNanShou>();

    public void Awake()
    {
    }
}
