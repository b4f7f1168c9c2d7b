using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The weapon groups' item perks whose weapon code reads a value off their logic node (RlSimpleFloat,
    /// RlSimpleInt, RlMultiFloat under the keys it asks), dealt by the item shop while their weapon is
    /// held. Bow: Jsjd/Sljd speed up the arrow's time (Arrow reads ExtraTimeScale, Jsjd first),
    /// Rhbdwms/Rhbdwmwmb raise a critical arrow's damage (the latter heals the hero, its RlRestoreHlbHp,
    /// a quarter of the time), Xlhx grows the arrow and its damage with its flight; the Rts100 perks and
    /// Rts_DownHighLight/ExAdjuvant/KeepTheAdjuvant/TripleReverseDivided change the bow's charge and
    /// volley (RlSkill_BowShoot). Axe: the Rts slash perks (RlSkill_AxeSlash). Cannon: Tsme (the last
    /// shell may speed the hero up), Hlj (a shot may give the Hlj buff), Jxddh/Jxddl/Jxddxc (more debris
    /// from the special shell's BulletShellAdv). Spear: Cnst (homing bolts), QiangDlhw (longer reach).
    /// Qin: Sx and Hpsx (longer-lived notes).
    /// </summary>
    public static partial class Data
    {
        static void RegisterPerkValues()
        {
            var bow = Resources.Load<StaticDataWeapon>("StaticDataWeapon/StaticDataWeapon_Bow");
            var axe = Resources.Load<StaticDataWeapon>("StaticDataWeapon/StaticDataWeapon_Axe");
            var cannon = Resources.Load<StaticDataWeapon>("StaticDataWeapon/StaticDataWeapon_Cannon");
            var qiang = Resources.Load<StaticDataWeapon>("StaticDataWeapon/StaticDataWeapon_Qiang");
            var qin = Resources.Load<StaticDataWeapon>("StaticDataWeapon/StaticDataWeapon_Qin");

            MultiFloatPerk(StaticDataPkPerk.Bow_Jsjd, bow, 15, ("ExtraTimeScale", 0.5f));
            MultiFloatPerk(StaticDataPkPerk.Bow_Sljd, bow, 15, ("ExtraTimeScale", 0.3f));
            FloatPerk(StaticDataPkPerk.Bow_Rhbdwms, bow, 15, 0.3f);
            MultiFloatPerk(StaticDataPkPerk.Bow_Rhbdwmwmb, bow, 25, ("DamageScale", 0.5f)).AddComponent<RlRestoreHlbHp>().RestorationAmount = 1000;
            MultiFloatPerk(StaticDataPkPerk.Bow_Xlhx, bow, 20, ("Scale", 0.05f), ("Mul", 0.01f), ("MaxDistance", 30));
            WeaponItem(StaticDataPkPerk.Rts100_TripleChargeShoot, bow, 20);
            FloatPerk(StaticDataPkPerk.Rts100_LongHighLight, bow, 15, 0.2f);
            MultiFloatPerk(StaticDataPkPerk.Rts100_TimeStop, bow, 20, ("TimeScale", 0.2f));
            FloatPerk(StaticDataPkPerk.Rts100_DownHighLight, bow, 15, 0.3f);
            FloatPerk(StaticDataPkPerk.Rts_DownHighLight, bow, 10, 0.2f);
            MultiFloatPerk(StaticDataPkPerk.Rts100_BigSpeedUp, bow, 15, ("Random", 0.5f), ("SpeedUpTime", 2));
            IntPerk(StaticDataPkPerk.Rts100_AddOneAdjuvant, bow, 15, 1);
            IntPerk(StaticDataPkPerk.Rts_ExAdjuvant, bow, 20, 2);
            IntPerk(StaticDataPkPerk.Rts_KeepTheAdjuvant, bow, 15, 1);
            IntPerk(StaticDataPkPerk.Rts_TripleReverseDivided, bow, 20, 3);

            FloatPerk(StaticDataPkPerk.Rts_SlashElitesCooldown, axe, 15, 0.5f);
            MultiFloatPerk(StaticDataPkPerk.Rts_TripleAttack, axe, 15, ("Random", 0.5f), ("SpeedUpTime", 2));
            WeaponItem(StaticDataPkPerk.Rts_NoBackswing, axe, 20);
            MultiFloatPerk(StaticDataPkPerk.Rts_AxeThrow, axe, 15, ("HitBack", 0.5f));
            MultiFloatPerk(StaticDataPkPerk.Rts_AxeCritical, axe, 20, ("CriticalRate", 0.2f), ("HitBack", 0.2f), ("CriticalDamageMultiplier", 0.5f));

            MultiFloatPerk(StaticDataPkPerk.Cannon_Tsme, cannon, 15, ("Random", 0.5f), ("SpeedUpTime", 2));
            MultiFloatPerk(StaticDataPkPerk.Cannon_Hlj, cannon, 15, ("Random", 0.2f), ("Duration", 3));
            IntPerk(StaticDataPkPerk.Cannon_Jxddh, cannon, 15, 1);
            IntPerk(StaticDataPkPerk.Cannon_Jxddl, cannon, 20, 2);
            IntPerk(StaticDataPkPerk.Cannon_Jxddxc, cannon, 25, 3);
            // The buffs the cannon's perks give: no node of the game's tells their effect, so their logic holds none.
            SurroundBuff("SneezingSpeedUpPerk", Prefabs.BlankPerkLogic);
            SurroundBuff("Hlj", Prefabs.BlankPerkLogic);

            WeaponItem(StaticDataPkPerk.Qiang_Cnst, qiang, 20);
            MultiFloatPerk(StaticDataPkPerk.Qiang_QiangDlhw, qiang, 15, ("Range", 0.2f));
            FloatPerk(StaticDataPkPerk.Qin_Sx, qin, 15, 0.5f);
            FloatPerk(StaticDataPkPerk.Qin_Hpsx, qin, 15, 1f);
        }

        /// <summary>A weapon item whose logic is the RlSimpleFloat of this value.</summary>
        static void FloatPerk(int id, StaticDataWeapon weapon, int price, float value)
        {
            var perk = WeaponItem(id, weapon, price);
            perk.RuntimeLogic = Prefabs.NodePrefab<RlSimpleFloat>("PerkLogic_" + perk.PerkKey);
            perk.RuntimeLogic.GetComponent<RlSimpleFloat>().FloatValue = value;
        }

        /// <summary>A weapon item whose logic is the RlSimpleInt of this value.</summary>
        static void IntPerk(int id, StaticDataWeapon weapon, int price, int value)
        {
            var perk = WeaponItem(id, weapon, price);
            perk.RuntimeLogic = Prefabs.NodePrefab<RlSimpleInt>("PerkLogic_" + perk.PerkKey);
            perk.RuntimeLogic.GetComponent<RlSimpleInt>().IntValue = value;
        }

        /// <summary>A weapon item whose logic is the RlMultiFloat of these keys and values; its logic returned.</summary>
        static GameObject MultiFloatPerk(int id, StaticDataWeapon weapon, int price, params (string key, float value)[] values)
        {
            var perk = WeaponItem(id, weapon, price);
            perk.RuntimeLogic = Prefabs.NodePrefab<RlMultiFloat>("PerkLogic_" + perk.PerkKey);
            perk.RuntimeLogic.GetComponent<RlMultiFloat>().All = System.Array.ConvertAll(values, v => new RlMultiFloat.Wrapper { Key = v.key, FloatValue = v.value });
            return perk.RuntimeLogic;
        }
    }

    public static partial class Prefabs
    {
        /// <summary>The cannon's special shell: the shell, whose end scatters debris (BulletShellAdv) along its flight.</summary>
        static GameObject BuildBulletShellAdv()
        {
            var go = BuildBulletShell();
            go.name = "BulletShellAdv";
            var debris = ScriptableObject.CreateInstance<CreateLogic>();
            debris.CreateList[0].SpellPrefab = BulletBase("BulletShellDebris", new Vector2(0.3f, 0.3f), 100).gameObject;
            debris.CreateList[0].MinSpeed = debris.CreateList[0].MaxSpeed = 10;
            debris.CreateList[0].ScatterType = CreateLogic.ScatterTypeEnum.Divided;
            go.AddComponent<BulletShellAdv>().DebrisCreateLogic = debris;
            return go;
        }
    }
}
