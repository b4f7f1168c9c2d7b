/*
 * While the buff ticks, adds a "Forehead" modifier to the defense multiplier attribute that ramps
 * from 0 to a cap over DefenceTime seconds. The cap is 100, or 150 with the ToughForehead perk.
 * The buff's effect shows the modifier as "+N" text and grows in size, then wobbles once the cap
 * is reached. When the buff times out, or when the HLB is hurt while this component is enabled, it
 * picks the nearest enemy within SearchRadius that has a hurt component. It then runs
 * CreateLogicToBeRun and hands that target to each created ForeheadController. Removing the buff
 * drops the modifier and hides the text.
 */
using System.Collections.Generic;
using System.Linq;
using EvroVel.Tool;
using TMPro;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;
public class RlForehead : MonoBehaviour, IBuffCreateHandler, IBuffAddHandler, IBuffRemoveHandler, IBuffTickHandler,
    IBuffTimeoutHandler
{
    /// <summary>
    /// Seconds needed to ramp from zero to the cap.
    /// </summary>
    private const float DefenceTime = 5.9f;
    private const float SearchRadius = 15;
    public CreateLogic CreateLogicToBeRun;

    private RuntimeAttribute _defenceAttr;
    private TextMeshPro _text;
    /// <summary>
    /// Kept as a float so per-frame gains below 1 add up instead of being lost when truncated to
    /// int.
    /// </summary>
    private float _defAdded;

    public void OnBuffCreate(RuntimeBuff instance)
    {
    }

    public void OnBuffAdd(RuntimeBuff instance)
    {
    }

    /// <summary>
    /// Only undoes the modifier if a tick has already fetched the attribute.
    /// </summary>
    public void OnBuffRemove(RuntimeBuff instance)
    {
        if (_defenceAttr != null)
        {
            _defenceAttr.RemoveModifier("Forehead");
            EventChannelBus.Instance.EventChannelLib.ForceRefreshDrugCard.Trigger();
        }

        if (_text)
        {
            Utility.SetActive(_text.gameObject, false);
        }
    }

    private void OnEnable()
    {
        // Any HLB hurt event while enabled fires the spell, independent of buff ticks.
        EventChannelBus.Lib.OnHlbGotHurt.AddListener(OnHlbGotHurt);
    }

    private void OnDisable()
    {
        EventChannelBus.Lib.OnHlbGotHurt.RemoveListener(OnHlbGotHurt);
    }

    public void OnBuffTick(RuntimeBuff instance, float deltaTime)
    {
        if (_defenceAttr == null)
        {
            // Fetched lazily on the first tick and reused afterwards.
            _defenceAttr = AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MultiplierDefense);
        }

        if (!_text)
        {
            _text = instance.Vfx.GetComponentInChildren<TextMeshPro>(true);
        }

        bool upgraded = PerkSystem.Instance.HasPerk(StaticDataPkPerk.ToughForehead);
        int maxValue = upgraded ? 150 : 100;

        int valueToBeAdded;
        // With the JianFa buff on the HLB, the modifier jumps straight to the cap.
        if (BattleLogic.Instance.HuangLaoBing.AcBuff.HasBuff(StaticDataPkBuff.JianFa))
        {
            _defAdded = maxValue;
        }
        else
        {
            // The rate is cap / DefenceTime, for example 100 / 5.9 ≈ 16.95 per second, scaled by
            // WbtTree.GeneralDeltaTime rather than the tick's deltaTime.
            float floatToBeAdded = maxValue / DefenceTime;
            _defAdded += WbtTree.GeneralDeltaTime * floatToBeAdded;
            _defAdded = Mathf.Min(_defAdded, maxValue);
        }
        // Truncates, so an accumulated 16.9 applies as 16.
        valueToBeAdded = (int)_defAdded;
        _defenceAttr.SetModifier("Forehead", valueToBeAdded);
        EventChannelBus.Instance.EventChannelLib.ForceRefreshDrugCard.Trigger();

        Utility.SetActive(_text.gameObject, true);
        _text.text = $"+{valueToBeAdded}";

        // At the cap, x and y swing in opposite directions by up to 0.2 around 2; below it, the
        // scale follows _defAdded remapped from 0–100 onto 1–2.
        if (_defAdded >= maxValue)
        {
            float sin = Mathf.Cos(WbtTree.GeneralTimeSinceLoad * 20) * 0.2f;
            instance.Vfx.transform.localScale = new Vector3(2f - sin, 2f + sin, 1);
        }
        else
        {
            float scale = Utility.ClampRemap(_defAdded, 0, 100, 1, 2);
            instance.Vfx.transform.localScale = Vector3.one * scale;
        }
    }

    private void TriggerForeheadSpell()
    {
        HuangLaoBing hlb = BattleLogic.Instance.HuangLaoBing;
        List<ActorComponentBase> resultList = new();
        ActorUtil.OverlapActorBase(hlb.CenterPosition, SearchRadius, ActorType.Enemy, resultList);
        // Ranks by distance to each actor's effect socket and takes the first one whose hurt
        // component exists.
        ActorComponentHurt found = resultList
            .OrderBy(actor => Vector2.Distance(hlb.CenterPosition, actor.EffectSocket.position))
            .Select(actor => actor.GetComponent<ActorComponentHurt>())
            .FirstOrDefault(acHurt => acHurt);
        if (!found)
        {
            Debug.Log("没找到反击目标");
            return;
        }

        // ForeheadMemory is removed before the create logic runs, even though the spell's effect
        // comes later in the callback.
        hlb.AcBuff.RemoveBuff(StaticDataPkBuff.ForeheadMemory);
        // The callback runs for each created object and aims its ForeheadController at the found
        // enemy.
        CreateLogicToBeRun.Run(hlb.AcBase, hlb.CenterPosition, Vector2.up, target =>
        {
            ForeheadController controller = target.GetComponent<ForeheadController>();
            controller.TriggerRevenge(found.AcBase.EffectSocket, found);
        });
    }

    public void OnBuffTimeout(RuntimeBuff instance)
    {
        TriggerForeheadSpell();
    }

    private void OnHlbGotHurt(EventChannelSO obj)
    {
        TriggerForeheadSpell();
    }
}
