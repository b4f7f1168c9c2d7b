using System.Linq;
using ALRARO.VeldaRia;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;

namespace Start
{
    /// <summary>
    /// The tavern heroes' other skill perks and their pair perks (the synergies): a pair needs a perk
    /// of each of its two heroes (its PrerequisiteKeys are their hero keys, which the hero perks
    /// provide; a hero's own pair needs two of his), so the tavern deals it once both are held; DzDz is
    /// Duzi's exchange (DataPerkDuzi). ShuiMu's stomp stings: the enemies under the stomping hero are
    /// paralysed (Paralysed, 2 s: they stand still). With SmLh held a paralysis chains: each new one
    /// hands itself on to the unparalysed enemies about its enemy (RlSmLh), a hop fewer each time, two hops in all.
    /// The ult perks (type Ult, one group, "Ult": a new one takes the old one's place) set their hero's ult
    /// (UltLogic), each acquisition a level more (to 3: the tree deals the held ult's card until then):
    /// LiLaoYi's sends a sword off at the aim, DaKui's ends in saiyan points. JStomp, with its big foot, is
    /// DataPerkJiao's.
    /// </summary>
    public static partial class Data
    {
        static readonly int[] s_HeroPerks =
        {
            StaticDataPkPerk.DkSecondary, StaticDataPkPerk.DkStomp, StaticDataPkPerk.DkUlt, StaticDataPkPerk.DzStomp,
            StaticDataPkPerk.DzUlt, StaticDataPkPerk.JPrimary, StaticDataPkPerk.JSecondary,
            StaticDataPkPerk.JUlt, StaticDataPkPerk.LbPassive, StaticDataPkPerk.LbSecondary, StaticDataPkPerk.LbStomp,
            StaticDataPkPerk.LbUlt, StaticDataPkPerk.LhPrimary, StaticDataPkPerk.LhSecondary, StaticDataPkPerk.LhStomp,
            StaticDataPkPerk.LhUlt, StaticDataPkPerk.LlyPrimary, StaticDataPkPerk.LlySecondary, StaticDataPkPerk.LlyStomp,
            StaticDataPkPerk.LlyUlt, StaticDataPkPerk.SmDash, StaticDataPkPerk.SmPrimary, StaticDataPkPerk.SmStomp,
            StaticDataPkPerk.SmUlt,
        };

        static void RegisterPerkHeroes()
        {
            foreach (int id in s_HeroPerks)
            {
                string key = KeyOf(typeof(StaticDataPkPerk), id);
                var perk = TavernPerk(id, HeroIds(key)[0]);
                if (key.EndsWith("Ult"))
                {
                    perk.Type = PerkType.Ult;
                    perk.Exclusive = true;
                    perk.ExclusiveGroupKey = "Ult";
                    perk.RuntimeLogic = UltLogic("Ult" + key.Substring(0, key.Length - 3), true);
                }
            }
            for (int id = StaticDataPkPerk.DkDk; id <= StaticDataPkPerk.SmSm; id++)
            {
                if (id == StaticDataPkPerk.DzDz)
                {
                    continue;
                }
                int[] heroes = HeroIds(KeyOf(typeof(StaticDataPkPerk), id));
                var pair = TavernPerk(id, heroes[0]);
                pair.ProvideGroupKeys = new string[0];
                pair.PrerequisiteKeys = heroes.Select(h => Hero(h).HeroKey).ToArray();
            }

            var paralysed = Resources.Load<StaticDataBuff>("StaticDataBuff/StaticDataBuff_Paralysed");
            SurroundBuff("Paralysed", Prefabs.ParalysedLogic(paralysed, DataStorePerkAsset(StaticDataPkPerk.SmLh)));
            paralysed.DefaultLifeTime = 2f;
            DataStorePerkAsset(StaticDataPkPerk.SmStomp).RuntimeLogic = Prefabs.StompStingLogic(paralysed);

            // The ults' buffs that src/ gives logic; the others stay blank.
            SurroundBuff("UltLly", Prefabs.LlyUltLogic());
            SurroundBuff("UltDk", Prefabs.SaiyanOnRemoveLogic());
        }

        /// <summary>
        /// An ult perk's logic: acquired, it sets the ult skill of the key (RlSkill_Ult, a full gauge's) in the ult slot,
        /// removed, the Null skill; the skill gives the buff of its key (5 s) as the hero leaps. A hero ult's acquisition also
        /// raises the ult level and the perk points by one (RlModifyAttribute, whose fresh key each time stacks) to their max.
        /// </summary>
        static GameObject UltLogic(string key, bool hero)
        {
            var skill = WeaponSkill((int)typeof(StaticDataPkSkill).GetField(key).GetRawConstantValue(), key, typeof(RlSkill_Ult));
            skill.CostGp = true;
            var buff = SurroundBuff(key, Prefabs.Blank("BuffLogic_" + key));
            // The ult lasts 5 s: its buff's end ends what it started (DaKui's saiyan points, Duzi's field).
            buff.DefaultLifeTime = 5f;
            Resources.Load<RlSkill_Ult>("RuntimeLogicSkill/RuntimeLogicSkill_" + key).BuffOnActive = buff;
            var go = Prefabs.ProgressPrefab("RuntimeLogicPerk_" + key);
            var events = Prefabs.AcquireEvents(go);
            var set = go.AddComponent<RlSetUlt>();
            set.SkillToBeSet = skill;
            UnityEventTools.AddPersistentListener(events.OnAcquire, set.Execute);
            var unset = go.AddComponent<RlSetUlt>();
            unset.SkillToBeSet = Skill(StaticDataPkSkill.Null, "Null");
            UnityEventTools.AddPersistentListener(events.OnRemove, unset.Execute);
            if (hero)
            {
                var level = go.AddComponent<RlModifyAttribute>();
                level.ValueSource = new FlowInput2<int>();
                level.ValueSource.SetValueDirectly(1);
                level.AttributesToBeModify = new[] { DataStoreAttributeAsset(StaticDataPkAttribute.UltLevel), DataStoreAttributeAsset(StaticDataPkAttribute.PerkPoint) };
                UnityEventTools.AddPersistentListener(events.OnAcquire, level.Execute);
            }
            return go;
        }

        /// <summary>The can stall's debug start with a tavern for its main node and no side node: the tavern comes out once the grunts are felled.</summary>
        static HyDebugCombatSO TavernDebug(HyTheme theme)
        {
            var debug = CanStallDebug(theme);
            debug.name = "HyDebugCombat_Tavern";
            debug.MapMainNodeType = MapMainNodeType.Tavern;
            debug.MapSideNodeType = MapSideNodeType.Null;
            return debug;
        }

        /// <summary>The heroes (StaticDataPkHero) whose keys a hero or pair perk's key begins with, in order.</summary>
        static int[] HeroIds(string perkKey)
        {
            var keys = new[] { "Lly", "Dk", "Dz", "Lb", "Lh", "Sm", "J" };
            var ids = new System.Collections.Generic.List<int>();
            while (ids.Count < 2 && keys.FirstOrDefault(perkKey.StartsWith) is { } key)
            {
                ids.Add((int)typeof(StaticDataPkHero).GetField(key).GetRawConstantValue());
                perkKey = perkKey.Substring(key.Length);
            }
            return ids.ToArray();
        }
    }

    public static partial class Prefabs
    {
        /// <summary>
        /// SmStomp's logic: at each stomp of the hero (RlEventHlbStomp), a stack of the buff on each enemy
        /// within 1.5 m of him.
        /// </summary>
        public static GameObject StompStingLogic(StaticDataBuff buff)
        {
            var go = Prefab("PerkLogic_SmStomp");
            var hlb = go.AddComponent<RlGetHlb>();
            var at = go.AddComponent<RlGetActorEffectPoint>();
            at.Actor = new FlowInput2<ActorComponentBase> { Source = hlb, MemberName = nameof(RlGetHlb.GetHlbAcBase) };
            var each = EnemiesAbout(go, at, 1.5f, buff, out _);
            var stomp = go.AddComponent<RlEventHlbStomp>();
            stomp.OnHlbStomp = new UnityEvent<ActorComponentBase>();
            UnityEventTools.AddVoidPersistentListener(stomp.OnHlbStomp, each.Execute);
            return go;
        }

        /// <summary>
        /// The paralysis's logic: when it is created and the chain perk is held (RlConditionHasPerkFormal),
        /// RlSmLh checks its remaining hops and, while some are left, adds the paralysis to each unparalysed enemy
        /// within 4 m of its enemy, handing each new one a hop fewer (two for a first paralysis).
        /// </summary>
        public static GameObject ParalysedLogic(StaticDataBuff paralysed, StaticDataPerk chainPerk)
        {
            var go = Prefab("BuffLogic_Paralysed");
            var created = go.AddComponent<RlEventBuffCreate>();
            created.Next = new UnityEvent();
            var at = go.AddComponent<RlGetActorEffectPoint>();
            at.Actor = new FlowInput2<ActorComponentBase> { Source = created, MemberName = nameof(RlEventBuffCreate.BuffActor) };
            var chain = go.AddComponent<RlSmLh>();
            chain.RemainingCount = 2;
            chain.Next = new UnityEvent();
            var each = EnemiesAbout(go, at, 4f, paralysed, out var add);
            chain.BuffToBeSetup = new FlowInput2<RuntimeBuff> { Source = add, MemberName = nameof(RlAddBuff.BuffToBeSetup) };
            UnityEventTools.AddPersistentListener(add.SetupBuff, chain.Execute);
            UnityEventTools.AddPersistentListener(chain.Next, each.Execute);
            var held = go.AddComponent<RlConditionHasPerkFormal>();
            var output = OnePair(held, "RequirePerk", chainPerk, "Output");
            UnityEventTools.AddPersistentListener(output, chain.Check);
            UnityEventTools.AddPersistentListener(created.Next, held.Check);
            return go;
        }

        /// <summary>
        /// LiLaoYi's ult buff: as it is created a sword (the Jieyin sword) comes out at the hero and
        /// flies off at the aim (RlLlyUltAfterSpawn), homing on the enemies it meets.
        /// </summary>
        public static GameObject LlyUltLogic()
        {
            var go = Prefab("BuffLogic_UltLly");
            var hlb = go.AddComponent<RlGetHlb>();
            var create = go.AddComponent<RlRunCreateLogicOnActor>();
            create.CreateLogicToBeRun = ScriptableObject.CreateInstance<CreateLogic>();
            var sword = BuildSword();
            Build.AddFilled<ActorComponentCreatable>(sword);
            create.CreateLogicToBeRun.CreateList[0].SpellPrefab = sword;
            create.CreateOwner = new FlowInput2<ActorComponentBase> { Source = hlb, MemberName = nameof(RlGetHlb.GetHlbAcBase) };
            create.OnSpawn = new UnityEvent();
            var wander = go.AddComponent<RlLlyUltAfterSpawn>();
            wander.SwordActor = new FlowInput2<ActorComponentBase> { Source = create, MemberName = nameof(RlRunCreateLogicOnActor.SpawnedActor) };
            UnityEventTools.AddPersistentListener(create.OnSpawn, wander.Execute);
            var created = go.AddComponent<RlEventBuffCreate>();
            created.Next = new UnityEvent();
            UnityEventTools.AddPersistentListener(created.Next, create.Execute);
            return go;
        }

        /// <summary>
        /// DaKui's ult buff: while it lasts a saiyan aura turns with the hero (SaiyanHelper feeds its
        /// shader world up); when it ends the hero's saiyan points rise to 1000 (RlAddSaiyanOnBuffRemove).
        /// </summary>
        public static GameObject SaiyanOnRemoveLogic()
        {
            var go = Prefab("BuffLogic_UltDk");
            go.AddComponent<RlAddSaiyanOnBuffRemove>();
            var aura = Build.Child<SpriteRenderer>("SaiyanAura", go.transform);
            aura.gameObject.AddComponent<AlraroRenderDataSetter>().VectorProperties =
                new System.Collections.Generic.List<AlraroRenderDataSetter.VectorProperty> { new AlraroRenderDataSetter.VectorProperty { PropertyName = "_Dir" } };
            aura.gameObject.AddComponent<SaiyanHelper>();
            return go;
        }

        /// <summary>
        /// Nodes that add the buff to each enemy within the radius of the point that lacks it (RlSearchEnemy,
        /// RlCollectionForEach, RlConditionHasBuff inverted, RlAddBuff).
        /// </summary>
        static RlCollectionForEach EnemiesAbout(GameObject go, RlGetActorEffectPoint at, float radius, StaticDataBuff buff, out RlAddBuff add)
        {
            var search = go.AddComponent<RlSearchEnemy>();
            search.CenterSource = new FlowInput2<Vector2> { Source = at, MemberName = nameof(RlGetActorEffectPoint.GetPosition) };
            search.SearchRadius = radius;
            var each = go.AddComponent<RlCollectionForEach>();
            each.Source = new FlowInput2<System.Collections.Generic.IList<ActorComponentBase>> { Source = search, MemberName = nameof(RlSearchEnemy.Execute) };
            each.Next = new UnityEvent();
            add = go.AddComponent<RlAddBuff>();
            add.Actor = new FlowInput2<ActorComponentBase> { Source = each, MemberName = nameof(RlCollectionForEach.Actor) };
            add.BuffToBeAdd = buff;
            add.SetupBuff = new UnityEvent();
            var lacks = go.AddComponent<RlConditionHasBuff>();
            lacks.BuffActor = new FlowInput2<ActorComponentBase> { Source = each, MemberName = nameof(RlCollectionForEach.Actor) };
            lacks.InvertCondition = true;
            UnityEventTools.AddPersistentListener(OnePair(lacks, "RequireBuff", buff, "Next"), add.Execute);
            UnityEventTools.AddPersistentListener(each.Next, lacks.Check);
            return each;
        }

        /// <summary>Gives a node's private Pairs one Wrapper (its key field set) and returns the wrapper's event.</summary>
        static UnityEvent OnePair(Component node, string keyField, Object key, string eventField)
        {
            var type = node.GetType().GetNestedType("Wrapper", System.Reflection.BindingFlags.NonPublic);
            var wrapper = System.Activator.CreateInstance(type, true);
            var output = new UnityEvent();
            type.GetField(keyField).SetValue(wrapper, key);
            type.GetField(eventField).SetValue(wrapper, output);
            var pairs = System.Array.CreateInstance(type, 1);
            pairs.SetValue(wrapper, 0);
            SetField(node, "Pairs", pairs);
            return output;
        }
    }
}
