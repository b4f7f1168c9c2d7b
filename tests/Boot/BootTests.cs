using System.IO;
using System.Linq;
using ALRARO.VeldaRia;
using Xunit;

namespace Game.Tests.Boot
{
    /// <summary>
    /// The boot job through start/'s own builders: boot → splash → title; Space loads the save and the
    /// hero is placed in the lobby.
    /// </summary>
    public class BootTests
    {
        [Fact]
        public void BootReachesTitleThenSpaceLoadsTheSaveAndPlacesTheHeroInTheLobby()
        {
            using var run = new GameRun().ToLobby();

            Assert.Contains("[screen] Version: 1.0.0", run.Log);
            Assert.True(Directory.Exists(run.SavesFolder) && Directory.EnumerateFiles(run.SavesFolder).Any(),
                "no save file under " + run.SavesFolder);
            Assert.True(BattleLogic.Instance.HuangLaoBing, "no hero");
            Assert.NotNull(BattleLogic.Instance.TryGetLobbyOnCurrentState());
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));
        }
    }
}
