using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The Wb challenge's heroes: DaKui and LuoBo, each with its challenge tribe (the hero as an enemy,
    /// Prefabs.WbDaKui / WbLuoBo), its own pick (its element), a tavern perk, the token that every
    /// challenger drops and the container of its tavern perk; and the debug start into a Wb challenge node.
    /// </summary>
    public static partial class Data
    {
        /// <summary>The challenge heroes, registered under StaticDataHero (DataStoreHero's path).</summary>
        public static StaticDataHero WbDaKuiHero { get; private set; }

        public static StaticDataHero WbLuoBoHero { get; private set; }

        static void RegisterWbChallenge()
        {
            // The token (pick 17) that every challenger drops besides its own pick.
            var token = Asset<StaticDataPick>("StaticDataPick", "Token");
            token.Id = StaticDataPkPick.Token;
            token.PickKey = "Token";
            token.Type = global::PickType.Drop;
            token.TitleKey = "pick_Token";
            token.SfxOnConsume = new AK.Wwise.Event();
            var logic = Prefabs.Blank("PickLogic_Token");
            logic.AddComponent<RlAddMoney>().Money = Resources.Load<StaticDataMoney>("StaticDataMoney/StaticDataMoney_Token");
            token.RuntimeLogic = logic;

            // The container (pick 16) of a challenger's tavern perk: taking it acquires the perk that
            // PickSystem puts in it.
            var container = Asset<StaticDataPick>("StaticDataPick", "Perk");
            container.Id = StaticDataPkPick.Perk;
            container.PickKey = "Perk";
            container.Type = global::PickType.Drop;
            container.TitleKey = "pick_Perk";
            container.SfxOnConsume = new AK.Wwise.Event();
            var acquire = Prefabs.Blank("PickLogic_Perk");
            Prefabs.OnPickConsumed(acquire, acquire.AddComponent<RlAcquirePerk>().Execute);
            container.RuntimeLogic = acquire;

            WbDaKuiHero = WbHero(StaticDataPkHero.Dk, StaticDataPkPick.ElementDk, Prefabs.WbDaKui);
            WbLuoBoHero = WbHero(StaticDataPkHero.Lb, StaticDataPkPick.ElementLb, Prefabs.WbLuoBo);
            WbJiaoHero = WbHero(StaticDataPkHero.J, StaticDataPkPick.ElementJ, Prefabs.WbJiao);
            WbLeiHouerHero = WbHero(StaticDataPkHero.Lh, StaticDataPkPick.ElementLh, Prefabs.WbLeiHouer);
            WbLiLaoYiHero = WbHero(StaticDataPkHero.Lly, StaticDataPkPick.ElementLly, Prefabs.WbLiLaoYi);
            WbShuiMuHero = WbHero(StaticDataPkHero.Sm, StaticDataPkPick.ElementSm, Prefabs.WbShuiMu);
            WbDuziHero = WbHero(StaticDataPkHero.Dz, StaticDataPkPick.ElementDz, Prefabs.WbDuzi);
            // A tavern perk of each (as the tavern's heroes have), which the challenger's container holds.
            TavernPerk(StaticDataPkPerk.DkDash, StaticDataPkHero.Dk);
            TavernPerk(StaticDataPkPerk.LbDash, StaticDataPkHero.Lb);
            TavernPerk(StaticDataPkPerk.JDash, StaticDataPkHero.J);
            TavernPerk(StaticDataPkPerk.LhHat, StaticDataPkHero.Lh);
            TavernPerk(StaticDataPkPerk.LlyHat, StaticDataPkHero.Lly);
            TavernPerk(StaticDataPkPerk.SmHat, StaticDataPkHero.Sm);
        }

        static StaticDataHero WbHero(int id, int pickId, StaticDataEnemy enemy)
        {
            string key = KeyOf(typeof(StaticDataPkPick), pickId);
            var pick = Asset<StaticDataPick>("StaticDataPick", key);
            pick.Id = pickId;
            pick.PickKey = key;
            pick.Type = global::PickType.Drop;
            pick.TitleKey = "pick_" + key;
            pick.SfxOnConsume = new AK.Wwise.Event();
            pick.RuntimeLogic = Prefabs.Blank("PickLogic_" + key);

            var hero = Hero(id);
            hero.IconHalf = Sprite.Create(new Texture2D(16, 16), new Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f));
            hero.IconHalf.name = "IconHalf_" + hero.HeroKey;
            hero.Tribe = Prefabs.TribeOf(enemy);
            // A challenger scores the progress panel's hero rule and loses its stagger at the hero's rate.
            enemy.IsWbHero = true;
            hero.Pick = pick;
            return hero;
        }

        /// <summary>
        /// The editor's debug start into a Wb challenge node: the first run's first level, a normal
        /// node whose waves are the theme's grunts and whose challenger is DaKui.
        /// </summary>
        static HyDebugCombatSO WbChallengeDebug()
        {
            var debug = ScriptableObject.CreateInstance<HyDebugCombatSO>();
            debug.name = "HyDebugCombat_WbChallenge";
            debug.Override = HyDebugCombatSO.OverrideType.AsNormal;
            debug.RunSO = FirstRun;
            debug.LevelIndex = 0;
            debug.MapMainNodeType = MapMainNodeType.Gold;
            debug.MapSideNodeType = MapSideNodeType.WbChallenge;
            // The theme's first wave group, the grunts', so that a person knows whom to aim at.
            debug.WaveGroupPool = new[] { FirstRun.AllWrapper[0].Theme.NormalCombatConfig.WaveTribes[0] };
            debug.GuestTribePool = new CombatTribe[0];
            debug.PickSpawnWrappers = new PickSpawnWrapper[0];
            debug.WbChallengeHero = WbDaKuiHero;
            return debug;
        }

        /// <summary>The editor's debug start into a gold node of the first run, whose waves are the grunt's and whose clear brings the vault king.</summary>
        static HyDebugCombatSO GoldDebug()
        {
            var debug = WbChallengeDebug();
            debug.name = "HyDebugCombat_Gold";
            debug.MapSideNodeType = MapSideNodeType.Null;
            debug.WbChallengeHero = null;
            return debug;
        }
    }
}
