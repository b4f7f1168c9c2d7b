using ALRARO.VeldaRia;
using UnityEditor.Events;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The Jieyin swords: the curse perk the hat throw names (JyCurseAndAlphaStrike) gives the hero
    /// three stacks of the JieyinSword buff, whose RlSwordController loads a Sword into a socket of
    /// its ring for each stack; the hat throw then alpha-strikes them (they fly at the aim, home on
    /// enemies and hurt them). Removing the perk takes its stacks back. A second perk (the broadsword
    /// of three forms) reacts to the game's OnEnemyDied channel: each kill loads one more sword (a
    /// JieyinSword stack). Both are tree perks: the tree vendor sells them.
    /// </summary>
    public static partial class Data
    {
        /// <summary>The sword perk: the id the hat throw checks (StaticDataPkPerk.JyCurseAndAlphaStrike).</summary>
        public const int PerkSword = StaticDataPkPerk.JyCurseAndAlphaStrike;
        public const int PerkKillSword = StaticDataPkPerk.MuYangWorld极致三式的阔剑;

        static void RegisterPerkSword()
        {
            var buff = Resources.Load<StaticDataBuff>("StaticDataBuff/StaticDataBuff_JieyinSword");
            buff.RuntimeLogic = Prefabs.SwordBuffLogic();
            buff.DefaultStackCapacity = 3;
            buff.SfxOnAdd = new AK.Wwise.Event();
            // The ring's first socket count is the Sword buff's capacity (RlSwordController reads id 36).
            Resources.Load<StaticDataBuff>("StaticDataBuff/StaticDataBuff_Sword").DefaultStackCapacity = 3;
            Resources.Load<StaticDataAttribute>("StaticDataAttribute/StaticDataAttribute_DamageSword").InitialValue = 300;
            // On acquire three stacks of the buff on the hero, on remove the three back.
            TreePerk(PerkSword).RuntimeLogic = Prefabs.BuffStackPerkLogic("JyCurseAndAlphaStrike", buff, 3);
            TreePerk(PerkKillSword).RuntimeLogic = Prefabs.KillSwordPerkLogic(buff);
        }
    }

    public static partial class Prefabs
    {
        /// <summary>The JieyinSword buff's logic: the ring of sockets, loading the Sword prefab.</summary>
        public static GameObject SwordBuffLogic()
        {
            var go = Prefab("BuffLogic_JieyinSword");
            go.AddComponent<RlSwordController>().SwordPrefab = BuildSword();
            return go;
        }

        /// <summary>The kill perk's logic: on the OnEnemyDied channel, one stack of the buff on the hero.</summary>
        public static GameObject KillSwordPerkLogic(StaticDataBuff buff)
        {
            var go = Prefab("PerkLogic_KillSword");
            var add = HeroBuffAdder(go, buff);
            var listener = go.AddComponent<RlEventChannelSOListener>();
            listener.EventChannelSOArr = new[] { EventChannelBus.Lib.OnEnemyDied };
            listener.OnEvent = new UnityEngine.Events.UnityEvent();
            UnityEventTools.AddPersistentListener(listener.OnEvent, add.Execute);
            return go;
        }

        /// <summary>
        /// The pooled sword: a hero spell with a kinematic body, a hit box that hurts enemies, a
        /// movement that flies it, a trail and a presentation object.
        /// </summary>
        static GameObject BuildSword()
        {
            var go = HeroSpell("Sword", true);
            var box = Build.Child<BoxCollider2D>("HitBox", go.transform);
            box.size = new Vector2(1, 0.3f);
            box.gameObject.AddComponent<HitBox>();
            Build.AddFilled<ActorComponentHit>(go);
            // It flies where it points: no gravity, floors, stage bounds nor turning by the movement.
            var movement = Build.AddFilled<ActorComponentMovement>(go);
            movement.TeleportWhenUnder0 = false;
            movement.Bounded = false;
            movement.CheckNormalPlatform = false;
            movement.RotationUpdateType = ActorComponentMovement.RotationUpdateTypeEnum.NoUpdate;
            Build.AddFilled<Sword>(go);
            return go;
        }
    }
}
