/*
 * Two serializable containers for visual-effect references that Unity can store as fields of a
 * component or asset and edit in the Inspector. VfxPtrLib exposes one named VfxPtrSO field per
 * effect, so calling code reaches an effect by field name. VfxPrefabLib keeps plain GameObject
 * prefabs in a single array that is reached by index. Neither class has methods, state beyond its
 * fields, or any check on what is assigned.
 */
using System;
using UnityEngine;
using ALRARO.VeldaRia;

/// <summary>
/// Without [Serializable], Unity would not save these fields when the class is used as a field of a
/// MonoBehaviour or ScriptableObject, and they would not appear in the Inspector.
/// </summary>
[Serializable]
public class VfxPtrLib
{
    /// <summary>
    /// Every field here is null until it is assigned in the Inspector or by code, and nothing in
    /// the class fills or checks them, so a caller that reads an unassigned entry gets null.
    /// Renaming a field loses the value Unity stored under the old name unless the rename is marked
    /// with FormerlySerializedAs.
    /// </summary>
    public VfxPtrSO ArrowFailed;
    public VfxPtrSO ArrowPenetration;
    public VfxPtrSO AteSpore;
    public VfxPtrSO AttachArrow;
    public VfxPtrSO AttachArrowSmall;
    public VfxPtrSO BlackExplosion;
    public VfxPtrSO BlackExplosionSmall;
    public VfxPtrSO BornEffect;
    public VfxPtrSO BowCharged2;
    public VfxPtrSO BowCharging2;
    public VfxPtrSO BowDebris;
    public VfxPtrSO BowDebrisLighter;
    public VfxPtrSO BowGrease;
    public VfxPtrSO BowIgnition;
    public VfxPtrSO BowIgnitionLighter;
    public VfxPtrSO BowStab;
    public VfxPtrSO BrokenArrow;
    public VfxPtrSO BrokenArrowDebris;
    public VfxPtrSO BrokenArrowSmall;
    public VfxPtrSO CannonCharge;
    public VfxPtrSO CannonShellBullet_StartExplosion;
    public VfxPtrSO CannonShellFire;
    public VfxPtrSO CommonBullet_EndExplosion;
    public VfxPtrSO CommonBullet_StartExplosion;
    public VfxPtrSO DeathStruggleEnd;
    public VfxPtrSO DeathStruggle_Loop;
    public VfxPtrSO Dissolve;
    public VfxPtrSO Drunk;
    public VfxPtrSO EatCoin;
    public VfxPtrSO ExplosionAirRecovery;
    public VfxPtrSO ExplosionBing;
    public VfxPtrSO ExplosionBubble;
    public VfxPtrSO ExplosionBun;
    public VfxPtrSO ExplosionCoin_Small;
    public VfxPtrSO ExplosionFlour;
    public VfxPtrSO ExplosionHatOn;
    public VfxPtrSO ExplosionHlbPoop;
    public VfxPtrSO ExplosionIce;
    public VfxPtrSO ExplosionIgnition;
    public VfxPtrSO ExplosionJiaozi;
    public VfxPtrSO ExplosionLightning;
    public VfxPtrSO ExplosionLuckyBag;
    public VfxPtrSO ExplosionPoison;
    public VfxPtrSO ExplosionRadish;
    public VfxPtrSO ExplosionRasengan;
    public VfxPtrSO ExplosionRed;
    public VfxPtrSO ExplosionWotou;
    public VfxPtrSO FieldGrease;
    public VfxPtrSO ForeheadBarrier;
    public VfxPtrSO GetGround;
    public VfxPtrSO Grease;
    public VfxPtrSO HatDashExplosion;
    public VfxPtrSO HatDashQi;
    public VfxPtrSO Healing;
    public VfxPtrSO IceBullet_EndExplosion;
    public VfxPtrSO IceBullet_StartExplosion;
    public VfxPtrSO IceExplosionTreasury;
    public VfxPtrSO Ignition;
    public VfxPtrSO InkBlood;
    public VfxPtrSO InkBloodSmall;
    public VfxPtrSO InkWaterDropBig;
    public VfxPtrSO InkWaterDropSmallLv1;
    public VfxPtrSO InkWaterDropSmallLv2;
    public VfxPtrSO Jiao;
    public VfxPtrSO JiaoQi;
    public VfxPtrSO Jump;
    public VfxPtrSO LeafFall;
    public VfxPtrSO LockBreak;
    public VfxPtrSO Locked;
    public VfxPtrSO MusicNoteTargetBuff;
    public VfxPtrSO MusicNote_EndExplosion;
    public VfxPtrSO NanShou_Loop;
    public VfxPtrSO ParalyzedBuff;
    public VfxPtrSO PoisonBuff;
    public VfxPtrSO PoopBounce;
    public VfxPtrSO PoopBreak;
    public VfxPtrSO QiangShoot;
    public VfxPtrSO QiangStab;
    public VfxPtrSO QiangStabChargeOver;
    public VfxPtrSO QiangStabCharging;
    public VfxPtrSO QuestionMark;
    public VfxPtrSO Reborn;
    public VfxPtrSO RedExplosionSmall;
    public VfxPtrSO RockBreak;
    public VfxPtrSO ShellBreak;
    public VfxPtrSO ShuiMuCharge;
    public VfxPtrSO SkeletonBreak;
    public VfxPtrSO SporeBreak;
    public VfxPtrSO TrailAxe;
    public VfxPtrSO TrailGrease;
    public VfxPtrSO TrailHuangHat;
    public VfxPtrSO TrailIce;
    public VfxPtrSO TrailIgnition;
    public VfxPtrSO TrailLeiHouPoop;
    public VfxPtrSO TrailNinjiaDart;
    public VfxPtrSO TrailPotCha;
    public VfxPtrSO TrailRasengan;
    public VfxPtrSO TrailSword;
    public VfxPtrSO UltActive;
    public VfxPtrSO UltCharging;
    public VfxPtrSO UltFire;
    public VfxPtrSO VnCircle;
    public VfxPtrSO VnCircleBreak;
    public VfxPtrSO WalkingDust;
    public VfxPtrSO ZldUltBuff;
}

[Serializable]
public class VfxPrefabLib
{
    /// <summary>
    /// Entries have no names, so their meaning rests on position alone. Inserting or reordering
    /// elements shifts every index that callers use, and the array may be null or hold null slots.
    /// </summary>
    public GameObject[] Arr;
}
