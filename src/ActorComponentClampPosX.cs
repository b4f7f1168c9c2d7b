/*
 * Clamps the actor's X position to the current stage bound each frame, treating the bound as
 * centred on X = 0 with half its width on each side; for example, a width of 20 keeps X between
 * -10 and 10.
 */
using EvroVel.Tool;
using UnityEngine;
using ALRARO.VeldaRia;

public class ActorComponentClampPosX : MonoBehaviour
{

    private ActorComponentMovement _acMovement;

    private void Awake()
    {
        _acMovement = GetComponent<ActorComponentMovement>();
    }

    private void Update()
    {
        var stageBound = BattleLogic.Instance.CurrentStageBound;
        var max = stageBound.size.x / 2;
        var min = -max;
        if (_acMovement.Position.x > max)
        {
            SetPosX(max);
        }
        if (_acMovement.Position.x < min)
        {
            SetPosX(min);
        }
    }

    private void SetPosX(float x)
    {
        // IsManuallyUpdatePosition is captured before SetPosition and written back afterwards, so
        // clamping leaves that mode as it was.
        var preV = _acMovement.Position;
        var isManu = _acMovement.IsManuallyUpdatePosition;
        preV.x = x;
        _acMovement.SetPosition(preV);
        _acMovement.IsManuallyUpdatePosition = isManu;
    }
}
