using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Game.Tests.Boot
{
    /// <summary>
    /// The boot job through start/'s own builders: boot → splash → title; Space loads the save and the
    /// hero is placed in the lobby.
    /// </summary>
    public class BootTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "boot-test-" + Guid.NewGuid().ToString("N"));
        readonly List<string> _log = new List<string>();
        readonly Action<string> _oldOutput = Engine.Output;

        public BootTests()
        {
            Engine.Reset();
            Engine.SetFolders(Path.Combine(_dir, "persistent"), Path.Combine(_dir, "player"));
            Engine.Output = _log.Add;
            Engine.PrintScreenText = true;
        }

        public void Dispose()
        {
            Engine.Reset();
            Engine.Output = _oldOutput;
            Engine.PrintScreenText = false;
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        [Fact]
        public void BootReachesTitleThenSpaceLoadsTheSaveAndPlacesTheHeroInTheLobby()
        {
            Start.Game.Register();
            Start.Game.Boot();
            Engine.Run(120);
            InputFeed.Press("Space");
            Engine.Run(300);

            string saves = Path.Combine(_dir, "persistent", "Saves");
            Assert.True(Directory.Exists(saves) && Directory.EnumerateFiles(saves, "*", SearchOption.AllDirectories).Any(),
                "no save file under " + saves);
            Assert.NotNull(BattleLogic.Instance);
            Assert.True(BattleLogic.Instance.HuangLaoBing, "no hero");
            Assert.NotNull(BattleLogic.Instance.TryGetLobbyOnCurrentState());
            var bad = _log.Where(l => l.StartsWith("[exception]") || l.StartsWith("[error]")).ToList();
            Assert.True(bad.Count == 0, string.Join("\n", bad.Take(5)));
        }
    }
}
