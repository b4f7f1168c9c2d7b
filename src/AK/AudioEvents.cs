/// <summary>
/// This file contains Wwise generated constant and type definitions.
/// You should not modify this file, as changes will be lost when regenerating.
/// </summary>

namespace AK
{
    public partial class BANKS
    {
        /// <summary>
        /// Bank IDs; the INIT bank is conventionally loaded before the others.
        /// </summary>
        public const uint INIT = 1355168291U;
        /// <summary>
        /// The two content banks are loaded by these IDs. Nothing in the constants encodes a load
        /// order, so the calling code must sequence these loads after INIT itself.
        /// </summary>
        public const uint HY_BGM = 1356993527U;
        public const uint HY_SFX = 1074186696U;
    }
    public partial class BUSSES
    {
        /// <summary>
        /// Every ID in these classes is a plain uint constant, so the compiler cannot tell a bus ID
        /// from an event or parameter ID. Passing SFX_BUS where an event is expected compiles and
        /// fails only inside the sound engine. Because each value is a C# const, it is copied into
        /// calling code at build time, so regenerated IDs take effect only after the callers are
        /// rebuilt.
        /// </summary>
        public const uint BGM_BUS = 1697111475U;
        public const uint GENERAL_BUS = 2294633237U;
        public const uint MASTER_AUDIO_BUS = 3803692087U;
        public const uint MOMENT_BUS = 2727142827U;
        public const uint PAUSE_BUS = 2817868075U;
        public const uint SFX_BUS = 1502772432U;
    }

    public partial class EVENTS
    {
        /// <summary>
        /// Play and stop events come in pairs for looping sounds; a Play started without its Stop
        /// partner keeps sounding.
        /// </summary>
        public const uint PLAY_AXEBACK = 2559784647U;
        /// <summary>
        /// Event IDs are posted to the sound engine against a game object. The same ID can be
        /// posted again while an earlier instance is still playing, which starts another instance.
        /// </summary>
        public const uint PLAY_AXEFLY = 1533880333U;
        public const uint PLAY_BGM_COMBAT_GOBI = 1831439123U;
        public const uint PLAY_BGM_COMBAT_GOBI2 = 3949326043U;
        public const uint PLAY_BGM_COMBAT_MOUNTAIN = 665688711U;
        public const uint PLAY_BGM_COMBAT_MOUNTAIN2 = 4249502391U;
        public const uint PLAY_BGM_COMBAT_SEA = 1533918295U;
        public const uint PLAY_BGM_COMBAT_SEA2 = 1153400007U;
        /// <summary>
        /// Numbered variants are separate IDs with no arithmetic relation. PLAY_BGM_FINAL_0 is
        /// 4132496308 but PLAY_BGM_FINAL_4 is 4132496304, so computing FINAL_0 + 4 gives
        /// 4132496312, which is no event in this set. Select a variant through an explicit table or
        /// switch instead.
        /// </summary>
        public const uint PLAY_BGM_FINAL_0 = 4132496308U;
        public const uint PLAY_BGM_FINAL_1 = 4132496309U;
        public const uint PLAY_BGM_FINAL_2 = 4132496310U;
        public const uint PLAY_BGM_FINAL_3 = 4132496311U;
        public const uint PLAY_BGM_FINAL_4 = 4132496304U;
        public const uint PLAY_BGM_GAMECLEARED = 370979079U;
        public const uint PLAY_BGM_LOBBY = 3410656877U;
        public const uint PLAY_BGM_PEACE = 2691958555U;
        public const uint PLAY_CHESTCREATE = 1460661813U;
        public const uint PLAY_COLLECTHEALPOTION = 849884999U;
        public const uint PLAY_COLLECTHUANGBI = 2885047680U;
        public const uint PLAY_ENEMYROTATE = 1759840563U;
        public const uint PLAY_EXPLOSION_AIRRECOVERY = 3107887595U;
        public const uint PLAY_EXPLOSION_HATON = 703167234U;
        public const uint PLAY_EXPLOSION_ICE = 3339925219U;
        public const uint PLAY_EXPLOSION_IGNITION = 4126780819U;
        public const uint PLAY_EYEBOUNCE = 1536229309U;
        public const uint PLAY_FLESH_GET_HURT_0 = 3674422418U;
        public const uint PLAY_FLESH_GET_HURT_1 = 3674422419U;
        public const uint PLAY_FOREHEADCHARGE = 1827528238U;
        public const uint PLAY_FOREHEADGO = 2738540504U;
        public const uint PLAY_FRIEND_MEDITATION = 2156308673U;
        public const uint PLAY_HATDASH = 1107008049U;
        public const uint PLAY_HATGOT = 1368093089U;
        public const uint PLAY_HATTHROW = 4266900043U;
        public const uint PLAY_HH_FLESH_FLESH = 412870258U;
        public const uint PLAY_HH_FLESH_GROUND = 3091612729U;
        public const uint PLAY_HH_FLESH_WOOD = 4183718007U;
        public const uint PLAY_HH_METAL_FLESH = 2633744509U;
        public const uint PLAY_HH_METAL_GROUND = 847670180U;
        public const uint PLAY_HH_METAL_METAL = 3516570578U;
        public const uint PLAY_HH_METAL_WOOD = 2888550550U;
        public const uint PLAY_HLB_BOW = 282646625U;
        public const uint PLAY_HLB_DIED = 1247470525U;
        public const uint PLAY_HLB_GET_GROUND = 2880663849U;
        public const uint PLAY_HLB_GET_HURT = 1227235803U;
        public const uint PLAY_HLB_HIGHLIGHT = 1894362405U;
        public const uint PLAY_HLB_JUMP = 2505872087U;
        public const uint PLAY_HLB_PICK_AMMO = 3441704061U;
        public const uint PLAY_HLB_PICK_EAT = 1305661871U;
        public const uint PLAY_HLB_SHOOT = 1963810536U;
        public const uint PLAY_HLB_SPECIALSKILLREADY = 287133196U;
        /// <summary>
        /// Index order and numeric order disagree here too: PLAY_HLB_STAB1 is 3039800568, one less
        /// than PLAY_HLB_STAB0 at 3039800569.
        /// </summary>
        public const uint PLAY_HLB_STAB0 = 3039800569U;
        public const uint PLAY_HLB_STAB1 = 3039800568U;
        public const uint PLAY_HLBCURSE = 4124635654U;
        public const uint PLAY_HLBSTARTEXECUTE = 2614263161U;
        public const uint PLAY_HOUERJUMP = 3024148363U;
        public const uint PLAY_HUANGQIEXPLOSION = 3815214496U;
        public const uint PLAY_ICEBULLET_OVER = 3452112760U;
        public const uint PLAY_ICEBULLET_SPAWN = 1908371979U;
        public const uint PLAY_INTERMISSION = 347046926U;
        public const uint PLAY_KBZH = 995491735U;
        public const uint PLAY_LAST_DIE = 1986539037U;
        public const uint PLAY_LIGHTNING = 2817589652U;
        public const uint PLAY_LOBBYGATECLOSE = 3777224005U;
        /// <summary>
        /// PLAY_LOBBYGATEOPEN and PLAY_LOBBYGATEOPEN_LOOP are distinct events, and only the _LOOP
        /// one has a matching STOP_ entry below.
        /// </summary>
        public const uint PLAY_LOBBYGATEOPEN = 2083656143U;
        public const uint PLAY_LOBBYGATEOPEN_LOOP = 3351609908U;
        public const uint PLAY_LOCKBREAK = 860677420U;
        public const uint PLAY_LONGBUGBITE = 2519557232U;
        public const uint PLAY_PICKBOUNCE = 219628789U;
        public const uint PLAY_QINMUSICGHOST = 504322064U;
        public const uint PLAY_QINMUSICNOTE = 3333996687U;
        public const uint PLAY_QINMUSICNOTEOVER = 884061325U;
        public const uint PLAY_RAIN = 2838936948U;
        public const uint PLAY_RASENGA = 3125115209U;
        public const uint PLAY_SHAKEBIG = 1739723178U;
        public const uint PLAY_SHAKESMALL = 1447697437U;
        public const uint PLAY_SHUIHOUERQU = 776292864U;
        public const uint PLAY_STOMPDUZI = 2222383067U;
        public const uint PLAY_TELEPORTER_IN = 1371789108U;
        public const uint PLAY_TELEPORTER_OUT = 3795627603U;
        public const uint PLAY_THUNDER = 3870462868U;
        public const uint PLAY_UI_BOSSENTER = 1395174246U;
        /// <summary>
        /// The three button events are three unrelated IDs, and BUTTON1 (2320305464) sorts below
        /// BUTTON0 (2320305465). Keep any selection by index in an explicit list.
        /// </summary>
        public const uint PLAY_UI_BUTTON0 = 2320305465U;
        public const uint PLAY_UI_BUTTON1 = 2320305464U;
        public const uint PLAY_UI_BUTTON2 = 2320305467U;
        public const uint PLAY_UI_CARD_CHEW = 2239353853U;
        public const uint PLAY_UI_CARD_PURCHASE = 1172523633U;
        public const uint PLAY_UI_CARD_STAMP = 2386144421U;
        public const uint PLAY_UI_COMMON = 2756643284U;
        public const uint PLAY_UI_DONATE = 447595254U;
        public const uint PLAY_UI_LOBBYTUTORIAL = 1510423679U;
        public const uint PLAY_UI_MAP_OFF = 3508582309U;
        public const uint PLAY_UI_MAP_ON = 2842890009U;
        public const uint PLAY_UI_MISSION_COMPLETE_0 = 2383877482U;
        public const uint PLAY_UI_MISSION_COMPLETE_1 = 2383877483U;
        public const uint PLAY_UI_PROGRESSNUM = 2180879906U;
        public const uint PLAY_UI_SPRING = 4205136588U;
        public const uint PLAY_UI_STAMP_0 = 4110996649U;
        public const uint PLAY_UI_STAMP_1 = 4110996648U;
        public const uint PLAY_UI_TOOLBARDOING = 936047053U;
        public const uint PLAY_UI_TOOLBARDONE = 749307104U;
        public const uint PLAY_UI_ULTREADY = 137921525U;
        public const uint PLAY_ULT_CHARGE = 2330011742U;
        public const uint PLAY_ULT_OVER = 2948657704U;
        public const uint PLAY_ULT_SQUAT = 3747231732U;
        public const uint PLAY_WB_JIAO_JUMP = 3008270914U;
        public const uint PLAY_WB_JIAO_KICK = 875185928U;
        public const uint PLAY_WEAPON_BOW_STAB = 1368102646U;
        public const uint PLAY_WOO = 2989542875U;
        /// <summary>
        /// Each STOP_ ID here matches a PLAY_ name, except STOP_BGM_ALL, which has no PLAY_BGM_ALL.
        /// Any PLAY_ event without a STOP_ namesake has no dedicated stop event in this set.
        /// </summary>
        public const uint STOP_AXEFLY = 3790860423U;
        /// <summary>
        /// None of the PLAY_BGM_ events has its own STOP_ entry, so this single event is the only
        /// music stop defined here.
        /// </summary>
        public const uint STOP_BGM_ALL = 4254187606U;
        public const uint STOP_ENEMYROTATE = 3342394737U;
        public const uint STOP_FRIEND_MEDITATION = 1398783755U;
        public const uint STOP_HLB_BOW = 3710384471U;
        /// <summary>
        /// Only STAB1 has a stop event. PLAY_HLB_STAB0 has no STOP_HLB_STAB0 counterpart.
        /// </summary>
        public const uint STOP_HLB_STAB1 = 3569004186U;
        public const uint STOP_LOBBYGATEOPEN_LOOP = 3658179718U;
        public const uint STOP_RAIN = 3206237490U;
        public const uint STOP_UI_PROGRESSNUM = 1375407920U;
        public const uint STOP_WOO = 405863593U;
    }

    public partial class GAME_PARAMETERS
    {
        /// <summary>
        /// Real-time parameter IDs, set per game object or globally through the sound engine.
        /// </summary>
        public const uint BGM_FACTOR01 = 3457458384U;
        /// <summary>
        /// BGMVOLUME (3043206523) is a different ID from BGM_BUS (1697111475), and SFXVOLUME
        /// differs from SFX_BUS in the same way. Use these parameter IDs only with
        /// parameter-setting calls and the bus IDs only with bus calls.
        /// </summary>
        public const uint BGMVOLUME = 3043206523U;
        public const uint BNPLWEAPONROTATESPEED = 3380768101U;
        public const uint CAMERASIZE = 415990619U;
        /// <summary>
        /// Parameter values are floats. The ID alone carries no range, so the valid range of each
        /// parameter lives in the sound project, not in this code.
        /// </summary>
        public const uint GENERALTIMESCALE = 2806463162U;
        public const uint GP_HLB_GETGROUND = 4125882299U;
        public const uint GP_HLB_SHOOT = 1033235131U;
        public const uint HORSEROTATESPEED = 2304001982U;
        public const uint LOBBY_ACCOMPAGNEMENT = 245954240U;
        public const uint LOBBY_MELODY = 3749915410U;
        public const uint LOBBY_PERCUSSION = 2767523965U;
        public const uint LONGBUGHLBDISTANCE = 2302454694U;
        public const uint LUOBOMINEPERCENTAGE = 4164810803U;
        public const uint LUOBOSEEDSPEED = 2382501610U;
        public const uint SFXVOLUME = 988953028U;
        public const uint TOHLBDISTANCE = 4086973205U;
        public const uint WEAPONHITSPEED = 820031529U;
        public const uint YANCHOUFIRESTRENGTH = 63340565U;
    }

    public partial class STATES
    {
        public partial class BGM_COMBAT_STAGE_STATE
        {
            /// <summary>
            /// Each state group has its own GROUP ID; a state is set by passing both the group and
            /// a value from its STATE class.
            /// </summary>
            public const uint GROUP = 928111033U;

            public partial class STATE
            {
                /// <summary>
                /// A state is always set as a pair. Setting END in this group passes 928111033 as
                /// the group and 529726532 as the state.
                /// </summary>
                public const uint END = 529726532U;
                public const uint HIGH = 3550808449U;
                /// <summary>
                /// NONE and SILENT share the same hash in every group because the ID comes from the
                /// name alone.
                /// </summary>
                public const uint NONE = 748895195U;
                /// <summary>
                /// NORMAL, HIGH, START and END exist only in the combat group. Passing one of them
                /// with another group's GROUP compiles, because both are uint, but it names no
                /// state in that group.
                /// </summary>
                public const uint NORMAL = 1160234136U;
                public const uint SILENT = 3160623154U;
                public const uint START = 1281810935U;
            }
        }

        public partial class BGM_FINAL_STAGE_STATE
        {
            /// <summary>
            /// This group holds NONE, SILENT and three PROGRESS values. Pair its GROUP only with
            /// values from its own STATE class.
            /// </summary>
            public const uint GROUP = 1297352129U;

            public partial class STATE
            {
                public const uint NONE = 748895195U;
                /// <summary>
                /// PROGRESS0 through PROGRESS2 happen to be consecutive (3584301200 to 3584301202).
                /// The PLAY_BGM_FINAL_ events show that consecutive numbering cannot be relied on,
                /// so do not compute one state from another.
                /// </summary>
                public const uint PROGRESS0 = 3584301200U;
                public const uint PROGRESS1 = 3584301201U;
                public const uint PROGRESS2 = 3584301202U;
                /// <summary>
                /// Because SILENT has the same value here as in the combat group, a stored state
                /// value alone cannot say which group it came from. Keep the group alongside it.
                /// </summary>
                public const uint SILENT = 3160623154U;
            }
        }

        public partial class BGM_LOBBY_STAGE_STATE
        {
            /// <summary>
            /// The lobby group defines only ALL, NOGUZHENG and NONE, the smallest set of states
            /// among these groups.
            /// </summary>
            public const uint GROUP = 2693177681U;

            public partial class STATE
            {
                public const uint ALL = 1100754030U;
                public const uint NOGUZHENG = 3537977474U;
                /// <summary>
                /// NONE is the one value that appears in all four groups. Code that resets several
                /// groups can pass the same 748895195 with each GROUP.
                /// </summary>
                public const uint NONE = 748895195U;
            }
        }

        public partial class BGM_PEACE_STAGE_STATE
        {
            /// <summary>
            /// CAMPFIRE, SHOP and TREASURY occur only in this group. Their IDs must be paired with
            /// 2052003811 and no other GROUP.
            /// </summary>
            public const uint GROUP = 2052003811U;

            public partial class STATE
            {
                public const uint CAMPFIRE = 1931646578U;
                public const uint NONE = 748895195U;
                public const uint SHOP = 251412225U;
                /// <summary>
                /// None of the peace-group values matches an ID in the other groups, so a
                /// mismatched pairing here fails silently rather than switching another group.
                /// </summary>
                public const uint TREASURY = 3284038058U;
            }
        }
    }
    public partial class AUDIO_DEVICES
    {
        /// <summary>
        /// Output device IDs. These two are the only ones defined in this set, and like every other
        /// constant here they are plain uint, so nothing in the types stops one from being passed
        /// as an event or bus ID.
        /// </summary>
        public const uint NO_OUTPUT = 2317455096U;
        public const uint SYSTEM = 3859886410U;
    }
}
