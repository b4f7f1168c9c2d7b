/*
 * Integer keys for static data tables, one static class per table; within each class the numbers
 * run from 0 without gaps, so the highest value plus one is the entry count, and 0 is always a
 * real entry rather than a "none" marker. Being const, each value is copied into the code that
 * uses it at compile time, so changing a number takes effect only where that code is rebuilt.
 */
using System;

/// <summary>
/// Bosses fill 0–12, each plain boss followed by its Pro variant, so a Pro key is its base key plus
/// one (DongYu 2, DongYuPro 3); FinalBoss at 4 has no Pro.
/// </summary>
[Serializable]
public static class StaticDataPkAdventure
{
    public const int Boss_DaLeiHou = 0;
    public const int Boss_DaLeiHouPro = 1;
    public const int Boss_DongYu = 2;
    public const int Boss_DongYuPro = 3;
    public const int Boss_FinalBoss = 4;
    public const int Boss_HaiKui = 5;
    public const int Boss_HaiKuiPro = 6;
    public const int Boss_HorseRider = 7;
    public const int Boss_HorseRiderPro = 8;
    public const int Boss_Lhzl = 9;
    public const int Boss_LhzlPro = 10;
    public const int Boss_LongBug = 11;
    public const int Boss_LongBugPro = 12;
    /// <summary>
    /// SA keys are the two-digit number in the name plus 13: SA_00Qmdz is 13 and SA_17Zxr is 17 +
    /// 13 = 30.
    /// </summary>
    public const int SA_00Qmdz = 13;
    public const int SA_01Bbtt = 14;
    public const int SA_02Gsp = 15;
    public const int SA_03Zyjx = 16;
    public const int SA_04Mtx = 17;
    public const int SA_05Dfc = 18;
    public const int SA_06Yqqx1 = 19;
    public const int SA_07Lbkh = 20;
    public const int SA_08Kqwr = 21;
    public const int SA_09Dbz = 22;
    public const int SA_10Tkqlz = 23;
    public const int SA_11Mtfw = 24;
    public const int SA_12Dmyx1 = 25;
    public const int SA_13Dmyx2 = 26;
    public const int SA_14Nzwd = 27;
    public const int SA_15Fthq = 28;
    public const int SA_16Yqqx2 = 29;
    public const int SA_17Zxr = 30;
    /// <summary>
    /// Test and Example_RandomizeTerrain close the table at 31 and 32, 33 keys in all.
    /// </summary>
    public const int Test = 31;
    public const int Example_RandomizeTerrain = 32;
}

/// <summary>
/// Eight ammo keys, 0–7, in name order.
/// </summary>
[Serializable]
public static class StaticDataPkAmmo
{
    public const int DefaultShot = 0;
    public const int ExplosiveShot = 1;
    public const int GreaseShot = 2;
    public const int MeteorShot = 3;
    public const int PenetrationShot = 4;
    public const int SeekingShot = 5;
    public const int SerialShot = 6;
    public const int SplitShot = 7;
}

/// <summary>
/// Damage keys are in name order and do not follow DamageType: DamageType.Lightning is 1, but here
/// DamageLightning is 3 and 1 is DamageFoot, so a cast between the two picks the wrong entry.
/// </summary>
[Serializable]
public static class StaticDataPkAttribute
{
    public const int DamageDuzi = 0;
    public const int DamageFoot = 1;
    public const int DamageForehead = 2;
    public const int DamageLightning = 3;
    public const int DamagePoison = 4;
    public const int DamageRadish = 5;
    public const int DamageSword = 6;
    public const int MaxHp = 7;
    public const int MultiplierDefense = 8;
    public const int MultiplierDownSpeed = 9;
    public const int MultiplierFineSpeed = 10;
    public const int MultiplierStomp = 11;
    public const int MultiplierWeapon = 12;
    public const int UltLevel = 13;
    /// <summary>
    /// PerkPoint and CriticalRate come after the name-ordered keys 0–13 and break that order.
    /// </summary>
    public const int PerkPoint = 14;
    public const int CriticalRate = 15;
}

/// <summary>
/// 98 buff keys, 0–97. Up to 50 they follow name order; Can_ keys fill 51–69 and LongBar keys
/// 72–86, each in name order, and keys from 87 on follow no order.
/// </summary>
[Serializable]
public static class StaticDataPkBuff
{
    public const int AteSpore = 0;
    public const int Bhc = 1;
    public const int BhPrimaryCooldown = 2;
    public const int BowDebris = 3;
    public const int BowXhzt = 4;
    public const int CannonShellReloading = 5;
    public const int CoinAttractor = 6;
    public const int DongYuSurround = 7;
    public const int Drunk = 8;
    public const int DzLevel = 9;
    public const int EyeField = 10;
    public const int Foot = 11;
    public const int ForeheadBarrier = 12;
    public const int ForeheadSpawner = 13;
    public const int Hgmj = 14;
    public const int HjCounter = 15;
    public const int HlbCurseCan0 = 16;
    public const int HlbCurseCan1 = 17;
    public const int HlbCurseCostume = 18;
    public const int HlbCurseHb = 19;
    public const int HlbCurseKll = 20;
    public const int HlbCurseWeapon = 21;
    public const int HlbCurseWeaponSpeedUp = 22;
    public const int HlbCurseYg = 23;
    public const int HlbCurseYys = 24;
    public const int Ignition = 25;
    public const int IgnitionCombatEvent = 26;
    public const int IgnitionDebugRunOff = 27;
    public const int MusicNoteTrackForHlb = 28;
    public const int NjCounter = 29;
    public const int NjCriticalHit = 30;
    public const int Paralysed = 31;
    public const int Poison = 32;
    public const int RadishCount = 33;
    public const int RadishReloading = 34;
    public const int Reverse = 35;
    public const int Sword = 36;
    public const int SwordDz = 37;
    public const int SwordDzSpawner = 38;
    public const int SwordSpawner = 39;
    /// <summary>
    /// Ult keys occupy 40–46 as one block.
    /// </summary>
    public const int UltDk = 40;
    public const int UltDz = 41;
    public const int UltJ = 42;
    public const int UltLb = 43;
    public const int UltLh = 44;
    public const int UltLly = 45;
    public const int UltSm = 46;
    public const int VnCounter = 47;
    public const int WeaponAxeReloading = 48;
    public const int WeaponQiangReloading = 49;
    public const int WeaponQinReloading = 50;
    /// <summary>
    /// Can_ keys with 0/1 suffixes come in adjacent pairs, so the 1 variant is always the 0 variant
    /// plus one, e.g. Can_Dczh0 52 and Can_Dczh1 53.
    /// </summary>
    public const int Can_Bpzh = 51;
    public const int Can_Dczh0 = 52;
    public const int Can_Dczh1 = 53;
    public const int Can_Dyzh0 = 54;
    public const int Can_Dyzh1 = 55;
    public const int Can_Hdzh0 = 56;
    public const int Can_Hdzh1 = 57;
    public const int Can_Jyszh = 58;
    public const int Can_Ldzh0 = 59;
    public const int Can_Ldzh1 = 60;
    public const int Can_Phzh0 = 61;
    public const int Can_Phzh1 = 62;
    public const int Can_Tjzh = 63;
    public const int Can_Tszh0 = 64;
    public const int Can_Tszh1 = 65;
    public const int Can_Twzh = 66;
    public const int Can_Yllzh = 67;
    public const int Can_Ysqzh = 68;
    public const int Can_Zkdzh = 69;
    public const int Clkc = 70;
    public const int Hlj = 71;
    /// <summary>
    /// Fifteen LongBar keys, 72–86, in name order.
    /// </summary>
    public const int LongBarConcentrate = 72;
    public const int LongBarHaveMorality = 73;
    public const int LongBarHaveStrength = 74;
    public const int LongBarItemSales = 75;
    public const int LongBarLoveBing = 76;
    public const int LongBarLovePrint = 77;
    public const int LongBarMerchandiseMisery = 78;
    public const int LongBarOneMoreChance = 79;
    public const int LongBarTavernMastery = 80;
    public const int LongBarThrowBigHat = 81;
    public const int LongBarUnsatisfactory = 82;
    public const int LongBarVeryDurable = 83;
    public const int LongBarWishHealth = 84;
    public const int LongBarWishRegrowth = 85;
    public const int LongBarWishWealth = 86;
    public const int Rts_MoveSpeedUp = 87;
    public const int Hlb_Speedshooting = 88;
    /// <summary>
    /// Several later identifiers use Chinese characters, which C# allows in names; refer to them
    /// exactly as written.
    /// </summary>
    public const int 冥顽骄兵 = 89;
    public const int SneezingSpeedUpPerk = 90;
    public const int JieyinSword = 91;
    public const int IncreaseMoveSpeedWhenTear = 92;
    public const int 性能下降_减速 = 93;
    public const int 快速且死亡 = 94;
    public const int 性能下降_癫 = 95;
    public const int ForeheadMemory = 96;
    public const int JianFa = 97;
}

/// <summary>
/// Ten choice keys; Potion1 to Potion4 take 6 to 9, so PotionN is N + 5.
/// </summary>
[Serializable]
public static class StaticDataPkChoice
{
    public const int ChefManChat = 0;
    public const int ChefManEat = 1;
    public const int ChooseAmmo = 2;
    public const int ChooseHero = 3;
    public const int ChoosePerk = 4;
    public const int TreeManNoPerk = 5;
    public const int Potion1 = 6;
    public const int Potion2 = 7;
    public const int Potion3 = 8;
    public const int Potion4 = 9;
}

/// <summary>
/// 77 combat event keys grouped by prefix: Diarrhea 0–5, Food 6–19, Bad 20–50, Neutral 51–55,
/// LuckyBag 56–68, and eight unprefixed keys at 69–76.
/// </summary>
[Serializable]
public static class StaticDataPkCombatEvent
{
    public const int Diarrhea_0 = 0;
    public const int Diarrhea_Bbz = 1;
    public const int Diarrhea_Ccl = 2;
    public const int Diarrhea_Cwzq = 3;
    public const int Diarrhea_Fkdg = 4;
    public const int Diarrhea_Gjyws = 5;
    public const int Food_Cb = 6;
    public const int Food_Cdf = 7;
    public const int Food_Clkc = 8;
    public const int Food_Dtcm = 9;
    public const int Food_Jbgz = 10;
    public const int Food_Jdg = 11;
    public const int Food_Jdgb = 12;
    public const int Food_Kc = 13;
    public const int Food_Khs = 14;
    public const int Food_Kll = 15;
    public const int Food_Klm = 16;
    public const int Food_Kmj = 17;
    public const int Food_Rjm = 18;
    public const int Food_Slf = 19;
    public const int Bad_All2 = 20;
    public const int Bad_Cd = 21;
    public const int Bad_Crsh2 = 22;
    public const int Bad_Dashss = 23;
    public const int Bad_Drbd1 = 24;
    public const int Bad_Drsx1 = 25;
    public const int Bad_Eskillss = 26;
    public const int Bad_Etj = 27;
    public const int Bad_Fyjd1 = 28;
    public const int Bad_Fyjd2 = 29;
    /// <summary>
    /// Numbered Bad_ variants sit next to each other, e.g. Bad_Fyjd1 to Bad_Fyjd3 at 28–30.
    /// </summary>
    public const int Bad_Fyjd3 = 30;
    public const int Bad_Ghzj1 = 31;
    public const int Bad_Ghzj2 = 32;
    public const int Bad_Hbxs1 = 33;
    public const int Bad_Hbxs2 = 34;
    public const int Bad_Hlbyx1 = 35;
    public const int Bad_Jzfz = 36;
    public const int Bad_Kbc1 = 37;
    public const int Bad_Kbc2 = 38;
    public const int Bad_Kbc3 = 39;
    public const int Bad_Kjk = 40;
    public const int Bad_Map = 41;
    public const int Bad_Nochoice = 42;
    public const int Bad_Rmjl = 43;
    public const int Bad_Sbsh1 = 44;
    public const int Bad_Ssws = 45;
    public const int Bad_Stompss = 46;
    public const int Bad_Wq1 = 47;
    public const int Bad_Wq2 = 48;
    public const int Bad_Zywn1 = 49;
    public const int Bad_Zywn2 = 50;
    public const int Neutral_Bx1 = 51;
    public const int Neutral_Bx2 = 52;
    public const int Neutral_Hlbtm = 53;
    public const int Neutral_Jxxt = 54;
    public const int Neutral_Xzxt = 55;
    /// <summary>
    /// LuckyBag keys are ordered as text, so 10–14 come before 2: LuckyBag_10 is 56 and LuckyBag_2
    /// is 61, and no single offset maps the number in a name to its key.
    /// </summary>
    public const int LuckyBag_10 = 56;
    public const int LuckyBag_11 = 57;
    public const int LuckyBag_12 = 58;
    public const int LuckyBag_13 = 59;
    public const int LuckyBag_14 = 60;
    public const int LuckyBag_2 = 61;
    public const int LuckyBag_3 = 62;
    public const int LuckyBag_4 = 63;
    public const int LuckyBag_5 = 64;
    public const int LuckyBag_6 = 65;
    public const int LuckyBag_7 = 66;
    public const int LuckyBag_8 = 67;
    public const int LuckyBag_9 = 68;
    /// <summary>
    /// Keys 69–76 follow neither a prefix nor name order.
    /// </summary>
    public const int SHRINK_AIR_BURST = 69;
    public const int EXPAND_AIR_BURST = 70;
    public const int CUT_ONE_LEG = 71;
    public const int TARGET_RECOVERY_NO_DELAY = 72;
    public const int ForceToWearHat = 73;
    public const int CobblestoneRoadII = 74;
    public const int HydrangeaTimeII = 75;
    public const int EnemyInjuryValue = 76;
}

/// <summary>
/// Thirteen costume keys, 0–12, in name order.
/// </summary>
[Serializable]
public static class StaticDataPkCostume
{
    public const int Bing = 0;
    public const int Can = 1;
    public const int Charge = 2;
    public const int Coin = 3;
    public const int Curse = 4;
    public const int DongYu = 5;
    public const int Execute = 6;
    public const int HorseRider = 7;
    public const int Hp = 8;
    public const int LeiBian = 9;
    public const int Sports = 10;
    public const int Telecontrol = 11;
    public const int Toad = 12;
}

[Serializable]
public static class StaticDataPkDrug
{
    public const int PermanentDrug = 0;
    public const int TemporaryDrug = 1;
}

/// <summary>
/// IDrugSelector yields ALRARO.VeldaRia.StaticDataDrugArchetype objects, not these integer keys.
/// </summary>
[Serializable]
public static class StaticDataPkDrugArchetype
{
    public const int GreaterDrug = 0;
    public const int HpDrug = 1;
    public const int LesserDrug = 2;
}

/// <summary>
/// Effect keys are in name order, which puts each Greater effect four below its Lesser match
/// (GreaterWeapon 2, LesserWeapon 6), with IncreaseHp at 3 between; the gap comes from sorting, not
/// from any rule here.
/// </summary>
[Serializable]
public static class StaticDataPkDrugEffect
{
    public const int GreaterDefence = 0;
    public const int GreaterSaiya = 1;
    public const int GreaterWeapon = 2;
    public const int IncreaseHp = 3;
    public const int LesserDefence = 4;
    public const int LesserSaiya = 5;
    public const int LesserWeapon = 6;
}
