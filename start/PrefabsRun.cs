using _VeldaRia.Scripts;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// A run's vendors: the lobby gate with its panel (the run directory and the route map), the map
    /// friend with its route map, the portal friend after the last level; the lobby's door; the camps
    /// that a node's vendors show. Art blank; node spacing in world units so the map fits on screen.
    /// </summary>
    public static partial class Prefabs
    {
        const float NodeSpacing = 1.5f;

        static void ClearRun()
        {
            s_GatePanel = s_MapPanel = null;
            s_Line = null;
            s_ClickEffect = null;
            s_EnemyData = null;
            ClearFamilies();
            s_FighterData = null;
            s_BossTribe = null;
            s_CombatStage = null;
        }

        /// <summary>RunManager's runs and FriendManager's run vendors, on the systems prefab.</summary>
        static void FillRun(GameObject systems)
        {
            Data.FillRuns(systems.GetComponent<RunManager>());
            // The vault king that a gold node's clear brings out, with its coins.
            BuildEnemy("VaultKing", StaticDataPkEnemy.EnemyTypeEnemy_005, 300, brain: VaultKingBrain);
            // Heat: each level's added effect, level 0 adding nothing.
            var heat = systems.GetComponent<HeatSystem>();
            heat.BlackFireRatioAdd = new[] { 0, 0.1f, 0.2f };
            heat.EnemyCountAddPercent = new[] { 0, 0.25f, 0.5f };
            heat.EnemyHpAddPercent = new[] { 0, 0.25f, 0.5f };
            heat.ProBoss = new[] { 0, 1 };
            heat.WbWithBoss = new[] { 0, 1 };
            heat.ExecuteInjury = new[] { 0, 1 };
            heat.EnemyDamage = new[] { 0, 0.25f, 0.5f };
            var friends = systems.GetComponent<FriendManager>();
            friends.FriendGatePrefab = RunFriend("FriendGate", GatePanelPrefab);
            friends.FriendMapPrefab = RunFriend("FriendMap", MapPanelPrefab);
            FitMapFriend(friends.FriendMapPrefab, systems.GetComponent<RunManager>());
            friends.FriendPortalPrefab = PortalFriend();
            MarkGameClearRuns(systems.GetComponent<RunManager>());
            // The node vendors whose far camp a combat stage shows while the fight lasts.
            var camp = Prefab("FriendCampFar");
            camp.AddComponent<UnityEngine.Animations.ParentConstraint>();
            camp.AddComponent<FriendCampFar>();
            foreach (var f in new[] { friends.FriendTavernPrefab, friends.FriendWeaponPrefab, friends.FriendDrugPrefab, friends.FriendTreePrefab })
            {
                f.FriendCampFarPrefab = camp;
            }
        }

        /// <summary>A vendor with a pawn and, if given, a panel.</summary>
        static Friend RunFriend(string name, GameObject panel)
        {
            var friend = Prefab(name).AddComponent<Friend>();
            var pawn = Prefab(name + "Pawn");
            pawn.AddComponent<FriendPawn>();
            Build.AddFilled<FriendPawnPresentation>(Build.Go("Presentation", pawn.transform));
            friend.FriendPawnPrefab = pawn;
            friend.FriendPanelPrefab = panel;
            return friend;
        }

        /// <summary>
        /// A friend panel: a body on the trigger layer that the hero's FriendChecker finds, the bubble
        /// and the panel group.
        /// </summary>
        static FriendPanel FriendPanel(string name)
        {
            var go = Prefab(name);
            go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            var trigger = go.AddComponent<BoxCollider2D>();
            trigger.isTrigger = true;
            trigger.size = new Vector2(4, 3);
            trigger.offset = new Vector2(0, 1.5f);
            go.layer = HyLayer.Layer_FriendPanelTrigger;
            var panel = go.AddComponent<FriendPanel>();
            panel.BubbleCg = Build.Child<RectTransform>("Bubble", go.transform).gameObject.AddComponent<CanvasGroup>();
            panel.PanelCg = Build.Child<RectTransform>("Panel", go.transform).gameObject.AddComponent<CanvasGroup>();
            panel.PanelBlack = Build.Go("PanelBlack", panel.PanelCg.transform);
            panel.OnBeforeShow = new UnityEngine.Events.UnityEvent();
            return panel;
        }

        static GameObject s_GatePanel;
        static GameObject GatePanelPrefab => s_GatePanel ? s_GatePanel : s_GatePanel = BuildGatePanel();

        static GameObject BuildGatePanel()
        {
            var panel = FriendPanel("GatePanel");
            var gate = panel.gameObject.AddComponent<GatePanel>();
            gate.DirectoryPaper = BuildDirectoryPaper(panel.PanelCg.transform);
            gate.LevelPaper = BuildLevelPaper(panel, panel.PanelCg.transform);
            return panel.gameObject;
        }

        static GameObject s_MapPanel;
        static GameObject MapPanelPrefab => s_MapPanel ? s_MapPanel : s_MapPanel = BuildMapPanel();

        static GameObject BuildMapPanel()
        {
            var panel = FriendPanel("MapPanel");
            panel.gameObject.AddComponent<MapPanel>().LevelPaper = BuildLevelPaper(panel, panel.PanelCg.transform);
            return panel.gameObject;
        }

        /// <summary>A clickable node: its icons and the collider the mouse is tested against.</summary>
        static T Node<T>(string name) where T : Component
        {
            var go = Prefab(name);
            go.AddComponent<RectTransform>();
            go.AddComponent<BoxCollider2D>().size = Vector2.one;
            var node = go.AddComponent<T>();
            Build.Fill(node);
            return node;
        }

        static UiLineController s_Line;
        static UiLineController Line => s_Line ? s_Line : s_Line = BuildLine();

        static UiLineController BuildLine()
        {
            var go = Prefab("Line");
            go.AddComponent<Image>();
            return go.AddComponent<UiLineController>();
        }

        static Image s_ClickEffect;
        static Image ClickEffect => s_ClickEffect ? s_ClickEffect : s_ClickEffect = Build.Image("ClickEffect", Root);

        /// <summary>
        /// The run directory: page 0 with one row per run path and the two final runs, page 1 with the
        /// difficulty runs; the tabs, the second locked until its enemy is beaten.
        /// </summary>
        static DirectoryPaper BuildDirectoryPaper(Transform parent)
        {
            var paper = Build.Child<DirectoryPaper>("DirectoryPaper", parent);
            paper.gameObject.AddComponent<CanvasGroup>();
            paper.ClickEffectPrefab = ClickEffect;
            var nodePrefab = Node<DirectoryNodeController>("DirectoryNode");

            var page0 = Build.Child<DirectoryPaperPage0>("Page0", paper.transform);
            Build.Fill(page0);
            page0.DirectoryPaper = paper;
            page0.NodePrefab = nodePrefab;
            page0.ArrowPrefab = Line;
            page0.NodeIntervalDistance = NodeSpacing;
            page0.Container = Build.Child<RectTransform>("Container", page0.transform);
            page0.StartSocket = Build.Child<RectTransform>("StartSocket", page0.Container);
            page0.FinalSocket1 = Build.Child<RectTransform>("FinalSocket1", page0.Container);
            page0.FinalSocket2 = Build.Child<RectTransform>("FinalSocket2", page0.Container);
            page0.FinalSocket1.anchoredPosition = new Vector2(4 * NodeSpacing, NodeSpacing);
            page0.FinalSocket2.anchoredPosition = new Vector2(4 * NodeSpacing, -NodeSpacing);
            page0.NodeSocketOrigin = new RectTransform[3];
            for (int i = 0; i < page0.NodeSocketOrigin.Length; i++)
            {
                page0.NodeSocketOrigin[i] = Build.Child<RectTransform>("Row" + i, page0.Container);
                page0.NodeSocketOrigin[i].anchoredPosition = new Vector2(NodeSpacing, (0.5f - i) * NodeSpacing);
            }
            page0.LockTarget0 = page0.LockTarget1 = page0.LockTarget2 = EnemyData;

            var page1 = Build.Child<DirectoryPaperPage1>("Page1", paper.transform, false);
            Build.Fill(page1);
            page1.DirectoryPaper = paper;
            BuildHeatLevels(page1.transform);
            page1.NodeNormal = Build.Child<DirectoryNodeController>("NodeNormal", page1.transform);
            page1.NodePro = Build.Child<DirectoryNodeController>("NodePro", page1.transform);
            foreach (var n in new[] { page1.NodeNormal, page1.NodePro })
            {
                n.gameObject.AddComponent<BoxCollider2D>().size = Vector2.one;
                Build.Fill(n);
            }
            paper.Pages = new[] { page0.gameObject, page1.gameObject };

            paper.TabToggleArr = new Toggle[2];
            for (int i = 0; i < paper.TabToggleArr.Length; i++)
            {
                var tab = Build.Child<Toggle>("Tab" + i, paper.transform);
                var tabLock = tab.gameObject.AddComponent<ToggleLock>();
                tabLock.UnlockGoArr = new[] { Build.Go("Unlocked", tab.transform) };
                tabLock.LockGoArr = new[] { Build.Go("Locked", tab.transform) };
                paper.TabToggleArr[i] = tab;
            }
            return paper;
        }

        /// <summary>
        /// The route map: its node and line prefabs, the hero's marker and start point, the return
        /// button, the level progress row and the node preview.
        /// </summary>
        static LevelPaper BuildLevelPaper(FriendPanel owner, Transform parent)
        {
            var paper = Build.Child<LevelPaper>("LevelPaper", parent);
            paper.gameObject.AddComponent<CanvasGroup>();
            Build.Fill(paper);
            paper.FriendPanel = owner;
            paper.Container = Build.Child<RectTransform>("Container", paper.transform);
            paper.HlbRt = Build.Child<RectTransform>("HlbMarker", paper.Container);
            paper.StartPointImage = Build.Image("StartPoint", paper.Container);
            paper.StartPointImage.rectTransform.anchoredPosition = new Vector2(-NodeSpacing, 0);
            paper.ReturnButton = Build.Button("ReturnButton", paper.transform);
            paper.StepWidthInterval = NodeSpacing;
            paper.MapNodePrefab = Node<MapNodeController>("MapNode");
            paper.LinePrefab = Line;
            paper.ClickEffectPrefab = ClickEffect;

            paper.LevelProgressContainer = ProgressList(paper.transform);

            paper.PreviewPanel = Build.Child<MapNodePreviewPanel>("PreviewPanel", paper.transform);
            paper.PreviewPanel.gameObject.AddComponent<CanvasGroup>();
            Build.Fill(paper.PreviewPanel);
            paper.PreviewPanel.TavernIcon = new[] { Build.AddFilled<HeroIcon>(Build.Go("TavernIcon", paper.PreviewPanel.transform)) };
            paper.PreviewPanel.ChallengeIcon = Build.AddFilled<HeroIcon>(Build.Go("ChallengeIcon", paper.PreviewPanel.transform));
            return paper;
        }

        /// <summary>The camera's cover between stages: its root, flow and black (blank).</summary>
        static IntermissionEffect BuildIntermission(Transform rig)
        {
            var effect = Build.Child<IntermissionEffect>("Intermission", rig);
            effect.RootGo = Build.Go("Root", effect.transform);
            effect.Flow = Build.Child<SpriteRenderer>("Flow", effect.RootGo.transform).gameObject.AddComponent<AlraroRenderDataSetter>();
            effect.Black = Build.Child<SpriteRenderer>("Black", effect.RootGo.transform);
            return effect;
        }

        /// <summary>
        /// The combat screens: the clear ("Sekiro") shown when a stage's last enemy dies, and the
        /// strange adventure's title with its level.
        /// </summary>
        static void BuildSekiroPanel(Transform canvas)
        {
            var panel = Build.Child<SekiroPanel>("SekiroPanel", canvas);
            panel.RootGo = Build.Go("Root", panel.transform);
            panel.BgGroup = Build.Group("Bg", panel.RootGo.transform);
            panel.TitleTextGroup = Build.Group("Title", panel.RootGo.transform);

            var adventure = Build.Child<StrangeAdventurePanel>("StrangeAdventurePanel", canvas);
            adventure.RootGo = Build.Go("Root", adventure.transform);
            adventure.BgGroup = Build.Group("Bg", adventure.RootGo.transform);
            adventure.TextGroup = Build.Group("Texts", adventure.RootGo.transform);
            adventure.TextName = Build.Child<Text>("AdventureName", adventure.TextGroup.transform);
            adventure.TextLv = Build.Child<Text>("AdventureLevel", adventure.TextGroup.transform);
        }

        /// <summary>The lobby's door, which opens when a run is chosen.</summary>
        static LobbyGate BuildLobbyGate(Transform stage)
        {
            var gate = Build.Child<LobbyGate>("LobbyGate", stage);
            gate.gameObject.AddComponent<Animator>();
            gate.VortexSetters = new AlraroRenderDataSetter[0];
            gate.LightPs = Build.Child<ParticleSystem>("Light", gate.transform);
            gate.LightPs.gameObject.AddComponent<ParticleSystemRenderer>();
            return gate;
        }
    }
}
