/*
 * Execute sets a lifetime override for every instance of one buff type in DataStoreBuff; Undo
 * removes that override.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlSetGlobalBuffLifeTime : MonoBehaviour
{
    public StaticDataBuff TargetBuff;
    public FlowInput2<float> OverrideLifeTime;
    
    public void Execute()
    {
        float lt = OverrideLifeTime.Pull();
        DataStoreBuff.SetLifeTimeOverride(TargetBuff, lt);
    }

    public void Undo()
    {
        DataStoreBuff.RemoveLifeTimeOverride(TargetBuff);
    }
}
