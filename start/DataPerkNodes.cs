using ALRARO.VeldaRia;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;

namespace Start
{
    /// <summary>
    /// The axe's and the cannon's item perks whose own nodes the game has; the item shop deals them
    /// while their weapon is held. Axe_Hj: each slash (OnHlbSkillAxePrimary) gives the hero a HjCounter
    /// stack, whose RlHj bursts the hero's explosion at the third and starts over. Axe_Zlmb: the thrown
    /// axe's RlZlmb bursts along its flight while the perk is held. The cannon shell's explosion holds
    /// the nodes of its perks: RlMj (Cannon_Fdmj, Cannon_Zbmj: the burst spares the hero), RlPyapzz
    /// (Cannon_Pyapzz: a hit may be critical), RlRlx (Cannon_Rlxhdb/Rlxs/Rlxx: a hit enemy burns, the
    /// Ignition buff, for the perks' summed seconds); Cannon_Zdrhx widens
    /// the burst (BulletShell reads its RlMultiFloat). The Nj buffs: NjCounter turns into NjCriticalHit.
    /// </summary>
    public static partial class Data
    {
        static void RegisterPerkNodes()
        {
            var axe = Resources.Load<StaticDataWeapon>("StaticDataWeapon/StaticDataWeapon_Axe");
            var cannon = Resources.Load<StaticDataWeapon>("StaticDataWeapon/StaticDataWeapon_Cannon");
            var counter = SurroundBuff("HjCounter", Prefabs.NodePrefab<RlHj>("BuffLogic_HjCounter"));
            counter.DefaultStackCapacity = 3;
            WeaponItem(StaticDataPkPerk.Axe_Hj, axe, 3).RuntimeLogic = Prefabs.ChannelBuffPerkLogic("Axe_Hj", EventChannelBus.Lib.OnHlbSkillAxePrimary, counter);
            WeaponItem(StaticDataPkPerk.Axe_Zlmb, axe, 20);
            WeaponItem(StaticDataPkPerk.Cannon_Fdmj, cannon, 15);
            WeaponItem(StaticDataPkPerk.Cannon_Zbmj, cannon, 25);
            WeaponItem(StaticDataPkPerk.Cannon_Pyapzz, cannon, 20);
            foreach (var (id, seconds) in new[] { (StaticDataPkPerk.Cannon_Rlxhdb, 1f), (StaticDataPkPerk.Cannon_Rlxs, 2f), (StaticDataPkPerk.Cannon_Rlxx, 3f) })
            {
                var logic = Prefabs.NodePrefab<RlSimpleFloat>("PerkLogic_" + KeyOf(typeof(StaticDataPkPerk), id));
                logic.GetComponent<RlSimpleFloat>().FloatValue = seconds;
                WeaponItem(id, cannon, 15).RuntimeLogic = logic;
            }
            var wide = Prefabs.NodePrefab<RlMultiFloat>("PerkLogic_Cannon_Zdrhx");
            wide.GetComponent<RlMultiFloat>().All = new[] { new RlMultiFloat.Wrapper { Key = "Radius", FloatValue = 2 } };
            WeaponItem(StaticDataPkPerk.Cannon_Zdrhx, cannon, 20).RuntimeLogic = wide;
            // The burning the Rlx perks set: no node of the game's tells its harm, so its logic holds none.
            SurroundBuff("Ignition", Prefabs.BlankPerkLogic);
            SurroundBuff("NjCounter", Prefabs.NodePrefab<RlNjCounter>("BuffLogic_NjCounter"));
            SurroundBuff("NjCriticalHit", Prefabs.NodePrefab<RlNjModifier>("BuffLogic_NjCriticalHit"));
        }

        /// <summary>An item perk of the weapon at this price, its logic blank (its node checks that it is held).</summary>
        static StaticDataPerk WeaponItem(int id, StaticDataWeapon weapon, int price)
        {
            var perk = Item(id, price);
            perk.BelongsToWeapon = weapon;
            return perk;
        }
    }

    public static partial class Prefabs
    {
        /// <summary>A logic prefab holding one node.</summary>
        public static GameObject NodePrefab<T>(string name) where T : Component
        {
            var go = Prefab(name);
            go.AddComponent<T>();
            return go;
        }

        /// <summary>A perk's logic: on the channel, a stack of the buff on the hero.</summary>
        public static GameObject ChannelBuffPerkLogic(string key, EventChannelSO channel, StaticDataBuff buff)
        {
            var go = Prefab("PerkLogic_" + key);
            var add = HeroBuffAdder(go, buff);
            var listener = go.AddComponent<RlEventChannelSOListener>();
            listener.EventChannelSOArr = new[] { channel };
            listener.OnEvent = new UnityEvent();
            UnityEventTools.AddPersistentListener(listener.OnEvent, add.Execute);
            return go;
        }

        /// <summary>The thrown axe's Axe_Zlmb node: while the perk is held, a burst after 0.2 s and every 0.5 s of its flight.</summary>
        static void FitAxeForPerks(GameObject huangAxe)
        {
            var zlmb = huangAxe.AddComponent<RlZlmb>();
            zlmb.StartTime = 0.2f;
            zlmb.Interval = 0.5f;
            zlmb.CreateLogicToBeRun = ScriptableObject.CreateInstance<CreateLogic>();
            var burst = BuildHuangExplosion();
            burst.name = "ExplosionZlmb";
            burst.GetComponent<Explosion>().IgnoreHlb = true;
            zlmb.CreateLogicToBeRun.CreateList[0].SpellPrefab = burst;
        }

        /// <summary>The cannon's burst holds its perks' nodes: RlMj as it spawns, RlPyapzz and RlRlx on each hit.</summary>
        static void FitShellExplosionForPerks(GameObject burst)
        {
            var explosion = burst.GetComponent<Explosion>();
            explosion.OnExplosionSpawn ??= new UnityEvent();
            explosion.OnHit ??= new UnityEvent();
            UnityEventTools.AddPersistentListener(explosion.OnExplosionSpawn, burst.AddComponent<RlMj>().OnCreateExplosion);
            var critical = burst.AddComponent<RlPyapzz>();
            critical.EventData = new FlowInput2<HitHurtEventData> { Source = explosion, MemberName = nameof(Explosion.HitEventData) };
            UnityEventTools.AddPersistentListener(explosion.OnHit, critical.Execute);
            var burn = burst.AddComponent<RlRlx>();
            burn.Buff = Resources.Load<StaticDataBuff>("StaticDataBuff/StaticDataBuff_Ignition");
            UnityEventTools.AddPersistentListener(explosion.OnHit, burn.OnAddBuff);
        }
    }
}
