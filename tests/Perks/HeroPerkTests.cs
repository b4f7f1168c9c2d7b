using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Perks
{
    /// <summary>
    /// The tavern heroes' perks. ShuiMu's stomp (SmStomp) paralyses the enemy the hero lands on; the
    /// pair perk SmLh can be had only with a perk of ShuiMu and one of LeiHouer, and then a paralysis
    /// chains to the enemies about it, a hop fewer each time, two hops in all. The ult perks set their
    /// hero's ult: LiLaoYi's sends a sword off at the aim, which hits the scarecrow; DaKui's buff, as it
    /// ends, gives the hero 1000 saiyan points.
    /// </summary>
    public class HeroPerkTests
    {
        static StaticDataPerk Perk(int id) => DataStorePerk.GetPerk(id);

        /// <summary>Four grunts of 2000 hp in a row, 3 m apart, on the lobby's left, stilled once born.</summary>
        static ActorComponentBase[] GruntRow(GameRun run)
        {
            var grunts = Enumerable.Range(0, 4).Select(i => EnemyManager.Instance.CreateEnemy(EnemyManager.WhoCreateTypeEnum.Other,
                Start.Prefabs.EnemyData, new Vector2(-16 + 3 * i, 1), Quaternion.identity, false)).ToArray();
            run.Input("wait 200");
            Game.Tests.Run.RunTests.StillEnemies();
            foreach (var (grunt, i) in grunts.Select((g, i) => (g, i)))
            {
                grunt.GetComponent<ActorComponentHp>().InitHp(2000);
                grunt.transform.position = new Vector3(-16 + 3 * i, grunt.transform.position.y, 0);
            }
            return grunts.Select(g => g.GetComponent<ActorComponentBase>()).ToArray();
        }

        static bool[] StompFirst(GameRun run, ActorComponentBase[] grunts)
        {
            var hero = BattleLogic.Instance.HuangLaoBing;
            for (int i = 0; i < 60 && !grunts[0].AcBuff.HasBuff(StaticDataPkBuff.Paralysed); i++)
            {
                hero.transform.position = grunts[0].transform.position + Vector3.up * 1.6f;
                run.Input("wait 5");
            }
            hero.transform.position = new Vector3(-4, 0.5f, 0);
            run.Input("wait 10");
            var paralysed = grunts.Select(g => g.AcBuff.HasBuff(StaticDataPkBuff.Paralysed)).ToArray();
            // The paralysis lasts 2 s.
            run.Input("wait 150");
            Assert.DoesNotContain(grunts, g => g.AcBuff.HasBuff(StaticDataPkBuff.Paralysed));
            return paralysed;
        }

        [Fact]
        public void TheStompParalysesAndWithSmLhTheParalysisChainsTwoHops()
        {
            using var run = new GameRun().ToLobby();
            var grunts = GruntRow(run);
            var chain = Perk(StaticDataPkPerk.SmLh);

            PerkSystem.Instance.AcquirePerk(Perk(StaticDataPkPerk.SmStomp));
            Assert.False(PerkSystem.Instance.CanAcquire(chain));
            Assert.Equal(new[] { true, false, false, false }, StompFirst(run, grunts));

            PerkSystem.Instance.AcquirePerk(Perk(StaticDataPkPerk.LhStomp));
            Assert.True(PerkSystem.Instance.CanAcquire(chain));
            Assert.Contains(chain, DataStorePerk.GetRelatedPerks(chain.BelongsToHero));
            PerkSystem.Instance.AcquirePerk(chain);
            Assert.Equal(new[] { true, true, true, false }, StompFirst(run, grunts));
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void TheUltPerksSwordHitsTheAimedScarecrowAndDaKuisEndsInSaiyanPoints()
        {
            using var run = new GameRun().ToLobby();
            var hero = BattleLogic.Instance.HuangLaoBing;
            Game.Tests.Fight.SkillHitTests.AimAtScarecrow(run);
            PerkSystem.Instance.AcquirePerk(Perk(StaticDataPkPerk.LlyUlt));
            hero.AddGp(hero.MaxGp);
            run.Input("U", "wait 100");
            Assert.True(hero.AcBuff.HasBuff(StaticDataPkBuff.UltLly));
            Assert.Contains(Object.FindObjectsOfType<Sword>(), s => s.gameObject.activeInHierarchy);
            run.Input("wait 120");
            Assert.Contains("[screen] Text: 3.<size=70%>0", run.Log);

            // The ult perks are exclusive: DaKui's takes the place of LiLaoYi's.
            PerkSystem.Instance.AcquirePerk(Perk(StaticDataPkPerk.DkUlt));
            Assert.False(PerkSystem.Instance.HasPerk(StaticDataPkPerk.LlyUlt));
            hero.AddGp(hero.MaxGp);
            run.Input("U", "wait 100");
            Assert.True(hero.AcBuff.HasBuff(StaticDataPkBuff.UltDk));
            Assert.Equal(0, hero.AcHp.CurrentSaiyanPoint);
            run.Input("wait 300");
            Assert.False(hero.AcBuff.HasBuff(StaticDataPkBuff.UltDk));
            Assert.Equal(1000, hero.AcHp.CurrentSaiyanPoint);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        /// <summary>
        /// Each of the seven hero ults sets its own skill in the ult slot, which with a full gauge gives the
        /// buff of its key, for 5 s, as the hero leaps.
        /// </summary>
        [Fact]
        public void EachHeroUltSetsItsSkillAndGivesTheBuffOfItsKey()
        {
            using var run = new GameRun().ToLobby();
            var hero = BattleLogic.Instance.HuangLaoBing;
            foreach (var ult in new[] { "Dk", "Dz", "J", "Lb", "Lh", "Lly", "Sm" })
            {
                PerkSystem.Instance.AcquirePerk(Perk(Id(typeof(StaticDataPkPerk), ult + "Ult")));
                Assert.Equal(Id(typeof(StaticDataPkSkill), "Ult" + ult), hero.HandleSkill.GetSkill(HlbHandleSkill.SkillSlot.Ult).Data.Id);
                hero.AddGp(hero.MaxGp);
                run.Input("U", "wait 100");
                Assert.True(hero.AcBuff.HasBuff(Id(typeof(StaticDataPkBuff), "Ult" + ult)), ult);
                // The ult ends: its buff lasts 5 s.
                run.Input("wait 300");
                Assert.False(hero.AcBuff.HasBuff(Id(typeof(StaticDataPkBuff), "Ult" + ult)), ult);
            }
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        static int Id(System.Type keys, string key) => (int)keys.GetField(key).GetRawConstantValue();

        /// <summary>
        /// An ult perk, dealt among its hero's tavern perks and held, shows in the pause menu's preview
        /// (its description takes the ult key's name) at Lv 1, and the tree deals its ult card at the next
        /// level; bought, the ult is at Lv 2 (the preview, the HUD's perk row); at Lv 3 the card is no
        /// longer dealt. A held perk that is not an ult shows its corner mark in the preview.
        /// </summary>
        [Fact]
        public void AHeldUltShowsItsLevelAndTheTreesUltCardRaisesItToThree()
        {
            using var run = new GameRun().ToLobby();
            var ult = Perk(StaticDataPkPerk.DzUlt);
            Assert.Equal(ult, TavernSystem.GenerateDeck(Perk(StaticDataPkPerk.DzStomp)).FindAndTake(p => p == ult));
            PerkSystem.Instance.AcquirePerk(ult);
            run.Input("Escape", "wait 30");
            Assert.Contains("[screen] StaticDesc: perk_desc_DzUlt", run.Log);
            Assert.Contains("[screen] Title: perk_title_DzUlt Lv 1", run.Log);
            run.Input("Escape", "wait 5");

            Game.Tests.Vendors.TreeTests.Visit(run, FriendType.TreeMan, 50);
            Assert.Contains(Object.FindObjectsOfType<PerkCard>(), c => c.Perk == ult && c.name.StartsWith("UltCard"));
            Assert.Contains("[screen] TitleControl: perk_title_DzUlt Lv 2", run.Log);
            run.Input("click Buy_DzUlt", "wait 60");
            Assert.Equal(2, AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.UltLevel).GetModifiedValue());
            Assert.Contains("[screen] CornerText: Lv 2", run.Log);
            run.Input("Escape", "wait 30");
            Assert.Contains("[screen] Title: perk_title_DzUlt Lv 2", run.Log);
            run.Input("Escape", "wait 5");

            PerkSystem.Instance.AcquirePerk(ult);
            Assert.Equal(3, AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.PerkPoint).GetModifiedValue());
            FriendManager.Instance.GetFriend(FriendType.TreeMan).TurnOffFriendPanel();
            Game.Tests.Vendors.TreeTests.Visit(run, FriendType.TreeMan, 50);
            Assert.DoesNotContain(Object.FindObjectsOfType<PerkCard>(), c => c.name.StartsWith("UltCard"));

            // A held perk that is not an ult shows its corner mark in the preview.
            FriendManager.Instance.GetFriend(FriendType.TreeMan).TurnOffFriendPanel();
            var stomp = Perk(StaticDataPkPerk.DzStomp);
            stomp.CornerMarkText = "II";
            PerkSystem.Instance.AcquirePerk(stomp);
            run.Input("Escape", "wait 30");
            Assert.True(Object.FindObjectsOfType<EscPerkPreview>().Single(p => p.Perk == stomp).IconCorner.gameObject.activeSelf);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
