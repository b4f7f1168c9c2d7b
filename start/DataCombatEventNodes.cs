using ALRARO.VeldaRia;
using UnityEditor.Events;

namespace Start
{
    /// <summary>
    /// The table's hate events whose effect is a logic graph of the game's nodes, run from the
    /// stage's start to its end: Bad_Kjk draws the jammed character (RlSetKjkChar), Neutral_Hlbtm
    /// hides the hero (RlSetHlbTransparent), Bad_Fyjd1–3 lower his defence by 25/50/75, Bad_Wq1–2
    /// his weapon's damage by 25/50 and Bad_Crsh2 his stomp's by 50 (RlModifyAttribute on
    /// MultiplierDefense, MultiplierWeapon, MultiplierStomp) and Bad_Hbxs1–2 cut the coins that
    /// enemies drop to a half/quarter (RlSetHuangBiMultiplier, set back to 1 at the end). Two cans of the stall act on
    /// them: Can_Xjhzh takes one hate away (RlRemoveHate) and Can_Xzzh ends the running bad events
    /// (RlRemoveCombatEvent); each refuses with a bark when there is none.
    /// </summary>
    public static partial class Data
    {
        static void RegisterCombatEventNodes()
        {
            var kjk = JiongEvent(StaticDataPkCombatEvent.Bad_Kjk);
            var chars = kjk.gameObject.AddComponent<RlSetKjkChar>();
            chars.CharsForCN = new[] { '囧' };
            chars.CharsForNonCN = new[] { '#' };
            UnityEventTools.AddPersistentListener(kjk.EventStart, chars.Execute);

            var hlbtm = JiongEvent(StaticDataPkCombatEvent.Neutral_Hlbtm);
            var transparent = hlbtm.gameObject.AddComponent<RlSetHlbTransparent>();
            UnityEventTools.AddPersistentListener(hlbtm.EventStart, transparent.Execute);
            UnityEventTools.AddPersistentListener(hlbtm.EventEnd, transparent.Undo);

            const int defense = StaticDataPkAttribute.MultiplierDefense, weapon = StaticDataPkAttribute.MultiplierWeapon;
            foreach (var (id, attribute, value) in new[]
            {
                (StaticDataPkCombatEvent.Bad_Fyjd1, defense, -25), (StaticDataPkCombatEvent.Bad_Fyjd2, defense, -50), (StaticDataPkCombatEvent.Bad_Fyjd3, defense, -75),
                (StaticDataPkCombatEvent.Bad_Wq1, weapon, -25), (StaticDataPkCombatEvent.Bad_Wq2, weapon, -50),
                (StaticDataPkCombatEvent.Bad_Crsh2, StaticDataPkAttribute.MultiplierStomp, -50),
            })
            {
                var evt = JiongEvent(id);
                var modify = evt.gameObject.AddComponent<RlModifyAttribute>();
                modify.ValueSource = new FlowInput2<int>();
                modify.ValueSource.SetValueDirectly(value);
                modify.AttributesToBeModify = new[] { DataStoreAttributeAsset(attribute) };
                UnityEventTools.AddPersistentListener(evt.EventStart, modify.Execute);
                UnityEventTools.AddPersistentListener(evt.EventEnd, modify.Undo);
            }

            foreach (var (id, multiplier) in new[] { (StaticDataPkCombatEvent.Bad_Hbxs1, 0.5f), (StaticDataPkCombatEvent.Bad_Hbxs2, 0.25f) })
            {
                var hbxs = JiongEvent(id);
                var cut = hbxs.gameObject.AddComponent<RlSetHuangBiMultiplier>();
                cut.Multiplier = multiplier;
                UnityEventTools.AddPersistentListener(hbxs.EventStart, cut.Execute);
                UnityEventTools.AddPersistentListener(hbxs.EventEnd, hbxs.gameObject.AddComponent<RlSetHuangBiMultiplier>().Execute);
            }

            var xjhzh = CanLogic(StaticDataPkPerk.Can_Xjhzh, 1, out var xjhzhUse);
            var hate = xjhzh.RuntimeLogic.AddComponent<RlRemoveHate>();
            UnityEventTools.AddPersistentListener(xjhzhUse.Check, hate.Check);
            UnityEventTools.AddPersistentListener(xjhzhUse.Next, hate.Execute);

            var xzzh = CanLogic(StaticDataPkPerk.Can_Xzzh, 1, out var xzzhUse);
            var remove = xzzh.RuntimeLogic.AddComponent<RlRemoveCombatEvent>();
            remove.FilterRunningState = true;
            remove.FilterColorType = StaticDataCombatEvent.ColorTypeEnum.Bad;
            UnityEventTools.AddPersistentListener(xzzhUse.Check, remove.Check);
            UnityEventTools.AddPersistentListener(xzzhUse.Next, remove.Execute);
        }

        /// <summary>
        /// The can stall's grunt fight (CanStallDebug) with the hate events of these nodes prepared, so
        /// that its stage runs them.
        /// </summary>
        static HyDebugCombatSO HateDebug(HyTheme theme)
        {
            var debug = CanStallDebug(theme);
            debug.name = "HyDebugCombat_Hate";
            debug.CombatEventsToBeHappen = System.Array.ConvertAll(
                new[] { StaticDataPkCombatEvent.Bad_Hbxs1, StaticDataPkCombatEvent.Bad_Fyjd1, StaticDataPkCombatEvent.Neutral_Hlbtm, StaticDataPkCombatEvent.Bad_Kjk },
                id => UnityEngine.Resources.Load<StaticDataCombatEvent>("StaticDataCombatEvent/StaticDataCombatEvent_" + KeyOf(typeof(StaticDataPkCombatEvent), id)));
            return debug;
        }
    }
}
