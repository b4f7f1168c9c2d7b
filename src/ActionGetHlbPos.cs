/*
 * Copies HuangLaoBing's center position into whichever of Pos, PosX and PosY are bound. It does
 * this once on entry, or every frame when EveryFrame is set, in which case the action never
 * finishes by itself.
 */
using HutongGames.PlayMaker;
using ALRARO.VeldaRia;

public class ActionGetHlbPos : FsmStateAction
{
    [UIHint(UIHint.Variable)]
    public FsmVector2 Pos;
    
    [UIHint(UIHint.Variable)]
    public FsmFloat PosX;
    
    [UIHint(UIHint.Variable)]
    public FsmFloat PosY;
    
    public bool EveryFrame;

    public override void OnEnter()
    {
        GetPos();

        if (!EveryFrame)
        {
            Finish();
        }
    }

    public override void OnUpdate()
    {
        if (EveryFrame)
        {
            GetPos();
        }
    }

    private void GetPos()
    {
        // Unbound outputs are skipped, so any mix of the vector and its components can be read.
        if (!Pos.IsNone)
        {
            Pos.Value = BattleLogic.Instance.HuangLaoBing.CenterPosition;
        }

        if (!PosX.IsNone)
        {
            PosX.Value = BattleLogic.Instance.HuangLaoBing.CenterPosition.x;
        }

        if (!PosY.IsNone)
        {
            PosY.Value = BattleLogic.Instance.HuangLaoBing.CenterPosition.y;
        }
    }
}
