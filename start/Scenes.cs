using System.IO;
using ALRARO.VeldaRia;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Start
{
    /// <summary>
    /// The scenes in their plainest working form: the objects with the components and field values their
    /// scripts look up or bind; art is left blank.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// The boot scene: one kept root with BootLogic and the singletons that later scenes call before
        /// they make their own objects.
        /// </summary>
        public static void BuildBoot()
        {
            var root = Build.Go("Boot", null, false);
            root.AddComponent<DontDestroyOnLoad>();

            // HySteamHelper keeps its code defaults: the whitelist check stays in force.
            root.AddComponent<HySteamHelper>();
            root.AddComponent<SteamManager>();

            var playerInput = root.AddComponent<PlayerInput>();
            playerInput.actions = LoadActions();
            root.AddComponent<HyInputManager>().UltInputAction = InputActionReference.Create(playerInput.actions.FindAction("ActionUlt"));

            root.AddComponent<HyAudio>();
            root.AddComponent<HyAnalytics>();
            root.AddComponent<EventChannelBus>();
            root.AddComponent<HyGraphics>();
            root.AddComponent<SkinSystem>();
            root.AddComponent<FpsManager>();
            // The buff store is kept: it resets the buffs' lifetimes and capacities on every scene load.
            root.AddComponent<DataStoreBuff>();

            var boot = root.AddComponent<BootLogic>();
            var canvas = Build.Go("BootCanvas", root.transform);
            canvas.AddComponent<Canvas>();
            boot.BootCanvas = canvas;
            boot.BootText = Build.Text("BootText", canvas.transform);
            boot.LoadingCanvas = Build.Group("LoadingCanvas", root.transform, false);
            boot.LoadingCanvas.gameObject.AddComponent<Canvas>();

            root.SetActive(true);
        }

        public static void BuildSplash()
        {
            Build.Go("SplashLogic").AddComponent<SplashLogic>();
        }

        /// <summary>
        /// The play scene: BattleLogic with the five prefabs it instantiates.
        /// </summary>
        public static void BuildPlay()
        {
            var go = Build.Go("BattleLogic", null, false);
            var logic = go.AddComponent<BattleLogic>();
            logic.HySystemsPrefab = Prefabs.Systems;
            logic.HuangLaoBingPrefab = Prefabs.Hero;
            logic.CameraRigPrefab = Prefabs.CameraRig;
            logic.UiPrefab = Prefabs.Ui;
            logic.LobbyStagePrefab = Prefabs.LobbyStage;
            go.SetActive(true);
        }

        /// <summary>
        /// The game's input actions file, shipped inside the game's assembly.
        /// </summary>
        public static InputActionAsset LoadActions()
        {
            using var stream = typeof(BootLogic).Assembly.GetManifestResourceStream("InputActions.json");
            using var reader = new StreamReader(stream);
            return InputActionAsset.FromJson(reader.ReadToEnd());
        }
    }
}
