/*
 * Remaps Value in place from one range pair to another using a shared utility. The clamped variant
 * is used when Clamp is set. It runs once, or on every update.
 */
using HutongGames.PlayMaker;
namespace _VeldaRia.Scripts.FsmAction
{
    public class ActionFloatRemap : FsmStateAction
    {
	    [UIHint(UIHint.Variable)]
	    [RequiredField]
	    public FsmFloat Value;
	    public FsmFloat From1;
	    public FsmFloat To1;
	    public FsmFloat From2;
	    public FsmFloat To2;
	    public bool Clamp;
	    public bool EveryFrame;

	    public override void OnEnter()
	    {
		    if (!EveryFrame)
		    {
			    Remap();
			    Finish();
		    }
	    }

	    public override void OnUpdate()
	    {
		    if (EveryFrame)
		    {
			    Remap();
		    }
	    }

	    private void Remap()
	    {
		    // Input and output are the same variable, so with EveryFrame set each update remaps
		    // the previous update's result.
		    Value.Value = Clamp
			    ? EvroVel.Tool.Utility
				    .ClampRemap(Value.Value, From1.Value, To1.Value, From2.Value, To2.Value)
			    : EvroVel.Tool.Utility
				    .Remap(Value.Value, From1.Value, To1.Value, From2.Value, To2.Value);
	    }

    }
}
