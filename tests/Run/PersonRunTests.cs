using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Run
{
    /// <summary>
    /// A person's run from the lobby, by the start's commands only: the gate, the first run, each
    /// step's node picked on the route map (a vendor node while nothing is bought), its grunts shot
    /// with the spear from a jump, the coins they drop walked over, a card bought at the node's
    /// vendor, and at the level's last step the boss fought to its bye.
    /// </summary>
    public class PersonRunTests
    {
        static readonly MapMainNodeType[] VendorNodes = { MapMainNodeType.Item, MapMainNodeType.Tavern, MapMainNodeType.Drug, MapMainNodeType.Tree };
        static readonly FriendType[] Vendors = { FriendType.ItemMan, FriendType.TavernMan, FriendType.DrugMan, FriendType.TreeMan };

        static Transform Hero => BattleLogic.Instance.HuangLaoBing.transform;
        static int Coins => MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HuangBi);

        /// <summary>Walks the hero to x: holds A or D, a few steps at a time, until he stands there.</summary>
        internal static void WalkTo(GameRun run, float x)
        {
            for (int i = 0; i < 20 && Mathf.Abs(x - Hero.position.x) > 0.3f; i++)
            {
                float dx = x - Hero.position.x;
                run.Input((dx > 0 ? "hold D " : "hold A ") + Mathf.Clamp((int)(Mathf.Abs(dx) * 8), 1, 30));
            }
        }

        /// <summary>
        /// Shoots each live enemy: walks within four units, jumps and fires the spear's volley at
        /// it, until none is left; then walks over the coins they dropped.
        /// </summary>
        internal static void Fight(GameRun run)
        {
            for (int i = 0; i < 40; i++)
            {
                var enemy = Object.FindObjectsOfType<ActorComponentEnemy>().Where(e => e.GetComponent<ActorComponentHp>().CurrentHp > 0)
                    .OrderBy(e => Mathf.Abs(e.transform.position.x - Hero.position.x)).FirstOrDefault();
                if (!enemy || BattleLogic.Instance.HuangLaoBing.IsInDieState())
                {
                    break;
                }
                float dx = enemy.transform.position.x - Hero.position.x;
                if (Mathf.Abs(dx) > 6 || Mathf.Abs(dx) < 2)
                {
                    WalkTo(run, enemy.transform.position.x - Mathf.Sign(dx) * 4);
                }
                run.Input("Space", "wait 10", "aim " + enemy.name, "J", "wait 70");
                // A locked enemy's execute window: E leaps at it and breaks its lock.
                if (enemy && enemy.GetComponent<ActorComponentNanShou>().IsNanShou)
                {
                    run.Input("aim " + enemy.name, "E", "wait 90");
                }
            }
            for (int i = 0; i < 12; i++)
            {
                var coin = Object.FindObjectsOfType<HuangBiItem>().OrderBy(c => Mathf.Abs(c.transform.position.x - Hero.position.x)).FirstOrDefault();
                if (!coin)
                {
                    break;
                }
                WalkTo(run, coin.transform.position.x);
            }
        }

        [Fact]
        public void FromTheLobbyThroughANodeVendorToTheBossBye()
        {
            using var run = new GameRun().Holding("Qiang").ToLobby().GruntWaves();
            run.Input("hold D 150", "wait 60", "click DirectoryNode 0", "wait 120");
            // The run's draws on the same numbers, however many heroes its start shuffled. Seed 8's
            // route buys at a vendor on its way to the boss.
            UnityEngine.Random.InitState(8);
            var level = RunManager.Instance.CurrentRun.GetCurrentLevel();
            StaticDataPerk bought = null;
            RuntimeMapNode node = null;
            for (int step = 0; step < 4; step++)
            {
                // On the route map: a vendor node while nothing is bought, else the newest node.
                var nodes = Object.FindObjectsOfType<_VeldaRia.Scripts.MapNodeController>().ToList();
                int pick = nodes.FindLastIndex(n => bought == null && n.MapNode.State == MapNodeState.Enabled && VendorNodes.Contains(n.MapNode.MainNodeType));
                run.Input(pick < 0 ? "click MapNode" : "click MapNode " + pick, "wait 400");
                node = RunManager.Instance.GetCurrentMapNode();
                Fight(run);
                run.Input("wait 300");
                if (node.MainNodeType == MapMainNodeType.Boss)
                {
                    break;
                }
                var vendor = Vendors.Select(FriendManager.Instance.GetFriend).FirstOrDefault(f => f.FriendPawn && f.FriendPawn.gameObject.activeInHierarchy);
                if (bought == null && vendor != null)
                {
                    WalkTo(run, vendor.FriendPawn.transform.position.x);
                    run.Input("wait 60");
                    var card = Object.FindObjectsOfType<PerkCard>().Where(c => c.Perk.Price <= Coins).OrderBy(c => c.Perk.Price).FirstOrDefault();
                    if (card)
                    {
                        int coins = Coins;
                        run.Input("click Buy_" + card.Perk.PerkKey, "wait 60");
                        Assert.True(PerkSystem.Instance.HasPerk(card.Perk));
                        Assert.Equal(coins - card.Perk.Price, Coins);
                        bought = card.Perk;
                    }
                }
                WalkTo(run, FriendManager.Instance.GetFriend(FriendType.MapMan).FriendPawn.transform.position.x);
                run.Input("wait 60");
            }
            Assert.NotNull(bought);
            // The level's last step was its boss node: the boss greeted, fell and bade farewell.
            Assert.Equal((MapMainNodeType.Boss, level.AllStep.Count - 1), (node.MainNodeType, node.StepIndex));
            Assert.Contains("[screen] BossEnterText1: enemy_DongYuBoss", run.Log);
            Assert.Contains("[screen] BossDieText0: Victory!", run.Log);
            Assert.False(BattleLogic.Instance.HuangLaoBing.IsInDieState());
            Assert.True(BattleLogic.Instance.IsCombatWaitForTeleporting());
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(2)));
        }
    }
}
