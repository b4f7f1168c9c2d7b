/*
 * Counts hits of a matching damage type on this actor's hurt component. The count decays by 0.5
 * per second. Once it exceeds BarkHurtThreshold, it is halved, a bark plays and the lantern event
 * fires.
 */
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class WeirdActorLantern : MonoBehaviour
{
    public DamageTypeMask DamageTypeMask;

    private ActorComponentHurt _acHurt;

    private float _hurtCounter;
    private const float HurtCounterDecreaseSpeed = 0.5f;

    public string HlbBarkKey = "bark_hlb_stomplantern";
    public float BarkHurtThreshold = 6;

    private void Awake()
    {
        _acHurt = GetComponent<ActorComponentHurt>();
        _acHurt.OnGetHurt += OnGetHurt;
    }

    private void OnGetHurt(HitHurtEventData eventdata)
    {
        if (!DamageTypeMaskTool.Check(eventdata.DamageType, DamageTypeMask))
        {
            return;
        }
        _hurtCounter++;
        if (_hurtCounter > BarkHurtThreshold)
        {
            // With threshold 6, a quick seventh hit makes 7, which is halved to 3.5, so about four
            // more fast hits trigger again.
            _hurtCounter /= 2;

            BarkSystem.Instance.Bark("huanglaobing", HlbBarkKey);
            EventChannelBus.Lib.OnHlbLantern.Trigger();
        }
    }

    private void Update()
    {
        if (_hurtCounter > 0)
        {
            // The check runs before the subtraction, so the counter can end slightly below zero.
            _hurtCounter -= WbtTree.GeneralDeltaTime * HurtCounterDecreaseSpeed;
        }
    }
}
