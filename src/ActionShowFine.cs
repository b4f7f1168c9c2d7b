/*
 * On entering the state, calls Fine on the owner's presentation component, which is fetched in
 * Awake during play, then finishes.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class ActionShowFine : HutongGames.PlayMaker.FsmStateAction
{
    private ActorComponentPresentation _acPresentation;

    public override void Awake()
    {
        if (Application.isPlaying)
        {
            _acPresentation = Owner.GetComponent<ActorComponentPresentation>();
        }
    }

    public override void OnEnter()
    {
        _acPresentation.Fine();
        Finish();
    }
}
