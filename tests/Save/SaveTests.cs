/*
 * Runs the save system end to end. Money saved in one run reloads in the next and leaves a backup
 * of slot 0, and the slot picker logs the state of four hand-written slots, migrates, deletes and
 * starts a chosen slot. Legacy save.txt and meta.txt files move to the version-2 layout, a broken
 * current slot is restored from its backup, and a meta newer than the code blocks the boot. Each
 * test writes its disk state through Store before Boot or Relaunch reads it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ALRARO.VeldaRia;
using UnityEngine;
using Xunit;

namespace Game.Tests.Save
{
    /// <summary>
    /// The save job through start/'s own builders: the meta and slots under Saves, the savers loaded
    /// on leaving the title, the slot picker's cards, migration of old layouts, backups.
    /// </summary>
    public class SaveTests
    {
        /// <summary>
        /// Shared by all tests; it writes and reads slot, meta and backup files directly instead of
        /// through HySaveSystem.
        /// </summary>
        static readonly SystemStoreV2 Store = new SystemStoreV2();

        /// <summary>
        /// The data is serialized to JSON first and then nested as a string inside an HySaveSlotV2
        /// carrying the given version.
        /// </summary>
        static string Slot(int version, object data) =>
            JsonUtility.ToJson(new HySaveSlotV2 { Version = version, Data = JsonUtility.ToJson(data) });

        /// <summary>
        /// Money(77, 3), for example, saves Bing 77 and Token 3, which the slot card shows in its
        /// title.
        /// </summary>
        static SaveCollection<int> Money(int bing, int token) =>
            new Dictionary<string, int> { { "Bing", bing }, { "Token", token } }.ToSaveData();

        static void AssertNoErrors(GameRun run) =>
            Assert.True(run.Errors.Count == 0, string.Join("\n", run.Errors.Take(5)));

        [Fact]
        public void MoneySavedInOneRunIsThereInTheNextAndTheCleanStartIsBackedUp()
        {
            using var run = new GameRun().ToLobby();
            Assert.True(File.Exists(Path.Combine(run.SavesFolder, "meta")));
            Assert.True(HySaveSystem.Instance.IsReady);
            Assert.Equal(0, HySaveSystem.Instance.CurrentSlot);

            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.Bing, 123);
            HySaveSystem.Instance.SaveCurrentData();
            Assert.True(File.Exists(Path.Combine(run.SavesFolder, "save_0")));

            run.Relaunch().ToLobby();
            Assert.Equal(123, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Bing));
            Assert.True(Store.HasBackup(0));
            AssertNoErrors(run);
        }

        [Fact]
        public void TheSlotPickerShowsEachStateMigratesDeletesAndStartsTheChosenSlot()
        {
            using var run = new GameRun();
            Store.Reset(2);
            // The four slots cover each picker state: wrapper version 1 reads as Normal, 0 as
            // NeedMigrate, 2 as NeedUpdateGame and unparseable text as Broken.
            Store.WriteSlot(0, Slot(1, new HySaveDataV1 { MoneyAmount = Money(77, 3) }));
            Store.WriteSlot(1, Slot(0, new HySaveDataV0 { MoneyAmount = Money(10, 12), UnlockKeys = new[] { "Weapon_1_Qiang" } }));
            Store.WriteSlot(2, Slot(2, new HySaveDataV1()));
            Store.WriteSlot(3, "{ broken");
            run.Boot().Input("click SaveButton", "wait 2");

            Assert.Contains("[log] 存档栏位 0 状态 Normal", run.Log);
            Assert.Contains("[screen] TitleLabel: <sprite name=bing>77   <sprite name=token>3", run.Log);
            Assert.Contains("[log] 存档栏位 1 状态 NeedMigrate", run.Log);
            Assert.Contains("[log] 存档栏位 2 状态 NeedUpdateGame", run.Log);
            Assert.Contains("[log] 存档栏位 3 状态 Broken", run.Log);

            // Migrating slot 1 refunds the unlock (12 + 1 tokens) into the version-1 layout.
            run.Input("click ActionButton1");
            Assert.Contains("[log] 存档栏位 1 状态 Normal", run.Log);
            Assert.Contains("[screen] TitleLabel: <sprite name=bing>10   <sprite name=token>13", run.Log);

            // Deleting takes DeleteNeedClicks + 1 clicks.
            for (int i = 0; i < 5; i++) run.Input("click DeleteButton3");
            // After five clicks the slot is still there and only the sixth deletes it, so
            // DeleteNeedClicks is 5.
            Assert.False(Store.IsEmpty(3));
            run.Input("click DeleteButton3");
            Assert.True(Store.IsEmpty(3));
            Assert.Contains("[log] 存档栏位 3 状态 Empty", run.Log);

            // The chosen slot becomes the meta's current slot and Space starts it.
            run.Input("click CardToggle1", "Escape", "Space", "wait 300");
            // The cast requires the stored meta to read back as HySaveSystemMetaV1.
            Assert.Equal(1, ((HySaveSystemMetaV1)Store.ReadMeta()).CurrentSlot);
            Assert.Equal(10, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Bing));
            Assert.NotNull(BattleLogic.Instance.TryGetLobbyOnCurrentState());
        }

        [Fact]
        public void ALegacySaveIsMovedToTheNewestLayoutAndItsSlotMigratedFromThePicker()
        {
            using var run = new GameRun();
            Directory.CreateDirectory(run.PersistentFolder);
            var legacy = Path.Combine(run.PersistentFolder, "save.txt");
            var legacyMeta = Path.Combine(run.PersistentFolder, "meta.txt");
            File.WriteAllText(legacy, JsonUtility.ToJson(new HySaveDataV0 { MoneyAmount = Money(40, 5) }));
            File.WriteAllText(legacyMeta, JsonUtility.ToJson(new HySaveSystemMetaV0 { Version = 0 }));
            run.Boot();

            // Boot deletes both legacy files and records layout version 2, yet slot 0 still reads
            // NeedMigrate, so moving the layout leaves the data to be migrated.
            Assert.False(File.Exists(legacy) || File.Exists(legacyMeta));
            Assert.Equal(2, Store.ReadVersion());
            Assert.Equal(HySaveSystem.SaveSlotState.NeedMigrate, HySaveSystem.Instance.GetSlotState(0));

            // Space on an old slot opens the picker instead of starting; its action migrates it.
            run.Input("Space", "wait 2", "click ActionButton0", "Escape", "Space", "wait 300");
            // After the picker's action, the slot wrapper has version 1, the same version as a
            // Normal slot in the picker test.
            Assert.Equal(1, HySaveSystem.Instance.ParseSlot<HySaveSlotV2>(0).Version);
            Assert.Equal(40, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Bing));
        }

        [Fact]
        public void ABrokenCurrentSlotIsRestoredFromItsBackup()
        {
            using var run = new GameRun().ToLobby();
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.Bing, 55);
            HySaveSystem.Instance.SaveCurrentData();
            run.Relaunch().ToLobby();
            // Only slot 0 is overwritten; its backup stays, and the restore below must bring back
            // the 55 saved earlier.
            Store.WriteSlot(0, "{ broken");

            run.Relaunch().Boot().Input("Space", "wait 2");
            Assert.Contains("[screen] DescLabel: This save cannot be read.", run.Log);
            run.Input("click ActionButton0");
            // The restore uses up the backup: it is gone once the slot is Normal again.
            Assert.False(Store.HasBackup(0));
            Assert.Equal(HySaveSystem.SaveSlotState.Normal, HySaveSystem.Instance.GetSlotState(0));

            run.Input("Escape", "Space", "wait 300");
            Assert.Equal(55, MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Bing));
        }

        [Fact]
        public void AMetaNewerThanTheCodeStopsTheBootWithTheUpgradeNotice()
        {
            using var run = new GameRun();
            Store.Reset(2);
            // VersionV1 of 3 is above the layout version 2 that Store reads back in the legacy
            // test, so boot must be refused.
            Store.WriteMeta(JsonUtility.ToJson(new HySaveSystemMetaV1 { VersionV1 = 3 }));
            run.Boot().Input("Space", "wait 60");

            Assert.False(HySaveSystem.Instance.IsBootable(out _));
            Assert.Contains("[screen] MessageLabel: This save was made by a newer version of the game. Please update the game.", run.Log);
            // A normal run to the lobby sees IsReady true; here it stays false.
            Assert.False(HySaveSystem.Instance.IsReady);
        }
    }
}
