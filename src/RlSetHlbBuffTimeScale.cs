using UnityEngine;
using ALRARO.VeldaRia;

/// <summary>
/// Acts as a buff handler: while the buff carrying this component ticks, it keeps setting
/// TargetBuff's time scale on the player character to a pulled value, and on removal resets that
/// time scale to 1.
/// </summary>
public class RlSetHlbBuffTimeScale : MonoBehaviour, IBuffTickHandler, IBuffRemoveHandler
{
    public StaticDataBuff TargetBuff;
    public FlowInput2<float> OverrideTimeScale;
    
    public void OnBuffTick(RuntimeBuff instance, float deltaTime)
    {
        HuangLaoBing hlb = BattleLogic.Instance.HuangLaoBing;
        if (hlb.AcBuff.TryGetBuff(TargetBuff, out RuntimeBuff buff))
        {
            // Pulled again on every tick, so a changing input takes effect the next tick; nothing
            // happens while the character lacks TargetBuff.
            buff.TimeScale = OverrideTimeScale.Pull();
        }
    }

    public void OnBuffRemove(RuntimeBuff instance)
    {
        HuangLaoBing hlb = BattleLogic.Instance.HuangLaoBing;
        if (hlb.AcBuff.TryGetBuff(TargetBuff, out RuntimeBuff buff))
        {
            // Restores normal speed only if TargetBuff is still present when this handler's buff
            // is removed.
            buff.TimeScale = 1f;
        }
    }
}
