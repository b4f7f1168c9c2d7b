/*
 * Forwards each hurt event raised on this created actor to its owner's NanShou component, so the
 * owner's gauge and HP drive the NP gain.
 */
using UnityEngine;

public class ActorComponentNpSpell : MonoBehaviour
{
    private ActorComponentCreatable _acCreatable;
    private ALRARO.VeldaRia.ActorComponentHurt _acHurt;

    void Awake()
    {
        _acCreatable = GetComponent<ActorComponentCreatable>();
        
        _acHurt = GetComponent<ALRARO.VeldaRia.ActorComponentHurt>();
        _acHurt.OnGetHurt += OnGetHurt;
    }

    private void OnGetHurt(ALRARO.VeldaRia.HitHurtEventData eventdata)
    {
        // The owner is read on every hurt and is not null-checked.
        ActorComponentNanShou npComp = _acCreatable.Owner.GetComponent<ActorComponentNanShou>();
        //子弹打到敌人，给施法者加Np
        if (npComp)
            npComp.NanShouLogic(eventdata);
    }
}
