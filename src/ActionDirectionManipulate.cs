/*
 * On entry, rotates Dir by DeltaAngle degrees about the z axis, writes the result to StoreDir and
 * finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using ALRARO.VeldaRia;

[ActionCategory("Common")]
public class ActionDirectionManipulate : FsmStateAction
{
    [UIHint(UIHint.Variable)]
    public FsmVector2 Dir;
    public FsmFloat DeltaAngle;
    
    [UIHint(UIHint.Variable)]
    public FsmVector2 StoreDir;
    
    public override void OnEnter()
    {
        Vector2 originDir = Dir.Value;
        // Positive angles turn counter-clockwise, so (1,0) rotated by 90 gives (0,1).
        Vector2 newDir = Quaternion.Euler(0, 0, DeltaAngle.Value) * originDir;
        StoreDir.Value = newDir;

        Finish();
    }
}
