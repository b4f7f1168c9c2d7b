/*
 * Integer ids for three separate key spaces: entries in StaticDataPkQuest, skills in
 * StaticDataPkSkill and weapons in StaticDataPkWeapon. Each class numbers its constants from 0
 * upward with no gaps or repeats, so one number means different things in different classes: 0 is
 * Run_Final1, AxeShoot and Axe. Within a group of like prefixes the names run in alphabetical
 * order ignoring case, and the ids follow that order, so adding a name in the middle renumbers
 * every later entry. Because these are const fields, callers compile the numbers in and must be
 * rebuilt after any renumbering.
 */
using System;

[Serializable]
public static class StaticDataPkQuest
{
    /// <summary>
    /// The quest ids open with seven Run_ entries, 0 to 6, then one System_ entry at 7; the prefix
    /// groups follow one another in a fixed order (Run, System, Achievement, Costume, LongBar,
    /// Weapon, Acquire, Consume, Kill) that is not alphabetical, while the names inside each group
    /// are.
    /// </summary>
    public const int Run_Final1 = 0;
    public const int Run_Final2 = 1;
    public const int Run_Gobi2 = 2;
    public const int Run_Mountain1 = 3;
    public const int Run_Mountain2 = 4;
    public const int Run_Sea1 = 5;
    public const int Run_Sea2 = 6;
    public const int System_Persona2 = 7;
    /// <summary>
    /// Achievement_ entries occupy the contiguous range 8 through 72, 65 ids; any range check over
    /// this group must move if an entry is added before or inside it.
    /// </summary>
    public const int Achievement_Alotof_Coin = 8;
    public const int Achievement_Alotof_Fish = 9;
    public const int Achievement_Alotof_Nang = 10;
    public const int Achievement_Boring = 11;
    /// <summary>
    /// Each Boss_ name here is directly followed by its Pro variant, since a longer name sorts
    /// right after its own prefix: Boss_Daleihou is 12 and Boss_DaleihouPro is 13.
    /// </summary>
    public const int Achievement_Boss_Daleihou = 12;
    public const int Achievement_Boss_DaleihouPro = 13;
    public const int Achievement_Boss_Dongyu = 14;
    public const int Achievement_Boss_DongyuPro = 15;
    public const int Achievement_Boss_Final = 16;
    public const int Achievement_Boss_Haikui = 17;
    public const int Achievement_Boss_HaikuiPro = 18;
    public const int Achievement_Boss_Horserider = 19;
    public const int Achievement_Boss_HorseriderPro = 20;
    public const int Achievement_Boss_Lhzl = 21;
    public const int Achievement_Boss_LhzlPro = 22;
    public const int Achievement_Boss_Longbug = 23;
    public const int Achievement_Boss_LongbugPro = 24;
    public const int Achievement_Breathtaking = 25;
    /// <summary>
    /// Numeric suffixes sort as text, not as numbers: Combo_10 gets 26 and Combo_5 gets 27, because
    /// '1' sorts before '5'.
    /// </summary>
    public const int Achievement_Combo_10 = 26;
    public const int Achievement_Combo_5 = 27;
    public const int Achievement_Confident = 28;
    public const int Achievement_Exchange_Done = 29;
    public const int Achievement_Hate_3 = 30;
    public const int Achievement_Heat_Mode = 31;
    public const int Achievement_Item_Niddle = 32;
    public const int Achievement_Item_Tm = 33;
    public const int Achievement_Lobby_Die = 34;
    public const int Achievement_No_Refund = 35;
    public const int Achievement_Ohshit = 36;
    public const int Achievement_Ouch = 37;
    public const int Achievement_PortalScare = 38;
    /// <summary>
    /// Progress_ ids 39 to 53 follow the same text order: Progress_1 is 39, Progress_10 is 40, and
    /// Progress_5 lands at 48 after Progress_45, so the id does not grow with the number in the
    /// name.
    /// </summary>
    public const int Achievement_Progress_1 = 39;
    public const int Achievement_Progress_10 = 40;
    public const int Achievement_Progress_15 = 41;
    public const int Achievement_Progress_20 = 42;
    public const int Achievement_Progress_25 = 43;
    public const int Achievement_Progress_30 = 44;
    public const int Achievement_Progress_35 = 45;
    public const int Achievement_Progress_40 = 46;
    public const int Achievement_Progress_45 = 47;
    public const int Achievement_Progress_5 = 48;
    public const int Achievement_Progress_50 = 49;
    public const int Achievement_Progress_55 = 50;
    public const int Achievement_Progress_60 = 51;
    public const int Achievement_Progress_65 = 52;
    public const int Achievement_Progress_70 = 53;
    public const int Achievement_Sb = 54;
    public const int Achievement_Time_10 = 55;
    public const int Achievement_Time_5 = 56;
    public const int Achievement_Tutorial_Done = 57;
    public const int Achievement_Ult_3 = 58;
    public const int Achievement_Unlock_All_Can = 59;
    public const int Achievement_Unlock_All_Costume = 60;
    public const int Achievement_Unlock_All_Enemy = 61;
    public const int Achievement_Unlock_All_Food = 62;
    public const int Achievement_Unlock_All_Item = 63;
    public const int Achievement_Unlock_All_Longbar = 64;
    public const int Achievement_Unlock_All_Weapon = 65;
    public const int Achievement_Wb_Dk = 66;
    public const int Achievement_Wb_Dz = 67;
    public const int Achievement_Wb_J = 68;
    public const int Achievement_Wb_Lb = 69;
    public const int Achievement_Wb_Lh = 70;
    public const int Achievement_Wb_Lly = 71;
    public const int Achievement_Wb_Sm = 72;
    /// <summary>
    /// Costume_ entries take 73 to 84, twelve ids, from Costume_Bing at 73 to Costume_Toad at 84.
    /// </summary>
    public const int Costume_Bing = 73;
    public const int Costume_Can = 74;
    public const int Costume_Charge = 75;
    public const int Costume_Coin = 76;
    public const int Costume_Curse = 77;
    public const int Costume_DongYu = 78;
    public const int Costume_Execute = 79;
    public const int Costume_HorseRider = 80;
    public const int Costume_LeiBian = 81;
    public const int Costume_Sports = 82;
    public const int Costume_Telecontrol = 83;
    public const int Costume_Toad = 84;
    /// <summary>
    /// LongBar_1 to LongBar_5 map to 85 to 89, so here the suffix plus 84 gives the id; that holds
    /// only because single digits sort in numeric order.
    /// </summary>
    public const int LongBar_1 = 85;
    public const int LongBar_2 = 86;
    public const int LongBar_3 = 87;
    public const int LongBar_4 = 88;
    public const int LongBar_5 = 89;
    /// <summary>
    /// The digit in a Weapon_ name is not the StaticDataPkWeapon value: Weapon_1_Qiang is 90 here
    /// while StaticDataPkWeapon.Qiang is 3, and Weapon_2_Cannon is 91 while
    /// StaticDataPkWeapon.Cannon is 2, so there is no arithmetic link between the two classes.
    /// </summary>
    public const int Weapon_1_Qiang = 90;
    public const int Weapon_2_Cannon = 91;
    public const int Weapon_3_Axe = 92;
    public const int Weapon_4_Qin = 93;
    /// <summary>
    /// Acquire_ entries span 94 to 302 in sub-blocks keyed by the second name part: Axe 94 to 110,
    /// Bow 111 to 127, Cannon 128 to 144, Can 145 to 174, then the Dk, Dz, J, Lb, Lh and Lly blocks
    /// from 175 to 230, Qiang 231 to 247, Qin 248 to 264, Sm 265 to 271 and Uni 272 to 302.
    /// </summary>
    public const int Acquire_Axe_AxeBjdhq = 94;
    public const int Acquire_Axe_AxeDlhw = 95;
    public const int Acquire_Axe_Fthfj = 96;
    public const int Acquire_Axe_Fthfy = 97;
    public const int Acquire_Axe_Fthfzs = 98;
    public const int Acquire_Axe_Hbwdc = 99;
    public const int Acquire_Axe_Hgmj = 100;
    public const int Acquire_Axe_Hj = 101;
    public const int Acquire_Axe_Kqdlx = 102;
    public const int Acquire_Axe_Lkhx = 103;
    public const int Acquire_Axe_Mds = 104;
    public const int Acquire_Axe_Nnmb = 105;
    public const int Acquire_Axe_Sdmds = 106;
    public const int Acquire_Axe_Tsme = 107;
    public const int Acquire_Axe_Wjwb = 108;
    public const int Acquire_Axe_Zlmb = 109;
    public const int Acquire_Axe_Zshx = 110;
    public const int Acquire_Bow_BowBjdhq = 111;
    public const int Acquire_Bow_BowXhzt = 112;
    public const int Acquire_Bow_BowZt = 113;
    public const int Acquire_Bow_Dbjt = 114;
    public const int Acquire_Bow_Hjt = 115;
    public const int Acquire_Bow_Jsjd = 116;
    public const int Acquire_Bow_Lfzjt = 117;
    public const int Acquire_Bow_Psq = 118;
    public const int Acquire_Bow_Rhbdwms = 119;
    public const int Acquire_Bow_Rhbdwmwmb = 120;
    public const int Acquire_Bow_Rhbdwmx = 121;
    public const int Acquire_Bow_Sljd = 122;
    public const int Acquire_Bow_Tsme = 123;
    public const int Acquire_Bow_Vnhx = 124;
    public const int Acquire_Bow_Xbjt = 125;
    public const int Acquire_Bow_Xhq = 126;
    public const int Acquire_Bow_Xlhx = 127;
    /// <summary>
    /// Acquire_Cannon_ (128 to 144) comes before Acquire_Can_ (145 to 174) because in this ordering
    /// '_' sorts after 'n', so 'Cann' ranks ahead of 'Can_'.
    /// </summary>
    public const int Acquire_Cannon_Bydy = 128;
    public const int Acquire_Cannon_CannonBjdhq = 129;
    public const int Acquire_Cannon_CannonXhzt = 130;
    public const int Acquire_Cannon_CannonZt = 131;
    public const int Acquire_Cannon_Fdmj = 132;
    public const int Acquire_Cannon_Hlj = 133;
    public const int Acquire_Cannon_Jxddh = 134;
    public const int Acquire_Cannon_Jxddl = 135;
    public const int Acquire_Cannon_Jxddxc = 136;
    public const int Acquire_Cannon_Pyapzz = 137;
    public const int Acquire_Cannon_Rhy = 138;
    public const int Acquire_Cannon_Rlxhdb = 139;
    public const int Acquire_Cannon_Rlxs = 140;
    public const int Acquire_Cannon_Rlxx = 141;
    public const int Acquire_Cannon_Tsme = 142;
    public const int Acquire_Cannon_Zbmj = 143;
    public const int Acquire_Cannon_Zdrhx = 144;
    public const int Acquire_Can_Bdzh = 145;
    public const int Acquire_Can_Bhzh = 146;
    public const int Acquire_Can_Bpzh = 147;
    /// <summary>
    /// Names that differ only by a trailing 0 or 1 get adjacent ids, such as Dczh0 at 148 and Dczh1
    /// at 149.
    /// </summary>
    public const int Acquire_Can_Dczh0 = 148;
    public const int Acquire_Can_Dczh1 = 149;
    public const int Acquire_Can_Djjzh = 150;
    public const int Acquire_Can_Dyzh0 = 151;
    public const int Acquire_Can_Dyzh1 = 152;
    public const int Acquire_Can_Hdzh0 = 153;
    public const int Acquire_Can_Hdzh1 = 154;
    public const int Acquire_Can_Jyszh = 155;
    public const int Acquire_Can_Jyzh = 156;
    public const int Acquire_Can_Kbzh = 157;
    public const int Acquire_Can_Ldzh0 = 158;
    public const int Acquire_Can_Ldzh1 = 159;
    public const int Acquire_Can_Phzh0 = 160;
    public const int Acquire_Can_Phzh1 = 161;
    public const int Acquire_Can_Rszh0 = 162;
    public const int Acquire_Can_Rszh1 = 163;
    public const int Acquire_Can_Sbzh = 164;
    public const int Acquire_Can_Tjzh = 165;
    public const int Acquire_Can_Tszh0 = 166;
    public const int Acquire_Can_Tszh1 = 167;
    public const int Acquire_Can_Twzh = 168;
    public const int Acquire_Can_Xjjzh = 169;
    public const int Acquire_Can_Xzzh = 170;
    public const int Acquire_Can_Yllzh = 171;
    public const int Acquire_Can_Ysqzh = 172;
    public const int Acquire_Can_Zkdzh = 173;
    public const int Acquire_Can_Zsmzh = 174;
    /// <summary>
    /// From 175 the second part runs into the rest with no underscore (DkDash, DkUlt), so each of
    /// these blocks is ordered by the whole joined name: Dk 175 to 185, Dz 186 to 195, J 196 to 204
    /// and Lb 205 to 216.
    /// </summary>
    public const int Acquire_DkDash = 175;
    public const int Acquire_DkDk = 176;
    public const int Acquire_DkDz = 177;
    public const int Acquire_DkJ = 178;
    public const int Acquire_DkLh = 179;
    public const int Acquire_DkLly = 180;
    public const int Acquire_DkPassive = 181;
    public const int Acquire_DkSecondary = 182;
    public const int Acquire_DkSm = 183;
    public const int Acquire_DkStomp = 184;
    public const int Acquire_DkUlt = 185;
    public const int Acquire_DzDash = 186;
    public const int Acquire_DzDz = 187;
    public const int Acquire_DzJ = 188;
    public const int Acquire_DzLh = 189;
    public const int Acquire_DzLly = 190;
    public const int Acquire_DzPassive = 191;
    public const int Acquire_DzSecondary = 192;
    public const int Acquire_DzSm = 193;
    public const int Acquire_DzStomp = 194;
    public const int Acquire_DzUlt = 195;
    public const int Acquire_JDash = 196;
    public const int Acquire_JJ = 197;
    public const int Acquire_JLh = 198;
    public const int Acquire_JLly = 199;
    public const int Acquire_JPrimary = 200;
    public const int Acquire_JSecondary = 201;
    public const int Acquire_JSm = 202;
    public const int Acquire_JStomp = 203;
    public const int Acquire_JUlt = 204;
    public const int Acquire_LbDash = 205;
    public const int Acquire_LbDk = 206;
    public const int Acquire_LbDz = 207;
    public const int Acquire_LbJ = 208;
    public const int Acquire_LbLb = 209;
    public const int Acquire_LbLh = 210;
    public const int Acquire_LbLly = 211;
    public const int Acquire_LbPassive = 212;
    public const int Acquire_LbSecondary = 213;
    public const int Acquire_LbSm = 214;
    public const int Acquire_LbStomp = 215;
    public const int Acquire_LbUlt = 216;
    /// <summary>
    /// Lh (217 to 222) precedes Lly (223 to 230) because 'h' sorts before 'l'; Sm (265 to 271)
    /// comes after the Qiang and Qin blocks for the same letter-order reason.
    /// </summary>
    public const int Acquire_LhHat = 217;
    public const int Acquire_LhLh = 218;
    public const int Acquire_LhPrimary = 219;
    public const int Acquire_LhSecondary = 220;
    public const int Acquire_LhStomp = 221;
    public const int Acquire_LhUlt = 222;
    public const int Acquire_LlyHat = 223;
    public const int Acquire_LlyLh = 224;
    public const int Acquire_LlyLly = 225;
    public const int Acquire_LlyPrimary = 226;
    public const int Acquire_LlySecondary = 227;
    public const int Acquire_LlySm = 228;
    public const int Acquire_LlyStomp = 229;
    public const int Acquire_LlyUlt = 230;
    /// <summary>
    /// Acquire_Qiang_ (231 to 247) precedes Acquire_Qin_ (248 to 264) because 'Qia' sorts before
    /// 'Qin'; the Axe, Bow, Cannon, Qiang and Qin blocks hold 17 ids each, while Can has 30 and Uni
    /// 31.
    /// </summary>
    public const int Acquire_Qiang_Cnst = 231;
    public const int Acquire_Qiang_Dbf = 232;
    public const int Acquire_Qiang_Fhst = 233;
    public const int Acquire_Qiang_Hnyljz = 234;
    public const int Acquire_Qiang_Hnylxlb = 235;
    public const int Acquire_Qiang_Hnylyz = 236;
    public const int Acquire_Qiang_Kse = 237;
    public const int Acquire_Qiang_QiangBjdhq = 238;
    public const int Acquire_Qiang_QiangDlhw = 239;
    public const int Acquire_Qiang_QiangXhzt = 240;
    public const int Acquire_Qiang_QiangZt = 241;
    public const int Acquire_Qiang_Tsme = 242;
    public const int Acquire_Qiang_Zjqfqj = 243;
    public const int Acquire_Qiang_Zjqfs = 244;
    public const int Acquire_Qiang_Zjqfx = 245;
    public const int Acquire_Qiang_Zjqg = 246;
    public const int Acquire_Qiang_Zyhx = 247;
    public const int Acquire_Qin_Gcdqp = 248;
    public const int Acquire_Qin_Hpsx = 249;
    public const int Acquire_Qin_QinBjdhq = 250;
    public const int Acquire_Qin_QinDlhw = 251;
    public const int Acquire_Qin_QinXhzt = 252;
    public const int Acquire_Qin_QinZt = 253;
    public const int Acquire_Qin_Rdczs = 254;
    public const int Acquire_Qin_Rdczx = 255;
    public const int Acquire_Qin_Rdczxb = 256;
    public const int Acquire_Qin_Sx = 257;
    public const int Acquire_Qin_Tcdqhx = 258;
    public const int Acquire_Qin_Tsme = 259;
    public const int Acquire_Qin_Yjztc = 260;
    public const int Acquire_Qin_Yjzthb = 261;
    public const int Acquire_Qin_Yjztz = 262;
    public const int Acquire_Qin_Yqmzy = 263;
    public const int Acquire_Qin_Yyjh = 264;
    public const int Acquire_SmDash = 265;
    public const int Acquire_SmHat = 266;
    public const int Acquire_SmLh = 267;
    public const int Acquire_SmPrimary = 268;
    public const int Acquire_SmSm = 269;
    public const int Acquire_SmStomp = 270;
    public const int Acquire_SmUlt = 271;
    public const int Acquire_Uni_Bhc = 272;
    public const int Acquire_Uni_Dhj = 273;
    public const int Acquire_Uni_Fxtzsc = 274;
    public const int Acquire_Uni_Ghmhq = 275;
    public const int Acquire_Uni_Hbzw = 276;
    public const int Acquire_Uni_Hjdhq = 277;
    public const int Acquire_Uni_Hkc = 278;
    public const int Acquire_Uni_J = 279;
    public const int Acquire_Uni_Jhbd = 280;
    public const int Acquire_Uni_Jzgssc = 281;
    public const int Acquire_Uni_Jzkfzn = 282;
    public const int Acquire_Uni_Jzlsxl = 283;
    public const int Acquire_Uni_Lj = 284;
    public const int Acquire_Uni_Ltlhb = 285;
    public const int Acquire_Uni_Myf = 286;
    public const int Acquire_Uni_Pfcz = 287;
    public const int Acquire_Uni_Pllhb = 288;
    public const int Acquire_Uni_Ptlhb = 289;
    public const int Acquire_Uni_Qrhm = 290;
    public const int Acquire_Uni_Sn = 291;
    public const int Acquire_Uni_Tc = 292;
    public const int Acquire_Uni_Tdqg = 293;
    public const int Acquire_Uni_Tdsg = 294;
    public const int Acquire_Uni_Tsj = 295;
    public const int Acquire_Uni_Wj = 296;
    public const int Acquire_Uni_Wotou = 297;
    public const int Acquire_Uni_Yg = 298;
    public const int Acquire_Uni_Ylhb = 299;
    public const int Acquire_Uni_Yys = 300;
    public const int Acquire_Uni_Z = 301;
    public const int Acquire_Uni_Zyts = 302;
    /// <summary>
    /// Consume_Food_ entries fill 303 to 332, thirty ids, between the Acquire_ and Kill_ groups.
    /// </summary>
    public const int Consume_Food_Bbb = 303;
    public const int Consume_Food_Cb = 304;
    public const int Consume_Food_Cdf = 305;
    public const int Consume_Food_Clkc = 306;
    public const int Consume_Food_Dtcm = 307;
    public const int Consume_Food_Dtsk = 308;
    public const int Consume_Food_Dze = 309;
    public const int Consume_Food_Hall = 310;
    public const int Consume_Food_Jbgz = 311;
    public const int Consume_Food_Jdg = 312;
    public const int Consume_Food_Jdgb = 313;
    public const int Consume_Food_Kc = 314;
    public const int Consume_Food_Kcy = 315;
    public const int Consume_Food_Khs = 316;
    public const int Consume_Food_Kll = 317;
    public const int Consume_Food_Klm = 318;
    public const int Consume_Food_Kmj = 319;
    public const int Consume_Food_Lhz = 320;
    public const int Consume_Food_Md = 321;
    public const int Consume_Food_Mllp = 322;
    public const int Consume_Food_Pj = 323;
    public const int Consume_Food_Pszj = 324;
    public const int Consume_Food_Rjm = 325;
    public const int Consume_Food_Slf = 326;
    public const int Consume_Food_Thl = 327;
    public const int Consume_Food_Tsd = 328;
    public const int Consume_Food_Xg = 329;
    public const int Consume_Food_Ybs = 330;
    public const int Consume_Food_Zxy = 331;
    public const int Consume_Food_Zznc = 332;
    /// <summary>
    /// Kill_ entries run from 333 to 455, 123 ids; adding a quest name anywhere above this group
    /// shifts every Kill_ id by one.
    /// </summary>
    public const int Kill_BaiLuoBo_Child = 333;
    public const int Kill_Bomber = 334;
    public const int Kill_BomberV2 = 335;
    public const int Kill_Chest = 336;
    public const int Kill_ChestBig = 337;
    public const int Kill_ChestMonster = 338;
    /// <summary>
    /// Boss variants are not grouped by tier: the ordering gives DaLeiHouBoss 339, DaLeiHouBoss2
    /// 340, DaLeiHouBoss2Pro 341, DaLeiHouBossPro 342 and DaLeiHouBossPro2 343, so 'Pro' and '2'
    /// suffixes interleave by text order.
    /// </summary>
    public const int Kill_DaLeiHouBoss = 339;
    public const int Kill_DaLeiHouBoss2 = 340;
    public const int Kill_DaLeiHouBoss2Pro = 341;
    public const int Kill_DaLeiHouBossPro = 342;
    public const int Kill_DaLeiHouBossPro2 = 343;
    /// <summary>
    /// Names that extend the same stem sort by the next character: DongYu 344, DongYu3_Lightning
    /// 345 (a digit), DongYuBoss 346 and the other capitalised extensions, and only then the
    /// DongYu_ names from 355, since '_' comes after letters in this ordering.
    /// </summary>
    public const int Kill_DongYu = 344;
    public const int Kill_DongYu3_Lightning = 345;
    public const int Kill_DongYuBoss = 346;
    public const int Kill_DongYuBossPro = 347;
    public const int Kill_DongYuCrazy_DoubleHead = 348;
    public const int Kill_DongYuCrazy_Knifes3 = 349;
    public const int Kill_DongYuCrazy_Knifes6 = 350;
    public const int Kill_DongYuCrazy_Spear = 351;
    public const int Kill_DongYuDuel_SpellBullet = 352;
    public const int Kill_DongYuHorror_Drunk = 353;
    public const int Kill_DongYuHorror_SpellBullet = 354;
    public const int Kill_DongYu_Complex = 355;
    public const int Kill_DongYu_DoubleHead = 356;
    public const int Kill_DongYu_Drunk = 357;
    public const int Kill_DongYu_Hammer = 358;
    public const int Kill_DongYu_Knifes = 359;
    public const int Kill_DongYu_Lightning = 360;
    public const int Kill_DongYu_QuaHead = 361;
    public const int Kill_DongYu_Spear = 362;
    public const int Kill_DongYu_SpellBullet = 363;
    public const int Kill_DongYu_TripleHead = 364;
    /// <summary>
    /// The same rule places EyeBig_ChargeDash (367) after EyeBigElite (366), and every EyeBig,
    /// EyeBlind and EyeBounce name (365 to 373) before the Eye_ names (374 to 381).
    /// </summary>
    public const int Kill_EyeBig = 365;
    public const int Kill_EyeBigElite = 366;
    public const int Kill_EyeBig_ChargeDash = 367;
    public const int Kill_EyeBig_Dash = 368;
    public const int Kill_EyeBlind = 369;
    public const int Kill_EyeBounce_Explosion_Big = 370;
    public const int Kill_EyeBounce_Explosion_Small = 371;
    public const int Kill_EyeBounce_Horse = 372;
    public const int Kill_EyeBounce_Middle = 373;
    public const int Kill_Eye_ChargeDash = 374;
    public const int Kill_Eye_Dash = 375;
    public const int Kill_Eye_Explosion = 376;
    public const int Kill_Eye_Explosion_Ice = 377;
    public const int Kill_Eye_Horse = 378;
    public const int Kill_Eye_Lightning = 379;
    public const int Kill_Eye_Middle = 380;
    public const int Kill_Eye_Weak = 381;
    public const int Kill_FinalBoss1 = 382;
    public const int Kill_FinalBoss2 = 383;
    public const int Kill_FinalBoss3 = 384;
    public const int Kill_HaiKuiBoss = 385;
    public const int Kill_HaiKuiBossPro = 386;
    public const int Kill_HaiKuiM = 387;
    public const int Kill_HaiKuiS = 388;
    /// <summary>
    /// Case is ignored when ordering: Hailizi is 389 and HaiLuo 390, and the Wb_ and WB_ names
    /// interleave across 438 to 444 as if written in one case.
    /// </summary>
    public const int Kill_Hailizi = 389;
    public const int Kill_HaiLuo = 390;
    public const int Kill_HaiXingL = 391;
    public const int Kill_HaiXingS = 392;
    public const int Kill_HorseCactus = 393;
    public const int Kill_HorseCactus3 = 394;
    public const int Kill_HorseRiderBoss = 395;
    public const int Kill_HorseRiderBoss2 = 396;
    public const int Kill_HorseRiderBoss2Pro = 397;
    public const int Kill_HorseRiderBossPro = 398;
    public const int Kill_HorseRiderCrazy = 399;
    public const int Kill_HorseRiderCrazyWeapon = 400;
    public const int Kill_HorseRiderFly = 401;
    public const int Kill_HorseRiderJump = 402;
    public const int Kill_HorseRiderWeapon = 403;
    public const int Kill_KuiHouer = 404;
    public const int Kill_KuiHouerQiYu = 405;
    public const int Kill_KuiHouerQiYu_WeaponAim = 406;
    public const int Kill_KuiHouerQiYu_WeaponSpin = 407;
    public const int Kill_LanHaiXing = 408;
    public const int Kill_LanHaiXing_Child = 409;
    public const int Kill_LeiHouer_Head = 410;
    public const int Kill_LeiHouer_Melee = 411;
    public const int Kill_LeiHouer_Shoot = 412;
    public const int Kill_LhzlBoss = 413;
    public const int Kill_LhzlBossPro = 414;
    public const int Kill_LongBugBoss = 415;
    public const int Kill_LongBugBossPro = 416;
    public const int Kill_Maolizi = 417;
    public const int Kill_Mask = 418;
    public const int Kill_Ninja = 419;
    public const int Kill_NinjaElite = 420;
    public const int Kill_NinjaWooGuy = 421;
    public const int Kill_PotChaV1 = 422;
    public const int Kill_PotChaV2 = 423;
    public const int Kill_PotChaV3 = 424;
    public const int Kill_Scarecrow = 425;
    public const int Kill_SeaAnemoneBoss = 426;
    public const int Kill_SeaAnemoneBossPro = 427;
    public const int Kill_ShanLuoBo = 428;
    public const int Kill_ShanLuoBoSmall = 429;
    public const int Kill_ShuiHouerJump = 430;
    public const int Kill_ShuiHouerQiYu = 431;
    public const int Kill_ShuiHouerQiYuElite = 432;
    public const int Kill_ShuiHouerQu = 433;
    public const int Kill_ShuiLuoBo = 434;
    public const int Kill_ShuiLuoBoSmall = 435;
    public const int Kill_UrchinMountain = 436;
    public const int Kill_UrchinSea = 437;
    public const int Kill_Wb_DaKui = 438;
    public const int Kill_Wb_Duzi = 439;
    public const int Kill_WB_Jiao = 440;
    public const int Kill_WB_LeiHou = 441;
    public const int Kill_WB_LiLaoYi = 442;
    public const int Kill_Wb_LuoBo = 443;
    public const int Kill_WB_ShuiMu = 444;
    public const int Kill_XingXingL = 445;
    public const int Kill_YueHouer = 446;
    public const int Kill_YueHouerFly = 447;
    /// <summary>
    /// YueHouerFlyWeapon (448) precedes YueHouerFly_Melee (449) because '_' follows letters here.
    /// </summary>
    public const int Kill_YueHouerFlyWeapon = 448;
    public const int Kill_YueHouerFly_Melee = 449;
    public const int Kill_YueHouerFly_Shoot = 450;
    public const int Kill_YueHouerKid = 451;
    public const int Kill_YueHouerWeapon = 452;
    public const int Kill_YueHouer_Melee = 453;
    public const int Kill_YueHouer_Shoot = 454;
    /// <summary>
    /// Kill_ZhenMou is the highest quest id, 455, so valid quest ids are 0 to 455, 456 values in
    /// all; an array indexed by quest id needs at least 456 slots.
    /// </summary>
    public const int Kill_ZhenMou = 455;
}

/// <summary>
/// Skill ids 0 to 26 follow the same alphabetical rule; Null is an ordinary entry at 13, not 0, so
/// a default or zeroed int means AxeShoot rather than Null.
/// </summary>
[Serializable]
public static class StaticDataPkSkill
{
    public const int AxeShoot = 0;
    public const int AxeSlash = 1;
    public const int BowBuff = 2;
    public const int BowShoot = 3;
    /// <summary>
    /// Can1 to Can4 take ids 4 to 7 and precede CannonShootShellAdv at 8 because digits sort before
    /// letters.
    /// </summary>
    public const int Can1 = 4;
    public const int Can2 = 5;
    public const int Can3 = 6;
    public const int Can4 = 7;
    public const int CannonShootShellAdv = 8;
    public const int CannonShootShellNormal = 9;
    public const int Execute = 10;
    public const int HatDash = 11;
    public const int HatThrow = 12;
    public const int Null = 13;
    public const int QiangShoot = 14;
    public const int QiangStab = 15;
    public const int QinGhost = 16;
    public const int QinPlay = 17;
    /// <summary>
    /// Ult names fill 18 to 26, the top of the range, so the skill ids number 27 in all.
    /// </summary>
    public const int UltBh = 18;
    public const int UltDk = 19;
    public const int UltDz = 20;
    public const int UltJ = 21;
    public const int UltLb = 22;
    public const int UltLh = 23;
    public const int UltLly = 24;
    public const int UltSm = 25;
    public const int UltZld = 26;
}

/// <summary>
/// Weapon ids 0 to 5 in alphabetical order; they match neither the Weapon_ digits nor the Acquire_
/// block numbers in StaticDataPkQuest, so converting between them needs an explicit mapping, and a
/// zeroed int means Axe.
/// </summary>
[Serializable]
public static class StaticDataPkWeapon
{
    public const int Axe = 0;
    public const int Bow = 1;
    public const int Cannon = 2;
    public const int Qiang = 3;
    public const int Qin = 4;
    public const int Uni = 5;
}
