/*
 * Each frame, sends OnOutside to Target when Position is past a boundary and Direction still
 * points further past it. It checks the left and right edges and the top and bottom edges as
 * enabled. At most one event is sent per frame, and with no Finish call it keeps checking until
 * the state exits.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class ActionIsOutside : FsmStateAction
{
    //==============输入===================
    public FsmVector2 Direction;
    public FsmVector2 Position;
    
    public bool CheckHorizontal;
    
    [HideIf(nameof(HideWhenNotCheckHorizontal))]
    public FsmFloat BoundaryLeft;
    [HideIf(nameof(HideWhenNotCheckHorizontal))]
    public FsmFloat BoundaryRight;
    
    public bool CheckVertical;
    
    [HideIf(nameof(HideWhenNotCheckVertical))]
    public FsmFloat BoundaryTop;
    [HideIf(nameof(HideWhenNotCheckVertical))]
    public FsmFloat BoundaryBottom;
    
    //==============输出===================
    [RequiredField]
    public FsmEvent OnOutside;
    public FsmEventTarget Target;

    public override void OnUpdate()
    {
        if (CheckHorizontal)
        {
            // A side counts only while moving toward it: x = 12 past a BoundaryRight of 10 fires
            // with Direction.x = 1, but not with -1 or 0.
            if (Direction.Value.x > 0 && Position.Value.x > BoundaryRight.Value)
            {
                Fsm.Event(Target, OnOutside);
                return;
            }

            if (Direction.Value.x < 0 && Position.Value.x < BoundaryLeft.Value)
            {
                Fsm.Event(Target, OnOutside);
                return;
            }
        }

        // Vertical checks run only if no horizontal event fired this frame, since each hit
        // returns.
        if (CheckVertical)
        {
            if (Direction.Value.y > 0 && Position.Value.y > BoundaryTop.Value)
            {
                Fsm.Event(Target, OnOutside);
                return;
            }

            if (Direction.Value.y < 0 && Position.Value.y < BoundaryBottom.Value)
            {
                Fsm.Event(Target, OnOutside);
                return;
            }
        }
    }

    public bool HideWhenNotCheckHorizontal()
    {
        return !CheckHorizontal;
    }

    public bool HideWhenNotCheckVertical()
    {
        return !CheckVertical;
    }
}
