using System.Linq;
using ALRARO;
using ALRARO.VeldaRia;
using Xunit;

namespace Game.Tests.Run
{
    public class RunTests
    {
        /// <summary>
        /// In the lobby the gate vendor stands at its socket with its panel; a run started from the
        /// first path holds its two levels, and its first step offers two nodes of the first step's
        /// main types, with no side vendor while in the lobby; the second path is locked.
        /// </summary>
        [Fact]
        public void LobbyGateStartsARunWithItsLevelsAndFirstStep()
        {
            using var run = new GameRun().ToLobby();
            var gate = FriendManager.Instance.GetFriend(FriendType.Gate);
            Assert.True(gate.FriendPawn.gameObject.activeInHierarchy);
            Assert.NotNull(gate.GetComponentInChildren<GatePanel>(true));

            RunManager.Instance.InitRun(Start.Data.FirstRun);
            var current = RunManager.Instance.CurrentRun;
            Assert.Equal(2, current.AllLevel.Count);
            Assert.Equal(0, current.CurrentLevelIndex);
            Assert.False(current.IsInLastLevel());
            var step = current.GetCurrentLevel().AllStep.Single();
            Assert.Equal(2, step.AllNode.Count);
            Assert.All(step.AllNode, n => Assert.Contains(n.MainNodeType, new[] { MapMainNodeType.Item, MapMainNodeType.Tavern, MapMainNodeType.Gold }));
            Assert.All(step.AllNode, n => Assert.Equal(MapSideNodeType.Null, n.SideNodeType));
            Assert.All(step.AllNode, n => Assert.Same(Start.Prefabs.CombatStage, n.StagePrefab));

            var locked = RunManager.Instance.AllRunPath[1].AllRun[0];
            Assert.True(LockSystem.Instance.IsEntityLocked(locked));
            Assert.False(LockSystem.Instance.IsEntityLocked(Start.Data.FirstRun));
            Assert.Empty(run.Errors);
        }
    }
}
