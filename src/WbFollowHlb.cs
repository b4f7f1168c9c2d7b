/*
 * Each frame, points the actor's left stick toward HuangLaoBing's transform, which is looked up
 * again on every enable. The stick value is unit length, so the actor always pushes at full tilt;
 * it is zero when the two positions coincide.
 */
using UnityEngine;
using ActorComponentMovement = ALRARO.VeldaRia.ActorComponentMovement;
using BattleLogic = ALRARO.VeldaRia.BattleLogic;

public class WbFollowHlb : MonoBehaviour
{
    private ActorComponentGamepad _gamepad;
    private ActorComponentMovement _movement;
    private Transform _hlbTrans;

    private void Awake()
    {
        var brain = GetComponent<ActorComponentBrain>();
        _movement = brain.AcMovement;
        _gamepad = brain.AcGamepad;
    }

    private void OnEnable()
    {
        _hlbTrans = BattleLogic.Instance.HuangLaoBing.transform;
    }

    private void Update()
    {
        Vector2 myPos = _movement.Position;
        Vector2 toHlb = (Vector2)_hlbTrans.position - myPos;
        _gamepad.LeftStick = toHlb.normalized;
    }
}
