using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Perks
{
    /// <summary>
    /// Perks in the lobby: acquiring one runs its runtime logic (an attribute modifier and a timed
    /// buff on the hero), removing it reverts the modifier; the acquire rules.
    /// </summary>
    public class PerkTests
    {
        static int MaxHp => AttributeSystem.Instance.GetInstance(StaticDataPkAttribute.MaxHp).GetModifiedValue();

        [Fact]
        public void AcquiringAPerkModifiesItsAttributeAndGivesATimedBuffRemovingRevertsIt()
        {
            using var run = new GameRun().ToLobby();
            var perk = DataStorePerk.GetPerk(Start.Data.PerkSturdy);
            var hero = BattleLogic.Instance.HuangLaoBing.AcBuff;
            int before = MaxHp;

            PerkSystem.Instance.AcquirePerk(perk);
            run.Input("wait 1");
            Assert.True(PerkSystem.Instance.HasPerk(perk));
            Assert.Equal(before + 200, MaxHp);
            Assert.True(hero.HasBuff(StaticDataPkBuff.Rts_MoveSpeedUp));

            // The buff lasts 2 s (120 frames), then goes on its own; the perk stays.
            run.Input("wait 110");
            Assert.True(hero.HasBuff(StaticDataPkBuff.Rts_MoveSpeedUp));
            run.Input("wait 20");
            Assert.False(hero.HasBuff(StaticDataPkBuff.Rts_MoveSpeedUp));
            Assert.Equal(before + 200, MaxHp);

            PerkSystem.Instance.RemovePerk(perk);
            run.Input("wait 1");
            Assert.False(PerkSystem.Instance.HasPerk(perk));
            Assert.Equal(before, MaxHp);
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }

        [Fact]
        public void AcquireRulesHonourExclusiveGroupsPrerequisitesAndRepeats()
        {
            using var run = new GameRun().ToLobby();
            var perks = PerkSystem.Instance;
            var red = DataStorePerk.GetPerk(Start.Data.PerkHatRed);
            var blue = DataStorePerk.GetPerk(Start.Data.PerkHatBlue);
            var sturdy = DataStorePerk.GetPerk(Start.Data.PerkSturdy);
            var sturdier = DataStorePerk.GetPerk(Start.Data.PerkSturdier);

            // An exclusive perk replaces the one holding its group.
            perks.AcquirePerk(red);
            perks.AcquirePerk(blue);
            Assert.False(perks.HasPerk(red));
            Assert.Same(blue, perks.GetExclusivePerk("Hat"));

            // A prerequisite must be held; the item it exchanges into is listed for it.
            Assert.False(perks.CanAcquire(sturdier));
            perks.AcquirePerk(sturdy);
            Assert.True(perks.CanAcquire(sturdier));
            Assert.Contains(sturdier, DataStorePerk.GetExchangeResults(sturdy));

            // A held item is not acquired twice: the modifier stays single.
            int hp = MaxHp;
            perks.AcquirePerk(sturdy);
            Assert.Equal(hp, MaxHp);
            Assert.Contains(run.Log, l => l.Contains("之前已经获得过"));
        }
    }
}
