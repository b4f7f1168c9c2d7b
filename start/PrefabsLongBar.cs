using ALRARO.VeldaRia;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static UnityEditor.Events.UnityEventTools;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>A blank asset object under the prefab root (runtime logic of quests and buffs).</summary>
        public static GameObject ProgressPrefab(string name) => Prefab(name);

        /// <summary>
        /// The lobby friends of progression: each gets its figure and its panel prefab.
        /// </summary>
        static void FillProgressFriends(FriendManager friends)
        {
            Data.RegisterScarecrowQuests(LobbyStage.GetComponent<StageComponentLobby>().ScarecrowData);
            FillStatistics(friends.GetComponent<StatisticManager>());
            FillScoreCounters(friends.GetComponent<ProgressSystem>());
            friends.FriendLongBarPrefab.FriendPawnPrefab = FriendPawn("LongBarPawn");
            friends.FriendLongBarPrefab.FriendPanelPrefab = BuildLongBarPanel();
            friends.FriendWikiPrefab.FriendPawnPrefab = FriendPawn("WikiPawn");
            friends.FriendWikiPrefab.FriendPanelPrefab = BuildWikiPanel();
            friends.FriendCosplayPrefab.FriendPawnPrefab = FriendPawn("CosplayPawn");
            friends.FriendCosplayPrefab.FriendPanelPrefab = BuildCosplayPanel();
            friends.FriendProgressPrefab.FriendPawnPrefab = FriendPawn("ProgressPawn");
            friends.FriendProgressPrefab.FriendPanelPrefab = BuildProgressOverviewPanel();
            friends.FriendWeaponSwapper.FriendPawnPrefab = FriendPawn("WeaponSwapPawn");
            friends.FriendWeaponSwapper.FriendPanelPrefab = BuildWeaponSwapPanel();
            Data.LockWeapons();
            FillMusicFriend(friends);
            FillLobbyTutorialPacks();
        }

        /// <summary>
        /// StatisticManager's counters, children of the systems object: the event counters each on its
        /// channel under its schema name, the money counter on bing.
        /// </summary>
        static void FillStatistics(StatisticManager statistics)
        {
            var lib = EventChannelBus.Lib;
            statistics.RuntimeContainer = Build.Go("Statistics", statistics.transform).transform;
            var go = statistics.RuntimeContainer.gameObject;
            void Count<T>(EventChannelSO channel, string schema) where T : StatisticRuntimeGlobalEventCount
            {
                var counter = go.AddComponent<T>();
                counter.EventToBeCount = channel;
                counter.StatisticEventName = schema;
            }
            Count<StatisticRuntimeHlbHurt>(lib.OnHlbGotHurt, "HlbHurt");
            Count<StatisticRuntimeHlbDie>(lib.OnHlbDied, "HlbDie");
            Count<StatisticRuntimeHlbStomp>(lib.OnHlbStomp, "HlbStomp");
            Count<StatisticRuntimeHlbSkillCan>(lib.OnHlbSkillCan, "HlbSkillCan");
            Count<StatisticRuntimeHlbExecuteBoss>(lib.OnHlbSkillExecute, "HlbExecuteBoss");
            Count<StatisticRuntimeEnterStage>(lib.OnStageCreated, "EnterStage");
            System.Type[] others =
            {
                typeof(StatisticRuntimeAcquireFood), typeof(StatisticRuntimeAcquireMoney), typeof(StatisticRuntimeAcquirePerk),
                typeof(StatisticRuntimeEnemy), typeof(StatisticRuntimeMaxStageCoin), typeof(StatisticRuntimePlayTime),
                typeof(StatisticRuntimeWeapon),
            };
            foreach (var t in others)
            {
                go.AddComponent(t);
            }
            go.GetComponent<StatisticRuntimeAcquireMoney>().MoneyToBeStatistic = new[] { DataStoreMoneyAsset(StaticDataPkMoney.Bing) };
        }

        /// <summary>
        /// ProgressSystem's run counters (its serialized fields), each with its text key and the
        /// score one count is worth at the run's end.
        /// </summary>
        static void FillScoreCounters(ProgressSystem progress)
        {
            ScoreCounter Counter(string key, float score) => new ScoreCounter { TextKey = "progress_rule_" + key, Score = score };
            SetField(progress, "EnemyCounter", Counter("enemy", 1));
            SetField(progress, "BossCounter", Counter("boss", 10));
            SetField(progress, "HeroCounter", Counter("hero", 20));
            SetField(progress, "CombatCounter", Counter("combat", 2));
            SetField(progress, "ExecutionCounter", Counter("execution", 1.5f));
        }

        /// <summary>A vendor's figure: FriendPawn with its presentation (no animators), nothing drawn.</summary>
        static GameObject FriendPawn(string name)
        {
            var go = Prefab(name);
            Build.Go("Presentation", go.transform).AddComponent<ALRARO.VeldaRia.FriendPawnPresentation>().Animators = new Animator[0];
            go.AddComponent<FriendPawn>();
            return go;
        }

        /// <summary>
        /// A vendor's panel root: FriendPanel with its trigger body (a 2×3 box standing on the
        /// ground, on the FriendPanelTrigger layer), its bubble and its panel group (inactive until shown).
        /// </summary>
        static FriendPanel FriendPanelRoot(string name)
        {
            var go = Prefab(name);
            go.layer = HyLayer.Layer_FriendPanelTrigger;
            var body = go.AddComponent<Rigidbody2D>();
            body.bodyType = RigidbodyType2D.Kinematic;
            var box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(2, 3);
            box.offset = new Vector2(0, 1.5f);
            var panel = go.AddComponent<FriendPanel>();
            panel.BubbleCg = Build.Child<RectTransform>("Bubble", go.transform).gameObject.AddComponent<CanvasGroup>();
            panel.PanelCg = Build.Child<RectTransform>("Panel", go.transform).gameObject.AddComponent<CanvasGroup>();
            panel.PanelBlack = Build.Go("PanelBlack", panel.PanelCg.transform);
            panel.OnBeforeShow = new UnityEvent();
            return panel;
        }

        /// <summary>A button under parent whose click calls action (a listener the prefab holds).</summary>
        static Button ButtonTo(string name, Transform parent, UnityAction action, bool active = true)
        {
            var button = Build.Button(name, parent, active);
            AddPersistentListener(button.onClick, action);
            return button;
        }

        /// <summary>
        /// The long bar vendor's panel: the bing counter, the reset button, the list of bars and the
        /// lock tiles over the locked ones, the tooltip.
        /// </summary>
        static GameObject BuildLongBarPanel()
        {
            var friendPanel = FriendPanelRoot("LongBarPanel");
            var content = friendPanel.PanelCg.transform;
            var panel = friendPanel.gameObject.AddComponent<LongBarPanel>();
            panel.BingCounter = Build.Text("BingCounter", content).gameObject.AddComponent<MoneyWidget>();
            panel.BingCounter.Money = DataStoreMoneyAsset(StaticDataPkMoney.Bing);
            panel.ResetButtonTextControl = Build.Text("ResetLabel", ButtonTo("ResetBars", content, panel.Refund).transform);
            panel.ItemContainer = Build.Go("Items", content).transform;
            panel.LockContainer = Build.Go("Locks", panel.ItemContainer).transform;
            panel.TooltipRoot = Build.Go("Tooltip", content);
            Build.AddFilled<TooltipComponentBase>(panel.TooltipRoot);
            panel.ItemPrefab = BuildLongBarItem();
            panel.LockPrefab = BuildLongBarLock();
            return friendPanel.gameObject;
        }

        static StaticDataMoney DataStoreMoneyAsset(int id)
        {
            foreach (var money in Resources.LoadAll<StaticDataMoney>("StaticDataMoney"))
            {
                if (money.Id == id)
                {
                    return money;
                }
            }
            return null;
        }

        /// <summary>One bar's row: title, value, level, price, the plus and minus buttons.</summary>
        static LongBarItem BuildLongBarItem()
        {
            var go = Prefab("LongBarItem");
            go.AddComponent<RectTransform>();
            var item = go.AddComponent<LongBarItem>();
            item.GroupControl = go.AddComponent<CanvasGroup>();
            go.AddComponent<Selectable>();
            item.SelectableHelper = go.AddComponent<SelectableHelper>();
            item.PlusButton = ButtonTo("Plus", go.transform, item.HandleClickPlus).gameObject;
            item.MinusButton = ButtonTo("Minus", go.transform, item.HandleClickMinus).gameObject;
            Build.Fill(item);
            return item;
        }

        /// <summary>
        /// A lock tile: Choice with LockButton as its cost (its commit collects the lock's quest), the
        /// spacer rows of LockButtonLongBar, and under the kept mask the three faces; the pay face is the button.
        /// </summary>
        static GameObject BuildLongBarLock()
        {
            var go = Prefab("LongBarLock");
            var choice = go.AddComponent<Choice>();
            var lockButton = go.AddComponent<LockButton>();
            lockButton.Unlock = new UnityEvent();
            choice.OnCommit = new UnityEvent();
            AddPersistentListener(choice.OnCommit, lockButton.Commit);
            var spacer = go.AddComponent<LockButtonLongBar>();
            spacer.Item = Build.Child<RectTransform>("ItemSize", go.transform, false);
            spacer.ItemCount = 0;

            lockButton.MaskTransform = Build.Go("Mask", go.transform).transform;
            spacer.DoNotDestroy = lockButton.MaskTransform;
            spacer.Item.SetParent(lockButton.MaskTransform, false);
            lockButton.UnrevealedGo = Build.Go("Unrevealed", lockButton.MaskTransform);
            lockButton.ComingSoonGo = Build.Go("ComingSoon", lockButton.MaskTransform);
            lockButton.PayToUnlockGo = ButtonTo("PayToUnlock", lockButton.MaskTransform, choice.HandleClick).gameObject;
            lockButton.PayToUnlockTextControl = Build.Text("Cost", lockButton.PayToUnlockGo.transform);
            return go;
        }
    }
}
