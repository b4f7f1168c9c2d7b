using ALRARO.VeldaRia;
using HutongGames.PlayMaker;
using UnityEditor.Events;
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The drug vendor (FriendType.DrugMan): its figure and a DrugPanel with one archetype, a
        /// lesser drug of one slot drawn from two effects (+100 max hp for 15 coins, +5 critical rate for
        /// 25). The card FSM rolls and shows the drug on INITIALIZE; the panel FSM consumes the
        /// card's drug when it is paid.
        /// </summary>
        static void FillDrugs(Friend friend)
        {
            friend.FriendPawnPrefab = BuildPawn("Drug");
            var go = BuildPanel("Drug");
            var panel = go.AddComponent<DrugPanel>();
            panel.DrugArchetypes = new[] { Data.DrugTonic() };

            var card = Prefab("DrugCard");
            card.AddComponent<RectTransform>();
            card.AddComponent<PlayMakerFSM>();
            card.AddComponent<CardFsmHelper>();
            var drugCard = Build.AddFilled<DrugCard>(card);
            var buy = Build.Button("Buy", card.transform);
            UnityEventTools.AddPersistentListener(buy.onClick, drugCard.TryPurchaseWithHuangBi);
            // Begging: the price taken in shame.
            UnityEventTools.AddPersistentListener(Build.Button("Beg", card.transform).onClick, drugCard.TryPurchaseWithFace);
            AddSaleCardFsm(card, o =>
            {
                var c = o.GetComponent<DrugCard>();
                c.Randomize();
                c.Refresh();
                o.transform.Find("Buy").name = "Buy_" + c.DrugArchetype.DrugArchetypeKey;
                o.transform.Find("Beg").name = "Beg_" + c.DrugArchetype.DrugArchetypeKey;
            });
            panel.CardPrefab = card;

            var fsm = go.GetComponent<PlayMakerFSM>();
            fsm.AddState("Idle");
            fsm.AddState("Deal", Do(o => o.GetComponent<DrugPanel>().RefreshCards()));
            fsm.AddState("Ceremony", Do(o => o.GetComponent<PanelFsmHelper>().PanelCeremonyStartup()));
            fsm.AddState("Consume", Do(o =>
            {
                o.GetComponent<DrugPanel>().CurrentDrug.Consume();
                o.GetComponent<PanelFsmHelper>().PanelCeremonyRecovery();
            }));
            foreach (var state in new[] { "Deal", "Ceremony", "Consume" })
            {
                fsm.AddTransition(state, "FINISHED", "Idle");
            }
            fsm.AddGlobalTransition("INITIALIZE", "Deal");
            fsm.AddGlobalTransition("CARD PAY", "Ceremony");
            fsm.AddGlobalTransition("CARD STARTUP COMPLETED", "Consume");
            friend.FriendPanelPrefab = go;
        }
    }

    public static partial class Data
    {
        /// <summary>The lesser drug archetype and its two effects (registered where DataStoreDrug loads them).</summary>
        public static StaticDataDrugArchetype DrugTonic()
        {
            StaticDataDrugEffect Effect(int id, int attribute, int amount, int price)
            {
                string key = KeyOf(typeof(StaticDataPkDrugEffect), id);
                var effect = Asset<StaticDataDrugEffect>("StaticDataDrugEffect", key);
                effect.Id = id;
                effect.DrugEffectKey = key;
                effect.Price = price;
                var logic = Prefabs.Blank("DrugEffect_" + key);
                var add = logic.AddComponent<RlDrugComponentAddAttribute>();
                add.AttributeToBeModify = DataStoreAttributeAsset(attribute);
                add.Amount = amount;
                add.DescKey = "drug_" + key;
                effect.RuntimeLogic = logic;
                return effect;
            }

            var tonic = Asset<StaticDataDrugArchetype>("StaticDataDrugArchetype", "LesserDrug");
            tonic.Id = StaticDataPkDrugArchetype.LesserDrug;
            tonic.DrugArchetypeKey = "LesserDrug";
            tonic.Title = "drug_LesserDrug";
            tonic.SlotCount = 1;
            tonic.EffectPool = new[]
            {
                Effect(StaticDataPkDrugEffect.IncreaseHp, StaticDataPkAttribute.MaxHp, 100, 15),
                Effect(StaticDataPkDrugEffect.LesserWeapon, StaticDataPkAttribute.CriticalRate, 5, 25),
            };
            return tonic;
        }

        static StaticDataAttribute DataStoreAttributeAsset(int id)
        {
            foreach (var a in Resources.LoadAll<StaticDataAttribute>("StaticDataAttribute"))
            {
                if (a.Id == id)
                {
                    return a;
                }
            }
            return null;
        }
    }
}
