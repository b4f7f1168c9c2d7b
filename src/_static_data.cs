/*
 * Declares fixed integer ids for ten game tables, such as enemies, heroes, perks and pickups, each
 * as a static class of int constants. Within each class the values start at 0 and rise by one in
 * declaration order with no gaps, so the highest value plus one gives that table's row count. The
 * classes hold no state and call nothing; they only supply compile-time numbers. Ids from
 * different classes overlap, and several names recur across classes with different values, so a
 * caller has to keep track of which table an int belongs to.
 */
#region Enums

#region Misc

/// <summary>
/// Every constant is a fixed row identifier for the enemy table, numbered densely from 0 to 130 in
/// declaration order. The values are compile-time constants, so callers bake them in. Renumbering
/// an entry changes what already-compiled callers and stored data refer to.
/// </summary>
[System.Serializable]
public static class StaticDataPkEnemy
{
    /// <summary>
    /// The first entry takes 0, so 0 is a real enemy id here and cannot stand for "no enemy". Code
    /// needing an empty marker must use a value outside 0..130.
    /// </summary>
    public const int BaiLuoBo_Child    = 0;
    /// <summary>
    /// The ids are plain ints, not an enum, so nothing stops an enemy id from being passed where
    /// another table's id is expected: Chest (5) equals StaticDataPkHero.Lh and
    /// StaticDataPkPick.ElementDk.
    /// </summary>
    public const int Bomber            = 1;
    public const int BomberLongBug     = 2;
    public const int BomberLongBugPro  = 3;
    public const int BomberV2          = 4;
    public const int Chest             = 5;
    public const int ChestBig          = 6;
    public const int ChestMonster      = 7;
    /// <summary>
    /// Entries sharing a prefix sit together, so DongYu names span 12-34 and Eye names span 35-53
    /// without gaps. A range check built on such a span breaks if an entry is inserted before or
    /// inside it.
    /// </summary>
    public const int DaLeiHouBoss      = 8;
    public const int DaLeiHouBoss2     = 9;
    public const int DaLeiHouBossPro   = 10;
    public const int DaLeiHouBossPro2  = 11;
    public const int DongYu            = 12;
    public const int DongYu3_Lightning = 13;
    public const int DongYuBoss        = 14;
    public const int DongYuBossPro     = 15;
    public const int DongYuCrazy_DoubleHead    = 16;
    public const int DongYuCrazy_Knifes3       = 17;
    public const int DongYuCrazy_Knifes6       = 18;
    public const int DongYuCrazy_Spear         = 19;
    public const int DongYuDuel_SpellBullet    = 20;
    public const int DongYuHorror_Drunk        = 21;
    public const int DongYuHorror_SpellBullet  = 22;
    public const int DongYu_Child         = 23;
    public const int DongYu_ChildPro      = 24;
    public const int DongYu_Complex       = 25;
    public const int DongYu_DoubleHead    = 26;
    public const int DongYu_Drunk   = 27;
    public const int DongYu_Hammer        = 28;
    public const int DongYu_Knifes        = 29;
    public const int DongYu_Lightning     = 30;
    public const int DongYu_QuaHead       = 31;
    public const int DongYu_Spear         = 32;
    public const int DongYu_SpellBullet   = 33;
    public const int DongYu_TripleHead    = 34;
    public const int EyeBig               = 35;
    public const int EyeBigElite          = 36;
    public const int EyeBig_ChargeDash    = 37;
    public const int EyeBig_Dash          = 38;
    public const int EyeBig_Explosion     = 39;
    public const int EyeBlind             = 40;
    public const int EyeBounce_Explosion_Big   = 41;
    public const int EyeBounce_Explosion_Small  = 42;
    public const int EyeBounce_Horse      = 43;
    public const int EyeBounce_Middle     = 44;
    public const int Eye_ChargeDash       = 45;
    public const int Eye_Dash             = 46;
    public const int Eye_Explosion        = 47;
    public const int Eye_Explosion_Ice       = 48;
    public const int Eye_Horse            = 49;
    public const int Eye_Lightning        = 50;
    public const int Eye_Middle           = 51;
    public const int Eye_Weak             = 52;
    public const int Eye_WeakDebug        = 53;
    public const int FinalBoss1              = 54;
    public const int FinalBoss2              = 55;
    public const int FinalBoss3              = 56;
    public const int HaiKuiBoss = 57;
    public const int HaiKuiBossPro = 58;
    public const int HaiKuiM = 59;
    public const int HaiKuiS = 60;
    public const int Hailizi = 61;
    public const int HaiLuo = 62;
    public const int HaiXingL = 63;
    public const int HaiXingS = 64;
    public const int HorseCactus          = 65;
    public const int HorseCactus3         = 66;
    public const int HorseCactus_SA       = 67;
    public const int HorseRiderBoss       = 68;
    public const int HorseRiderBossPro    = 69;
    public const int HorseRiderCrazy      = 70;
    public const int HorseRiderCrazyWeapon     = 71;
    public const int HorseRiderFly        = 72;
    public const int HorseRiderJump       = 73;
    public const int HorseRiderWeapon     = 74;
    public const int KuiHouer             = 75;
    public const int KuiHouerQiYu         = 76;
    public const int KuiHouerQiYu_WeaponAim    = 77;
    public const int KuiHouerQiYu_WeaponSpin   = 78;
    public const int LanHaiXing           = 79;
    public const int LanHaiXing_Child     = 80;
    public const int LeiHouer_Head      = 81;
    public const int LeiHouer_Melee     = 82;
    public const int LeiHouer_Shoot     = 83;
    public const int LhzlBoss           = 84;
    public const int LhzlBossPro        = 85;
    public const int LongBugBoss    = 86;
    public const int LongBugBossPro = 87;
    public const int Maolizi        = 88;
    public const int Mask                 = 89;
    public const int Ninja          = 90;
    public const int NinjaElite     = 91;
    public const int NinjaWooGuy     = 92;
    public const int NinjaWooGuy_Next = 93;
    public const int PotChaV1  = 94;
    public const int PotChaV2  = 95;
    public const int PotChaV3  = 96;
    public const int Scarecrow  = 97;
    public const int ShanLuoBo       = 98;
    public const int ShanLuoBoSmall  = 99;
    public const int ShuiHouerJump  = 100;
    public const int ShuiHouerQiYu  = 101;
    public const int ShuiHouerQiYuElite  = 102;
    public const int ShuiHouerQiYuElite_SA  = 103;
    public const int ShuiHouerQu    = 104;
    public const int ShuiLuoBo       = 105;
    public const int ShuiLuoBoSmall  = 106;
    public const int UrchinMountain  = 107;
    public const int UrchinSea  = 108;
    public const int Wb_DaKui        = 109;
    public const int Wb_Duzi         = 110;
    public const int WB_Jiao         = 111;
    public const int WB_LeiHou       = 112;
    public const int WB_LiLaoYi      = 113;
    public const int Wb_LuoBo       = 114;
    public const int WB_ShuiMu       = 115;
    public const int XingXingL      = 116;
    public const int XingXingS      = 117;
    public const int YueHouer            = 118;
    public const int YueHouerFly         = 119;
    public const int YueHouerFlyWeapon   = 120;
    public const int YueHouerFly_Melee   = 121;
    public const int YueHouerFly_Melee_SA = 122;
    public const int YueHouerFly_Shoot   = 123;
    public const int YueHouerFly_Shoot_SA  = 124;
    public const int YueHouerKid         = 125;
    public const int YueHouerWeapon      = 126;
    public const int YueHouer_Melee      = 127;
    public const int YueHouer_Shoot      = 128;
    public const int ZhenMou          = 129;
    /// <summary>
    /// EnemyTypeEnemy_005 (the vault king of gold nodes) is the highest id at 130, so a table
    /// indexed by these ids needs 131 rows. An entry added after it would take 131, and any size
    /// derived from the last id must move with it.
    /// </summary>
    public const int EnemyTypeEnemy_005 = 130;
}

/// <summary>
/// Seven token ids, 0-6. The word Token also names StaticDataPkMoney.Token (15) and
/// StaticDataPkPick.Token (17), so the same word carries three unrelated numbers.
/// </summary>
[System.Serializable]
public static class StaticDataPkEquipment
{
    public const int TokenDongYu  = 0;
    public const int TokenHorseRider  = 1;
    public const int TokenLeiHouer  = 2;
    public const int TokenLongBug  = 3;
    public const int TokenPotCha  = 4;
    public const int TokenSeaAnemone  = 5;
    public const int TokenShuiHouer  = 6;
}

/// <summary>
/// Nine hero ids, 0-8. The perk and pickup tables keep this order but leave out Bh (0) and Zld (8),
/// so a hero id is not a direct offset into them. Dk is hero 1, but ElementDk is pickup 5 and Dk's
/// first skill perk is 194.
/// </summary>
[System.Serializable]
public static class StaticDataPkHero
{
    public const int Bh  = 0;
    public const int Dk  = 1;
    public const int Dz  = 2;
    public const int J  = 3;
    public const int Lb  = 4;
    public const int Lh  = 5;
    public const int Lly  = 6;
    public const int Sm  = 7;
    public const int Zld  = 8;
}

/// <summary>
/// Dk and Zld reuse hero codes but not always hero values. Zld is 2 here and 8 in StaticDataPkHero,
/// and Dk happens to be 1 in both. Bnpl has no entry in the hero table.
/// </summary>
[System.Serializable]
public static class StaticDataPkHeroCard
{
    public const int Bnpl  = 0;
    public const int Dk  = 1;
    public const int Zld  = 2;
}

/// <summary>
/// RestoreHp is the only incident id, so 0 is the whole valid range.
/// </summary>
[System.Serializable]
public static class StaticDataPkIncident
{
    public const int RestoreHp  = 0;
}

[System.Serializable]
public static class StaticDataPkLock
{
    public const int Run_Final1  = 0;
    public const int Run_Final2  = 1;
    public const int Run_Gobi2  = 2;
    public const int Run_Mountain1  = 3;
    public const int Run_Mountain2  = 4;
    public const int Run_Sea1  = 5;
    public const int Run_Sea2  = 6;
    public const int System_Persona2  = 7;
    /// <summary>
    /// The costume locks 8-19 name twelve costumes. The perk table gives three tiers to each of
    /// these and also to Costume_Hp, which has no lock, so the perk offset shifts after HorseRider.
    /// Lock Costume_HorseRider (15) matches perk 40+(15-8)*3 = 61. Lock Costume_LeiBian (16) would
    /// give 40+8*3 = 64, but Costume_LeiBian_1 is 67.
    /// </summary>
    public const int Costume_Bing  = 8;
    public const int Costume_Can  = 9;
    public const int Costume_Charge  = 10;
    public const int Costume_Coin  = 11;
    public const int Costume_Curse  = 12;
    public const int Costume_DongYu  = 13;
    public const int Costume_Execute  = 14;
    public const int Costume_HorseRider  = 15;
    public const int Costume_LeiBian  = 16;
    public const int Costume_Sports  = 17;
    public const int Costume_Telecontrol  = 18;
    public const int Costume_Toad  = 19;
    /// <summary>
    /// LongBar_n takes id 19+n, so LongBar_1 is 20 and LongBar_5 is 24. The suffix in the name runs
    /// 1-5 and is not the id.
    /// </summary>
    public const int LongBar_1  = 20;
    public const int LongBar_2  = 21;
    public const int LongBar_3  = 22;
    public const int LongBar_4  = 23;
    public const int LongBar_5  = 24;
    /// <summary>
    /// Weapon locks are numbered 1-4 in the order Qiang, Cannon, Axe, Qin (25-28). The perk table
    /// groups weapons as Axe, Bow, Cannon, Qiang, Qin, and Bow has no weapon lock.
    /// </summary>
    public const int Weapon_1_Qiang  = 25;
    public const int Weapon_2_Cannon  = 26;
    public const int Weapon_3_Axe  = 27;
    public const int Weapon_4_Qin  = 28;
}

[System.Serializable]
public static class StaticDataPkLongBar
{
    /// <summary>
    /// Fourteen ids, 0-13, with the three Wish entries adjacent at 11-13.
    /// </summary>
    public const int Concentrate  = 0;
    public const int HaveMorality  = 1;
    public const int HaveStrength  = 2;
    public const int ItemSales  = 3;
    public const int LoveBing  = 4;
    public const int LovePrint  = 5;
    public const int MerchandiseMisery  = 6;
    public const int OneMoreChance  = 7;
    public const int TavernMastery  = 8;
    public const int Unsatisfactory  = 9;
    public const int VeryDurable  = 10;
    public const int WishHealth  = 11;
    public const int WishRegrowth  = 12;
    public const int WishWealth  = 13;
}

/// <summary>
/// Sixteen ids, 0-15. The Heat entries take 3-10 contiguously, with HeatMax at 8 inside that run
/// rather than at its end, so a loop over 3..10 also visits HeatMax.
/// </summary>
[System.Serializable]
public static class StaticDataPkMoney
{
    /// <summary>
    /// Bing is 0 here and SpendBing is 14. In StaticDataPkPick, Bing is 1 and BigBing takes 0, so a
    /// money id and a pickup id of the same name are different numbers.
    /// </summary>
    public const int Bing  = 0;
    public const int DonationProgress  = 1;
    public const int DonationRewardCount  = 2;
    public const int HeatBlackFire  = 3;
    public const int HeatEnemyCount  = 4;
    public const int HeatEnemyDamage  = 5;
    public const int HeatExecuteInjury  = 6;
    public const int HeatHp  = 7;
    public const int HeatMax  = 8;
    public const int HeatProBoss  = 9;
    public const int HeatWbBoss  = 10;
    public const int HuangBi  = 11;
    public const int ProgressLevel  = 12;
    public const int ProgressPoint  = 13;
    public const int SpendBing  = 14;
    public const int Token  = 15;
}

/// <summary>
/// Perk ids run densely from 0 to 340 in prefix groups: Uni_Wotou (0), Can (1-39), costumes (40-78,
/// three tiers each), weapon groups Axe, Bow, Cannon, Qiang and Qin (79-163), the remaining Uni
/// entries (164-193), per-hero skills (194-228), hero pair entries (229-256) and the entries
/// without a group (257-340).
/// </summary>
[System.Serializable]
public static class StaticDataPkPerk
{
    public const int Uni_Wotou  = 0;
    /// <summary>
    /// Can ids run 1-39. Where a name comes with 0 and 1 suffixes, the pair is adjacent, so the 1
    /// variant is the 0 variant plus one: Can_Dczh0 is 4 and Can_Dczh1 is 5, and the same holds for
    /// Dyzh, Hdzh, Ldzh, Phzh, Rszh and Tszh.
    /// </summary>
    public const int Can_Bdzh  = 1;
    public const int Can_Bhzh  = 2;
    public const int Can_Bpzh  = 3;
    public const int Can_Dczh0  = 4;
    public const int Can_Dczh1  = 5;
    public const int Can_Djhzh  = 6;
    public const int Can_Djjzh  = 7;
    public const int Can_Dlzh  = 8;
    public const int Can_Dyzh0  = 9;
    public const int Can_Dyzh1  = 10;
    public const int Can_Hdzh0  = 11;
    public const int Can_Hdzh1  = 12;
    public const int Can_Jqzh  = 13;
    public const int Can_Jyszh  = 14;
    public const int Can_Jyzh  = 15;
    public const int Can_Kbzh  = 16;
    public const int Can_Ldzh0  = 17;
    public const int Can_Ldzh1  = 18;
    public const int Can_Nczh  = 19;
    public const int Can_Phzh0  = 20;
    public const int Can_Phzh1  = 21;
    public const int Can_Rszh0  = 22;
    public const int Can_Rszh1  = 23;
    public const int Can_Sbzh  = 24;
    public const int Can_Tdzh  = 25;
    public const int Can_Tjzh  = 26;
    public const int Can_Tszh0  = 27;
    public const int Can_Tszh1  = 28;
    public const int Can_Twzh  = 29;
    public const int Can_Xjhzh  = 30;
    public const int Can_Xjjzh  = 31;
    public const int Can_Xlhzh  = 32;
    public const int Can_Xzzh  = 33;
    public const int Can_Yfszh  = 34;
    public const int Can_Yllzh  = 35;
    public const int Can_Ysqzh  = 36;
    public const int Can_Zkdzh  = 37;
    public const int Can_Zldzh  = 38;
    public const int Can_Zsmzh  = 39;
    /// <summary>
    /// Each costume has three consecutive tiers, and the blocks start at 40 in declaration order.
    /// Tier t of the k-th costume (k from 0) is 40 + 3k + (t - 1). Costume_Hp is k = 8, so
    /// Costume_Hp_2 is 40 + 24 + 1 = 65.
    /// </summary>
    public const int Costume_Bing_1  = 40;
    public const int Costume_Bing_2  = 41;
    public const int Costume_Bing_3  = 42;
    public const int Costume_Can_1  = 43;
    public const int Costume_Can_2  = 44;
    public const int Costume_Can_3  = 45;
    public const int Costume_Charge_1  = 46;
    public const int Costume_Charge_2  = 47;
    public const int Costume_Charge_3  = 48;
    public const int Costume_Coin_1  = 49;
    public const int Costume_Coin_2  = 50;
    public const int Costume_Coin_3  = 51;
    public const int Costume_Curse_1  = 52;
    public const int Costume_Curse_2  = 53;
    public const int Costume_Curse_3  = 54;
    public const int Costume_DongYu_1  = 55;
    public const int Costume_DongYu_2  = 56;
    public const int Costume_DongYu_3  = 57;
    public const int Costume_Execute_1  = 58;
    public const int Costume_Execute_2  = 59;
    public const int Costume_Execute_3  = 60;
    public const int Costume_HorseRider_1  = 61;
    public const int Costume_HorseRider_2  = 62;
    public const int Costume_HorseRider_3  = 63;
    public const int Costume_Hp_1  = 64;
    public const int Costume_Hp_2  = 65;
    public const int Costume_Hp_3  = 66;
    public const int Costume_LeiBian_1  = 67;
    public const int Costume_LeiBian_2  = 68;
    public const int Costume_LeiBian_3  = 69;
    public const int Costume_Sports_1  = 70;
    public const int Costume_Sports_2  = 71;
    public const int Costume_Sports_3  = 72;
    public const int Costume_Telecontrol_1  = 73;
    public const int Costume_Telecontrol_2  = 74;
    public const int Costume_Telecontrol_3  = 75;
    public const int Costume_Toad_1  = 76;
    public const int Costume_Toad_2  = 77;
    public const int Costume_Toad_3  = 78;
    /// <summary>
    /// Each weapon group holds 17 ids: Axe 79-95, Bow 96-112, Cannon 113-129, Qiang 130-146 and Qin
    /// 147-163. Members don't sit at matching offsets across groups. Tsme is at 92, 108, 127, 141
    /// and 158, which is offset 13, 12, 14, 11 and 11, so no arithmetic maps a perk in one weapon
    /// group to its match in another.
    /// </summary>
    public const int Axe_AxeBjdhq  = 79;
    public const int Axe_AxeDlhw  = 80;
    public const int Axe_Fthfj  = 81;
    public const int Axe_Fthfy  = 82;
    public const int Axe_Fthfzs  = 83;
    public const int Axe_Hbwdc  = 84;
    public const int Axe_Hgmj  = 85;
    public const int Axe_Hj  = 86;
    public const int Axe_Kqdlx  = 87;
    public const int Axe_Lkhx  = 88;
    public const int Axe_Mds  = 89;
    public const int Axe_Nnmb  = 90;
    public const int Axe_Sdmds  = 91;
    public const int Axe_Tsme  = 92;
    public const int Axe_Wjwb  = 93;
    public const int Axe_Zlmb  = 94;
    public const int Axe_Zshx  = 95;
    public const int Bow_BowBjdhq  = 96;
    public const int Bow_BowXhzt  = 97;
    public const int Bow_BowZt  = 98;
    public const int Bow_Dbjt  = 99;
    public const int Bow_Hjt  = 100;
    public const int Bow_Jsjd  = 101;
    public const int Bow_Lfzjt  = 102;
    public const int Bow_Psq  = 103;
    public const int Bow_Rhbdwms  = 104;
    public const int Bow_Rhbdwmwmb  = 105;
    public const int Bow_Rhbdwmx  = 106;
    public const int Bow_Sljd  = 107;
    public const int Bow_Tsme  = 108;
    public const int Bow_Vnhx  = 109;
    public const int Bow_Xbjt  = 110;
    public const int Bow_Xhq  = 111;
    public const int Bow_Xlhx  = 112;
    public const int Cannon_Bydy  = 113;
    public const int Cannon_CannonBjdhq  = 114;
    public const int Cannon_CannonXhzt  = 115;
    public const int Cannon_CannonZt  = 116;
    public const int Cannon_Fdmj  = 117;
    public const int Cannon_Hlj  = 118;
    public const int Cannon_Jxddh  = 119;
    public const int Cannon_Jxddl  = 120;
    public const int Cannon_Jxddxc  = 121;
    public const int Cannon_Pyapzz  = 122;
    public const int Cannon_Rhy  = 123;
    public const int Cannon_Rlxhdb  = 124;
    public const int Cannon_Rlxs  = 125;
    public const int Cannon_Rlxx  = 126;
    public const int Cannon_Tsme  = 127;
    public const int Cannon_Zbmj  = 128;
    public const int Cannon_Zdrhx  = 129;
    public const int Qiang_Cnst  = 130;
    public const int Qiang_Dbf  = 131;
    public const int Qiang_Fhst  = 132;
    public const int Qiang_Hnyljz  = 133;
    public const int Qiang_Hnylxlb  = 134;
    public const int Qiang_Hnylyz  = 135;
    public const int Qiang_Kse  = 136;
    public const int Qiang_QiangBjdhq  = 137;
    public const int Qiang_QiangDlhw  = 138;
    public const int Qiang_QiangXhzt  = 139;
    public const int Qiang_QiangZt  = 140;
    public const int Qiang_Tsme  = 141;
    public const int Qiang_Zjqfqj  = 142;
    public const int Qiang_Zjqfs  = 143;
    public const int Qiang_Zjqfx  = 144;
    public const int Qiang_Zjqg  = 145;
    public const int Qiang_Zyhx  = 146;
    public const int Qin_Gcdqp  = 147;
    public const int Qin_Hpsx  = 148;
    public const int Qin_QinBjdhq  = 149;
    public const int Qin_QinDlhw  = 150;
    public const int Qin_QinXhzt  = 151;
    public const int Qin_QinZt  = 152;
    public const int Qin_Rdczs  = 153;
    public const int Qin_Rdczx  = 154;
    public const int Qin_Rdczxb  = 155;
    public const int Qin_Sx  = 156;
    public const int Qin_Tcdqhx  = 157;
    public const int Qin_Tsme  = 158;
    public const int Qin_Yjztc  = 159;
    public const int Qin_Yjzthb  = 160;
    public const int Qin_Yjztz  = 161;
    public const int Qin_Yqmzy  = 162;
    public const int Qin_Yyjh  = 163;
    /// <summary>
    /// These thirty Uni ids take 164-193 and are cut off from Uni_Wotou at 0. A range test over
    /// 164-193 therefore misses Uni_Wotou, and a prefix-based grouping has to add it separately.
    /// </summary>
    public const int Uni_Bhc  = 164;
    public const int Uni_Dhj  = 165;
    public const int Uni_Fxtzsc  = 166;
    public const int Uni_Ghmhq  = 167;
    public const int Uni_Hbzw  = 168;
    public const int Uni_Hjdhq  = 169;
    public const int Uni_Hkc  = 170;
    public const int Uni_J  = 171;
    public const int Uni_Jhbd  = 172;
    public const int Uni_Jzgssc  = 173;
    public const int Uni_Jzkfzn  = 174;
    public const int Uni_Jzlsxl  = 175;
    public const int Uni_Lj  = 176;
    public const int Uni_Ltlhb  = 177;
    public const int Uni_Myf  = 178;
    public const int Uni_Pfcz  = 179;
    public const int Uni_Pllhb  = 180;
    public const int Uni_Ptlhb  = 181;
    public const int Uni_Qrhm  = 182;
    public const int Uni_Sn  = 183;
    public const int Uni_Tc  = 184;
    public const int Uni_Tdqg  = 185;
    public const int Uni_Tdsg  = 186;
    public const int Uni_Tsj  = 187;
    public const int Uni_Wj  = 188;
    public const int Uni_Yg  = 189;
    public const int Uni_Ylhb  = 190;
    public const int Uni_Yys  = 191;
    public const int Uni_Z  = 192;
    public const int Uni_Zyts  = 193;
    /// <summary>
    /// Seven heroes (Dk, Dz, J, Lb, Lh, Lly, Sm) get five-wide blocks from 194, so hero k (from 0)
    /// starts at 194 + 5k. The first three slot names vary by hero (Dash, Passive, Hat, Primary,
    /// Secondary), but Stomp is always the block start + 3 and Ult the block start + 4. For
    /// example, LlyUlt = 194 + 5*5 + 4 = 223.
    /// </summary>
    public const int DkDash  = 194;
    public const int DkPassive  = 195;
    public const int DkSecondary  = 196;
    public const int DkStomp  = 197;
    public const int DkUlt  = 198;
    public const int DzDash  = 199;
    public const int DzPassive  = 200;
    public const int DzSecondary  = 201;
    public const int DzStomp  = 202;
    public const int DzUlt  = 203;
    public const int JDash  = 204;
    public const int JPrimary  = 205;
    public const int JSecondary  = 206;
    public const int JStomp  = 207;
    public const int JUlt  = 208;
    public const int LbDash  = 209;
    public const int LbPassive  = 210;
    public const int LbSecondary  = 211;
    public const int LbStomp  = 212;
    public const int LbUlt  = 213;
    public const int LhHat  = 214;
    public const int LhPrimary  = 215;
    public const int LhSecondary  = 216;
    public const int LhStomp  = 217;
    public const int LhUlt  = 218;
    public const int LlyHat  = 219;
    public const int LlyPrimary  = 220;
    public const int LlySecondary  = 221;
    public const int LlyStomp  = 222;
    public const int LlyUlt  = 223;
    public const int SmDash  = 224;
    public const int SmHat  = 225;
    public const int SmPrimary  = 226;
    public const int SmStomp  = 227;
    public const int SmUlt  = 228;
    /// <summary>
    /// The ids 229-256 hold each unordered pair of the seven skill heroes exactly once, 7*8/2 = 28
    /// entries with the self-pairs included. Only one spelling of each pair exists, and the order
    /// of the two codes is not fixed: there is LlyLh but no LhLly, and LbDk but no DkLb. A lookup
    /// that builds the name from two hero codes has to try both orders.
    /// </summary>
    public const int DkDk  = 229;
    public const int DkDz  = 230;
    public const int DkJ  = 231;
    public const int DkLh  = 232;
    public const int DkLly  = 233;
    public const int DkSm  = 234;
    public const int DzDz  = 235;
    public const int DzJ  = 236;
    public const int DzLh  = 237;
    public const int DzLly  = 238;
    public const int DzSm  = 239;
    public const int JJ  = 240;
    public const int JLh  = 241;
    public const int JLly  = 242;
    public const int JSm  = 243;
    public const int LbDk  = 244;
    public const int LbDz  = 245;
    public const int LbJ  = 246;
    public const int LbLb  = 247;
    public const int LbLh  = 248;
    public const int LbLly  = 249;
    public const int LbSm  = 250;
    public const int LhLh  = 251;
    public const int LlyLh  = 252;
    public const int LlyLly  = 253;
    public const int LlySm  = 254;
    public const int SmLh  = 255;
    public const int SmSm  = 256;
    /// <summary>
    /// The perks the scripts name without a prefix group take 257 onward, in the order their
    /// callers were first read.
    /// </summary>
    public const int RezaihatSneezeSpeedMultiplier  = 257;
    public const int JyCurseAndAlphaStrike  = 258;
    /// <summary>
    /// C# accepts CJK letters in identifiers, so names like this one and 付能_范围增加 (285) compile as
    /// written. Any caller or lookup by name must use the exact characters.
    /// </summary>
    public const int MuYangWorld极致三式的阔剑  = 259;
    public const int HuHanCao虎憨草  = 260;
    public const int YaoShoutefei跃手chuan挞飞  = 261;
    public const int SmCannonSpeedMultiplier  = 262;
    public const int SmCannonReloadSpeed  = 263;
    public const int Renjian22  = 264;
    public const int Renjian25  = 265;
    public const int Renjian26  = 266;
    public const int StartFsHaveZb  = 267;
    public const int XBR1  = 268;
    public const int Rts_SlashElitesCooldown  = 269;
    public const int Rts_TripleAttack  = 270;
    public const int Rts_NoBackswing  = 271;
    public const int Rts_AxeThrow  = 272;
    public const int Rts_AxeCritical  = 273;
    /// <summary>
    /// Rts_ and Rts100_ entries interleave across 269-284 rather than forming two runs.
    /// Rts_DownHighLight (278) sits between Rts100_DownHighLight (277) and Rts100_BigSpeedUp (279),
    /// so neither prefix maps to one contiguous range.
    /// </summary>
    public const int Rts100_TripleChargeShoot  = 274;
    public const int Rts100_LongHighLight  = 275;
    public const int Rts100_TimeStop  = 276;
    public const int Rts100_DownHighLight  = 277;
    public const int Rts_DownHighLight  = 278;
    public const int Rts100_BigSpeedUp  = 279;
    public const int Rts100_AddOneAdjuvant  = 280;
    public const int Rts_ExAdjuvant  = 281;
    public const int Rts_KeepTheAdjuvant  = 282;
    public const int Rts_ExSignal  = 283;
    public const int Rts_TripleReverseDivided  = 284;
    public const int 付能_范围增加  = 285;
    public const int 付能_起始时间减少  = 286;
    public const int 撒网_增加射击次数  = 287;
    public const int 撒网_增加射击次数I  = 288;
    public const int 撒网_增加射击次数II  = 289;
    public const int 普攻  = 290;
    public const int 暧昧_昏迷奇增益  = 291;
    public const int 暧昧_昏迷奇增益I  = 292;
    public const int 突奇_攻击时间增加  = 293;
    public const int 攻击回气  = 294;
    public const int 攻击回气I  = 295;
    public const int 攻击回气II  = 296;
    public const int 补刀  = 297;
    public const int ReflectionArc  = 298;
    public const int AxeAttackAddQi2R  = 299;
    public const int AxeAttackAddQi9R  = 300;
    public const int CannonReloadCapacityUp  = 301;
    public const int CannonReloadSpeedUp1  = 302;
    public const int CannonReloadSpeedUp2  = 303;
    public const int QiangMaxQiUp  = 304;
    public const int QiangTongTong  = 305;
    public const int QiangRecover  = 306;
    public const int QinMax1  = 307;
    public const int QinMax2  = 308;
    public const int QinMax3  = 309;
    public const int QinBonusInDown1  = 310;
    public const int QinBonusInDown2  = 311;
    public const int WeaponQinExplode  = 312;
    public const int Cha  = 313;
    public const int Mambo  = 314;
    public const int Salsa  = 315;
    public const int ToughForehead  = 316;
    public const int PearlMulticoloredChow  = 317;
    public const int LightColorExplosion1  = 318;
    public const int LightColorExplosion2  = 319;
    public const int HlbSpearLength  = 320;
    public const int TearInto2WithMoreNoteAndMusicNote  = 321;
    public const int TearInto5WithMoreNoteAndMusicNote  = 322;
    /// <summary>
    /// The ids rise by one while the numbers in the names go 2, 5, 10 and 15, so TearInto10 is 323,
    /// not 321 plus anything derived from 10.
    /// </summary>
    public const int TearInto10WithMoreNoteAndMusicNote  = 323;
    public const int TearInto15WithMoreNoteAndMusicNote  = 324;
    public const int SpeedUpWhenTearWithMoreNoteAndMusicNote  = 325;
    public const int EasierToTearInto2WithMoreNoteAndMusicNote  = 326;
    public const int GhostAIWithMoreNoteAndMusicNote  = 327;
    public const int BiggerTearEatingRange  = 328;
    /// <summary>
    /// The four Entry names take 329-332 contiguously.
    /// </summary>
    public const int Entry  = 329;
    public const int EntryForbidPerk  = 330;
    public const int EntryHmlForbidTask  = 331;
    public const int EntrySkill  = 332;
    public const int HlbBiOut0Dmg  = 333;
    public const int Out1GetStory0  = 334;
    public const int Out2GetStory1  = 335;
    public const int PickJuanZhou  = 336;
    public const int Story0Skill2GetWeapon  = 337;
    public const int WeaponOut3AddCrit  = 338;
    public const int 快速且死亡  = 339;
    /// <summary>
    /// 癫 is the highest perk id at 340, so a table indexed by perk id needs 341 rows.
    /// </summary>
    public const int 癫  = 340;
}

/// <summary>
/// Pickup ids run from 0 to 49. Element pickups ElementDk to ElementSm (5-11) follow the hero
/// order, but without Bh and Zld. Food entries take the contiguous range 19-48.
/// </summary>
[System.Serializable]
public static class StaticDataPkPick
{
    public const int BigBing  = 0;
    public const int Bing  = 1;
    public const int Bun  = 2;
    public const int BunSmall  = 3;
    public const int Dumpling  = 4;
    /// <summary>
    /// For the seven heroes between Bh and Zld, the element pickup id is 5 + (hero id - 1). Lly is
    /// hero 6, so ElementLly = 5 + 5 = 10.
    /// </summary>
    public const int ElementDk  = 5;
    public const int ElementDz  = 6;
    public const int ElementJ  = 7;
    public const int ElementLb  = 8;
    public const int ElementLh  = 9;
    public const int ElementLly  = 10;
    public const int ElementSm  = 11;
    public const int HlbLightningPoop  = 12;
    public const int HlbPoop  = 13;
    public const int Jiong  = 14;
    public const int LuckyBag  = 15;
    /// <summary>
    /// Perk here is pickup id 16, not a StaticDataPkPerk value. In the perk table, 16 is Can_Kbzh.
    /// </summary>
    public const int Perk  = 16;
    public const int Token  = 17;
    public const int Wotou  = 18;
    /// <summary>
    /// Food_Bbb (19) and Food_Zznc (48) bound the food run, so exactly 30 ids pass a 19..48 range
    /// test.
    /// </summary>
    public const int Food_Bbb  = 19;
    public const int Food_Cb  = 20;
    public const int Food_Cdf  = 21;
    public const int Food_Clkc  = 22;
    public const int Food_Dtcm  = 23;
    public const int Food_Dtsk  = 24;
    public const int Food_Dze  = 25;
    public const int Food_Hall  = 26;
    public const int Food_Jbgz  = 27;
    public const int Food_Jdg  = 28;
    public const int Food_Jdgb  = 29;
    public const int Food_Kc  = 30;
    public const int Food_Kcy  = 31;
    public const int Food_Khs  = 32;
    public const int Food_Kll  = 33;
    public const int Food_Klm  = 34;
    public const int Food_Kmj  = 35;
    public const int Food_Lhz  = 36;
    public const int Food_Md  = 37;
    public const int Food_Mllp  = 38;
    public const int Food_Pj  = 39;
    public const int Food_Pszj  = 40;
    public const int Food_Rjm  = 41;
    public const int Food_Slf  = 42;
    public const int Food_Thl  = 43;
    public const int Food_Tsd  = 44;
    public const int Food_Xg  = 45;
    public const int Food_Ybs  = 46;
    public const int Food_Zxy  = 47;
    public const int Food_Zznc  = 48;
    /// <summary>
    /// Ammo is the highest pickup id at 49, so a table indexed by pickup id needs 50 rows. It comes
    /// after the food run and falls outside a 19..48 food test.
    /// </summary>
    public const int Ammo  = 49;
}

#endregion

#endregion
