/*
 * Builds the main UI canvas in code. The black and title panels are built here, and the other
 * panel groups come from the Build helpers, in call order under the canvas.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The UI prefab: a Canvas with the panels BattleLogic and the title call, and their widgets.
        /// </summary>
        static GameObject BuildUi()
        {
            var go = Prefab("Canvas");
            go.AddComponent<Canvas>();

            // The black and title panels share one shape: a Root child holds the CanvasGroup, so
            // that group governs the Root's contents rather than the panel object itself.
            var black = Build.Child<PureBlackPanel>("PureBlackPanel", go.transform);
            black.RootGo = Build.Go("Root", black.transform);
            black.CanvasGroup = black.RootGo.AddComponent<CanvasGroup>();

            // PureBlackPanel is the canvas's first child and TitlePanel its second; Unity UI draws
            // later siblings over earlier ones, so the title draws over the black panel.
            var title = Build.Child<TitlePanel>("TitlePanel", go.transform);
            title.RootGo = Build.Go("Root", title.transform);
            title.CanvasGroup = title.RootGo.AddComponent<CanvasGroup>();
            title.Text = Build.Text("PressSpace", title.RootGo.transform);
            // The version stays beside the title root, on screen from the title's first frame.
            title.Version = Build.Text("Version", title.transform);
            // The modals are parented to the canvas, not to the title, so they sit outside the
            // title's Root and its CanvasGroup.
            title.SavePanel = Modal("SavePanel", go.transform);
            title.UnableBootNotice = MenuModal("UnableBootNotice", go.transform);
            Blackboard(title.UnableBootNotice.gameObject,
                ("MessageLabel", Build.Text("MessageLabel", title.UnableBootNotice.RootGo.transform)));
            var buttons = Build.Child<TitleButtonController>("TitleButtons", title.RootGo.transform);
            buttons.Buttons = new[] { Build.Button("StartButton", buttons.transform) };
            buttons.Panels = new[] { title.SavePanel };
            buttons.LunaNewYearMark = Build.Go("LunaNewYearMark", buttons.transform);
            title.TitleButtonController = buttons;
            BuildSavePanel(title, buttons);
            BuildQuitPanel(go.transform, buttons);

            BuildWidgets(go.transform);
            BuildMenus(go.transform);
            FitUiForFight(go);
            BuildSekiroPanel(go.transform);
            BuildBossPanel(go.transform);
            BuildBossBars(go.transform);

            // The reticle cursor: one blank sprite for the default index 0.
            var cursor = Build.Child<HyCursor>("HyCursor", go.transform);
            cursor.ReticleSprites = new Sprite[1];
            Build.Fill(cursor);
            AddAssistMode(go);
            return go;
        }

        /// <summary>
        /// Adds a ModalWindow child under parent, runs Build.Fill on it and returns the component.
        /// </summary>
        static ModalWindow Modal(string name, Transform parent)
        {
            var modal = Build.Child<ModalWindow>(name, parent);
            Build.Fill(modal);
            return modal;
        }
    }
}
