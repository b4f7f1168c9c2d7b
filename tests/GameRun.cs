using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// One run of the game through start/'s own builders, in temp persistent and player folders, with
    /// every log line kept. Input goes through the start's own command reader.
    /// </summary>
    public sealed class GameRun : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        public readonly List<string> Log = new List<string>();
        readonly Action<string> _oldOutput = Engine.Output;

        public GameRun()
        {
            Engine.Reset();
            // Each run draws the same random numbers, whatever ran before it.
            UnityEngine.Random.InitState(1);
            Engine.SetFolders(PersistentFolder, PlayerFolder);
            Engine.Output = Log.Add;
            Engine.PrintScreenText = true;
        }

        public string PersistentFolder => Path.Combine(Folder, "persistent");
        public string PlayerFolder => Path.Combine(Folder, "player");
        public string SavesFolder => Path.Combine(PersistentFolder, "Saves");

        /// <summary>
        /// Lines logged as errors or exceptions.
        /// </summary>
        public List<string> Errors => Log.Where(l => l.StartsWith("[exception]") || l.StartsWith("[error]")).ToList();

        /// <summary>
        /// Registers the scenes and data and boots to the title.
        /// </summary>
        public GameRun Boot()
        {
            Start.Game.Register();
            Start.Game.Boot();
            Engine.Run(120);
            return this;
        }

        /// <summary>
        /// Before the boot, slot 0 holds a save whose hero chose this weapon (its CurrentWeapon) with the
        /// weapon's lock paid (its UnlockKeys), as the swapper leaves it; a fresh save holds the Bow.
        /// </summary>
        public GameRun Holding(string weapon)
        {
            var store = new SystemStoreV2();
            store.Reset(2);
            var lockKeys = typeof(StaticDataPkLock).GetFields().Select(f => f.Name).Where(k => k.StartsWith("Weapon_") && k.EndsWith("_" + weapon));
            var data = new HySaveDataV1 { CurrentWeapon = weapon, UnlockKeys = lockKeys.ToArray() };
            store.WriteSlot(0, JsonUtility.ToJson(new HySaveSlotV2 { Version = 1, Data = JsonUtility.ToJson(data) }));
            return this;
        }

        /// <summary>
        /// Boots, presses Space at the title and waits until the hero stands in the lobby.
        /// </summary>
        public GameRun ToLobby()
        {
            Boot();
            Input("Space", "wait 300");
            // And from the lobby on the same numbers, whatever the boot drew for its data.
            UnityEngine.Random.InitState(1);
            return this;
        }

        /// <summary>
        /// The runs' waves hold the grunt alone, for tests of other jobs than the enemy families' fights.
        /// </summary>
        public GameRun GruntWaves()
        {
            foreach (var run in ALRARO.VeldaRia.RunManager.Instance.AllRunPath.SelectMany(p => p.AllRun))
            {
                foreach (var level in run.AllWrapper)
                {
                    level.Theme.NormalCombatConfig.WaveTribes = level.Theme.NormalCombatConfig.WaveTribes.Take(1).ToArray();
                }
            }
            return this;
        }

        /// <summary>
        /// Start commands, one a string: a key name, "hold KEY N", "wait N", "click NAME", "hover NAME".
        /// </summary>
        public GameRun Input(params string[] commands)
        {
            foreach (var command in commands)
            {
                Start.Program.RunCommand(command);
            }
            return this;
        }

        /// <summary>
        /// Ends this run's objects and starts the next run in the same folders, as a second launch.
        /// </summary>
        public GameRun Relaunch()
        {
            Engine.Reset();
            Engine.SetFolders(PersistentFolder, PlayerFolder);
            return this;
        }

        public void Dispose()
        {
            Engine.Reset();
            Engine.Output = _oldOutput;
            Engine.PrintScreenText = false;
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
