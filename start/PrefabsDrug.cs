/*
 * Builds the drug vendor and its data in code. FillDrugs makes a card prefab whose buttons are
 * bound as persistent listeners, gives the card a sale FSM that rolls its drug, and gives the
 * panel a PlayMaker FSM that reacts to card events. DrugArchetypes makes the archetype and effect
 * assets the panel deals from. DataStoreAttributeAsset finds the attribute that each attribute
 * effect changes.
 */
using ALRARO.VeldaRia;
using HutongGames.PlayMaker;
using UnityEditor.Events;
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The drug vendor (FriendType.DrugMan): its figure and a DrugPanel with the table's three
        /// archetypes (Data.DrugArchetypes), a card each with Buy, Beg and Reroll. The card FSM rolls and
        /// shows the drug on INITIALIZE; the panel FSM consumes the card's drug (RlConsumeDrug) when it is paid.
        /// </summary>
        static void FillDrugs(Friend friend)
        {
            friend.FriendPawnPrefab = BuildPawn("Drug");
            var go = BuildPanel("Drug");
            var panel = go.AddComponent<DrugPanel>();
            panel.DrugArchetypes = Data.DrugArchetypes();

            var card = Prefab("DrugCard");
            card.AddComponent<RectTransform>();
            card.AddComponent<PlayMakerFSM>();
            card.AddComponent<CardFsmHelper>();
            var drugCard = Build.AddFilled<DrugCard>(card);
            Build.AddFilled<CardTweener>(card);
            var buy = Build.Button("Buy", card.transform);
            // UnityEventTools is an editor API. The listener is stored in the button's serialised
            // onClick, so it stays in place when the card is saved as a prefab.
            UnityEventTools.AddPersistentListener(buy.onClick, drugCard.TryPurchaseWithHuangBi);
            // Begging: the price taken in shame.
            UnityEventTools.AddPersistentListener(Build.Button("Beg", card.transform).onClick, drugCard.TryPurchaseWithFace);
            // A reroll spends a charge of the Unsatisfactory long bar's buff.
            AddCardToolbar<CardRerollDrug>(card);
            // The callback gives each card its own roll, then renames its buttons after the rolled
            // archetype. For a key K the buttons become "Buy_K" and "Beg_K", so cards of different
            // archetypes have distinct button names.
            AddSaleCardFsm(card, o =>
            {
                var c = o.GetComponent<DrugCard>();
                c.Randomize();
                // Refresh follows Randomize so the card shows the freshly rolled drug.
                c.Refresh();
                o.transform.Find("Buy").name = "Buy_" + c.DrugArchetype.DrugArchetypeKey;
                o.transform.Find("Beg").name = "Beg_" + c.DrugArchetype.DrugArchetypeKey;
                NameReroll(o, c.DrugArchetype.DrugArchetypeKey);
            });
            panel.CardPrefab = card;

            var fsm = go.GetComponent<PlayMakerFSM>();
            fsm.AddState("Idle");
            fsm.AddState("Deal", Do(o => o.GetComponent<DrugPanel>().RefreshCards()));
            fsm.AddState("Ceremony", Do(o => o.GetComponent<PanelFsmHelper>().PanelCeremonyStartup()));
            var consume = go.AddComponent<RlConsumeDrug>();
            // nameof ties the member name to DrugPanel.CurrentDrug, so a rename of that member
            // carries over to this binding.
            consume.Drug = new FlowInput2<RlDrug> { Source = panel, MemberName = nameof(DrugPanel.CurrentDrug) };
            fsm.AddState("Consume", Do(o =>
            {
                o.GetComponent<RlConsumeDrug>().Execute();
                o.GetComponent<PanelFsmHelper>().PanelCeremonyRecovery();
            }));
            // Each working state returns to Idle on FINISHED. Idle has no actions or transitions
            // of its own, so the panel waits there for the next global event.
            foreach (var state in new[] { "Deal", "Ceremony", "Consume" })
            {
                fsm.AddTransition(state, "FINISHED", "Idle");
            }
            // Global transitions fire from any state: INITIALIZE deals, CARD PAY starts the
            // ceremony, and CARD STARTUP COMPLETED consumes the drug and then recovers, each
            // ending back in Idle.
            fsm.AddGlobalTransition("INITIALIZE", "Deal");
            fsm.AddGlobalTransition("CARD PAY", "Ceremony");
            fsm.AddGlobalTransition("CARD STARTUP COMPLETED", "Consume");
            friend.FriendPanelPrefab = go;
        }
    }

    public static partial class Data
    {
        /// <summary>
        /// The drug archetypes of the table (registered where DataStoreDrug loads them), one card each: the greater
        /// drug (two of its three effects), the hp drug, the lesser drug (one of its three). Defence and weapon
        /// effects add to their attribute (RlDrugComponentAddAttribute); a saiyan effect gives the hero shield
        /// when consumed (RlEventDrugComponent, its value shown in its text).
        /// </summary>
        public static StaticDataDrugArchetype[] DrugArchetypes()
        {
            // Makes the bare effect: a key from KeyOf on the effect id, the id, the price, and an
            // empty runtime-logic object named "DrugEffect_" plus the key, which the other helpers
            // hang their components on.
            StaticDataDrugEffect Effect(int id, int price)
            {
                string key = KeyOf(typeof(StaticDataPkDrugEffect), id);
                var effect = Asset<StaticDataDrugEffect>("StaticDataDrugEffect", key);
                effect.Id = id;
                effect.DrugEffectKey = key;
                effect.Price = price;
                effect.RuntimeLogic = Prefabs.Blank("DrugEffect_" + key);
                return effect;
            }
            StaticDataDrugEffect Attribute(int id, int price, int attribute, int amount)
            {
                var effect = Effect(id, price);
                var add = effect.RuntimeLogic.AddComponent<RlDrugComponentAddAttribute>();
                add.AttributeToBeModify = DataStoreAttributeAsset(attribute);
                add.Amount = amount;
                // The text key is "drug_" plus the effect's key, the same prefix Archetype uses
                // for titles.
                add.DescKey = "drug_" + effect.DrugEffectKey;
                return effect;
            }
            StaticDataDrugEffect Saiya(int id, int price, int amount)
            {
                var effect = Effect(id, price);
                var shield = effect.RuntimeLogic.AddComponent<RlAddSaiyanToHlb>();
                shield.Amount = amount;
                // The drug component carries the shield amount as a fixed value, and its Consume
                // event calls the shield's Execute through a persistent listener; for GreaterSaiya
                // that amount is 3000.
                var drug = effect.RuntimeLogic.AddComponent<RlEventDrugComponent>();
                drug.ValueFrom = new FlowInput2<int>();
                drug.ValueFrom.SetValueDirectly(amount);
                drug.Consume = new UnityEngine.Events.UnityEvent();
                UnityEventTools.AddPersistentListener(drug.Consume, shield.Execute);
                return effect;
            }
            StaticDataDrugArchetype Archetype(int id, int slots, params StaticDataDrugEffect[] pool)
            {
                string key = KeyOf(typeof(StaticDataPkDrugArchetype), id);
                var archetype = Asset<StaticDataDrugArchetype>("StaticDataDrugArchetype", key);
                archetype.Id = id;
                archetype.DrugArchetypeKey = key;
                archetype.Title = "drug_" + key;
                archetype.SlotCount = slots;
                archetype.EffectPool = pool;
                return archetype;
            }

            // Arguments read as id and price, then attribute and amount for attribute effects, or
            // the shield amount for saiyan effects; for example, GreaterWeapon costs 40 and adds
            // 25 to MultiplierWeapon. The hp archetype has one slot and a one-effect pool, so
            // every hp drug carries IncreaseHp.
            return new[]
            {
                Archetype(StaticDataPkDrugArchetype.GreaterDrug, 2,
                    Attribute(StaticDataPkDrugEffect.GreaterDefence, 30, StaticDataPkAttribute.MultiplierDefense, 50),
                    Saiya(StaticDataPkDrugEffect.GreaterSaiya, 30, 3000),
                    Attribute(StaticDataPkDrugEffect.GreaterWeapon, 40, StaticDataPkAttribute.MultiplierWeapon, 25)),
                Archetype(StaticDataPkDrugArchetype.HpDrug, 1, Attribute(StaticDataPkDrugEffect.IncreaseHp, 15, StaticDataPkAttribute.MaxHp, 100)),
                Archetype(StaticDataPkDrugArchetype.LesserDrug, 1,
                    Attribute(StaticDataPkDrugEffect.LesserDefence, 10, StaticDataPkAttribute.MultiplierDefense, 20),
                    Saiya(StaticDataPkDrugEffect.LesserSaiya, 15, 1000),
                    Attribute(StaticDataPkDrugEffect.LesserWeapon, 20, StaticDataPkAttribute.MultiplierWeapon, 10)),
            };
        }

        /// <summary>
        /// Loads every StaticDataAttribute under Resources on each call, five times for this table.
        /// It returns the first one with the id, or null when none matches, which leaves that
        /// effect's AttributeToBeModify null.
        /// </summary>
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
