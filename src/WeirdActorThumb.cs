/*
 * Counts matching hits on any of several hurt components. Each hit below CountToHurt plays a bark.
 * Reaching it resets the count and deals 1000 Default damage to HuangLaoBing at its centre. A
 * ground event resets the count, barking first if more than two hits had landed. Subscriptions
 * made in Awake are undone in OnDestroy.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class WeirdActorThumb : MonoBehaviour
{
    public ActorComponentHurt[] HurtActors;

    public DamageTypeMask DamageTypeMask;

    public int CountToHurt = 8;
    private int _counter;

    private void Awake()
    {
        EventChannelBus.Lib.OnHlbGotGround.AddListener(OnHlbGotGround);
        foreach (var hurtActor in HurtActors)
        {
            hurtActor.OnGetHurt += HandleGetHurt;
        }
    }

    private void OnDestroy()
    {
        EventChannelBus.Lib.OnHlbGotGround.RemoveListener(OnHlbGotGround);
        foreach (var hurtActor in HurtActors)
        {
            hurtActor.OnGetHurt -= HandleGetHurt;
        }
    }

    private void HandleGetHurt(HitHurtEventData eventData)
    {
        if (!DamageTypeMaskTool.Check(eventData.DamageType, DamageTypeMask))
        {
            return;
        }
        // One counter is shared by all HurtActors, so hits on different parts add up.
        _counter++;
        if (_counter >= CountToHurt)
        {
            _counter = 0;
            var hlb = BattleLogic.Instance.HuangLaoBing;
            // The contact direction comes from the hit receiver's right axis.
            var hitData = HitHurtEventData.Create()
                .SetDamage(1000, DamageType.Default)
                .SetContact(hlb.CenterPosition, eventData.Receiver.transform.right);
            hlb.AcHurt.ManuallyGetHurt(hitData);
        }
        else
        {
            // The first hit uses its own line; later hits pass the count, which is 2 through 7
            // with the default CountToHurt of 8.
            if (_counter == 1)
            {
                BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_stompthumb0");
            }
            else
            {
                BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_stompthumb1", _counter);
            }
        }
    }

    private void OnHlbGotGround(EventChannelSO eventChannelSO)
    {
        if (_counter > 2)
        {
            BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_stompthumbover");
        }
        // Reset on every landing, whether or not the bark played.
        _counter = 0;
    }
}
