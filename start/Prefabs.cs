using System;
using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The prefabs that BattleLogic instantiates, built once under an inactive kept root so they never
    /// wake; Instantiate's clones come out active.
    /// </summary>
    public static partial class Prefabs
    {
        static GameObject s_Root;
        static GameObject s_Systems;
        static HuangLaoBing s_Hero;
        static GameObject s_CameraRig;
        static GameObject s_Ui;
        static GameObject s_LobbyStage;

        public static GameObject Systems => s_Systems ? s_Systems : s_Systems = BuildSystems();
        public static HuangLaoBing Hero => s_Hero ? s_Hero : s_Hero = BuildHero();
        public static GameObject CameraRig => s_CameraRig ? s_CameraRig : s_CameraRig = BuildCameraRig();
        public static GameObject Ui => s_Ui ? s_Ui : s_Ui = BuildUi();
        public static GameObject LobbyStage => s_LobbyStage ? s_LobbyStage : s_LobbyStage = BuildLobbyStage();

        public static void Clear()
        {
            s_Root = null;
            s_Systems = null;
            s_Hero = null;
            s_CameraRig = null;
            s_Ui = null;
            s_LobbyStage = null;
            s_GunSight = null;
            s_CampNear = null;
            s_Weapon = null;
            s_BlankPerkLogic = null;
            s_PerkIcon = null;
            s_Pick = null;
            ClearRun();
        }

        /// <summary>
        /// The asset folder: inactive and kept across scene loads, so nothing under it ever wakes.
        /// </summary>
        static Transform Root
        {
            get
            {
                if (!s_Root)
                {
                    s_Root = Build.Go("Prefabs", null, false);
                    UnityEngine.Object.DontDestroyOnLoad(s_Root);
                }
                return s_Root.transform;
            }
        }

        static GameObject Prefab(string name) => Build.Go(name, Root);

        /// <summary>
        /// The systems prefab: the data stores first (the systems read them in their Awake), then the
        /// systems in the order their callers need.
        /// </summary>
        static GameObject BuildSystems()
        {
            var go = Prefab("HySystems");
            Type[] order =
            {
                typeof(WbtTree), typeof(WbtPhysics), typeof(WbtDOTween), typeof(CoroutineRunner), typeof(MomentController),
                typeof(DataStoreAttribute), typeof(DataStorePick), typeof(DataStoreProgress),
                typeof(DataStoreQuest), typeof(DataStoreSkill), typeof(DataStoreWeapon),
                typeof(DataStoreAdventure), typeof(DataStoreCombatEvent), typeof(DataStoreCostume), typeof(DataStoreDrug),
                typeof(DataStoreEnemy), typeof(DataStoreHero), typeof(DataStoreLock), typeof(DataStoreLongBar),
                typeof(DataStoreMoney), typeof(DataStorePerk),
                typeof(HySaveSystem),
                typeof(AttributeSystem), typeof(PerkSystem), typeof(MoneySystem), typeof(HuangBiSystem),
                typeof(LockSystem), typeof(LongBarSystem), typeof(InventorySystem), typeof(QuestSystem),
                typeof(StatisticManager), typeof(WotouSystem), typeof(RunManager), typeof(EnemyManager),
                typeof(PickSystem), typeof(CombatEventSystem), typeof(JiongSystem), typeof(ComboSystem),
                typeof(HeatSystem), typeof(ProgressSystem), typeof(ElementSystem), typeof(FriendManager),
                typeof(HitHurtManager), typeof(VfxManager), typeof(PopupTextSystem), typeof(BarkSystem),
                typeof(BestTimeRecorder), typeof(TavernSystem), typeof(DiarrheaSystem), typeof(AlraroInkGlobal),
            };
            foreach (Type t in order)
            {
                go.AddComponent(t);
            }

            FillVfx(go.GetComponent<VfxManager>());
            FillCoins(go.GetComponent<HuangBiSystem>());
            FitDiarrhea(go);
            Data.FillInventory(go.GetComponent<InventorySystem>());
            FillFriends(go.GetComponent<FriendManager>());
            FillItemShop(go.GetComponent<FriendManager>().FriendWeaponPrefab);
            FillTavern(go.GetComponent<FriendManager>().FriendTavernPrefab);
            FillDrugs(go.GetComponent<FriendManager>().FriendDrugPrefab);
            FillTree(go.GetComponent<FriendManager>().FriendTreePrefab);
            FillExchange(go.GetComponent<FriendManager>().FriendExchangePrefab);
            FillMarketStall(go.GetComponent<FriendManager>().FriendMarketStallPrefab);
            FillCanStall(go.GetComponent<FriendManager>().FriendCanStallPrefab);
            FillDonation(go.GetComponent<FriendManager>().FriendDonationPrefab);
            FillChef(go.GetComponent<FriendManager>().FriendChefPrefab);
            FillElement(go);
            go.GetComponent<PickSystem>().PickPrefab = PickPrefab;
            // The quests' own container: QuestSystem clears it when it starts (the time tree lives beside it).
            go.GetComponent<QuestSystem>().InstanceContainer = Build.Go("Quests", go.transform).transform;
            FillProgressFriends(go.GetComponent<FriendManager>());
            FitSystemsForFight(go);
            FitSystemsForForehead(go.GetComponent<VfxManager>());
            FillRun(go);

            // The time tree: Pause at the top, Moment under it, General under Moment.
            var tree = go.GetComponent<WbtTree>();
            tree.Pause = Build.Child<WbtTreeNode>("Pause", go.transform);
            tree.Moment = Build.Child<WbtTreeNode>("Moment", tree.Pause.transform);
            tree.General = Build.Child<WbtTreeNode>("General", tree.Moment.transform);
            return go;
        }

        /// <summary>
        /// The camera rig: CameraManager with the main and UI cameras and its mixing tree.
        /// </summary>
        static GameObject BuildCameraRig()
        {
            var go = Prefab("CameraRig");
            var cm = go.AddComponent<CameraManager>();
            cm.MainCam = Build.Child<Camera>("MainCam", go.transform);
            cm.MainCam.orthographic = true;
            FitCameraForFight(cm);
            cm.UiCam = Build.Child<Camera>("UiCam", go.transform);
            cm.UiCam.orthographic = true;
            cm.MixingTree = Build.Child<HyCameraMixingTree>("MixingTree", go.transform);
            Build.Fill(cm.MixingTree);
            cm.Intermission = BuildIntermission(go.transform);
            Build.Fill(cm);
            FitCameraTree(cm);
            return go;
        }

        static void Socket(StageSocketManager sockets, string name, float x, float y) =>
            Build.Go(name, sockets.SocketContainer).transform.localPosition = new Vector3(x, y, 0);

        static GameObject BuildLobbyStage()
        {
            var go = Prefab("LobbyStage");
            go.AddComponent<StageComponentBase>();
            go.AddComponent<StageConfig>();
            // The floor: a normal platform whose top is at y = 0, across the stage's width.
            var ground = Build.Child<BoxCollider2D>("Ground", go.transform);
            ground.gameObject.layer = HyLayer.Layer_NormalPlatform;
            ground.size = new Vector2(64, 2);
            ground.transform.localPosition = new Vector3(0, -1, 0);
            // The sockets, found by name (the part before any '.'): the hero's spawn point and the
            // places of the lobby's vendors and scarecrow.
            var sockets = go.AddComponent<StageSocketManager>();
            sockets.SocketContainer = Build.Go("Sockets", go.transform).transform;
            Socket(sockets, "Hlb", 0, 1);
            Socket(sockets, "Friend_Main", -4, 0);
            Socket(sockets, "Friend_LongBar", -8, 0);
            Socket(sockets, "Friend_Wiki", -10.5f, 0);
            Socket(sockets, "Friend_Cosplay", 4, 0);
            Socket(sockets, "Friend_Music", 8, 0);
            Socket(sockets, "Friend_Progress", 10.5f, 0);
            Socket(sockets, "Friend_Gate", 14, 0);
            Socket(sockets, "Friend_Scarecrow", 6, 1);
            var lobby = go.AddComponent<StageComponentLobby>();
            // The lobby's main vendor: the weapon swapper (the tavern comes at tavern nodes).
            lobby.FriendType = FriendType.WeaponSwapMan;
            lobby.ScarecrowData = BuildScarecrow();
            AddBulletMessages(go.transform);
            lobby.LobbyGate = BuildLobbyGate(go.transform);
            BuildLobbyTutorial(go.transform);
            return go;
        }
    }
}
