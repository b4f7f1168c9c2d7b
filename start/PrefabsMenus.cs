/*
 * Builds the pause menu, its options, language and modal panels, and the title's language-bound
 * parts as UI objects under the canvas, wiring buttons through UnityEventTools persistent
 * listeners so the calls are saved with the objects. BuildMenus first builds the HUD widgets and
 * the options and language panels, then the EscPanel, whose system tab takes those two panels and
 * three modals from MenuModal. The state tab takes two perk rows from the HyUiWidgets already
 * under the canvas and adds a costume row there. ProgressList keeps one LevelProgress prefab in a
 * static field, so every list built through it shares that prefab.
 */
using System.Collections.Generic;
using UnityEditor.Events;
using ALRARO.VeldaRia;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The pause menu and the panels it opens (options, language, about, misery, wiki), under the UI
        /// canvas; the menu hides the HUD's perk rows and clones them into its state tab. Also the HUD's
        /// shame meter, combo counter and game-cleared panel, and the title's language-bound parts.
        /// </summary>
        static void BuildMenus(Transform canvas)
        {
            // The title's prompt names the key to press, in the chosen language.
            var title = canvas.GetComponentInChildren<TitlePanel>(true);
            title.Text.gameObject.AddComponent<LocalizationItem>().Key = "key_Space";
            // The title's logo, one a language.
            var logo = Build.Child<RegionHack>("Logo", title.RootGo.transform);
            // Each pair ties a language code to its own child object under the logo; two codes are
            // listed here, en and zh-CN.
            logo.IconByCode = new[]
            {
                new RegionHack.CodeIconPair { LanguageCode = "en", Icon = Build.Go("LogoEn", logo.transform) },
                new RegionHack.CodeIconPair { LanguageCode = "zh-CN", Icon = Build.Go("LogoZhCn", logo.transform) },
            };

            BuildJiongWidget(canvas);
            BuildMoneyWidgets(canvas);
            BuildComboWidget(canvas);
            BuildBestTimeWidget(canvas);
            BuildGameClearedPanel(canvas);
            // The options and language panels are built here and held in locals, because the
            // system tab below needs references to both.
            var options = BuildOptionsPanel(canvas);
            var language = BuildLanguagePanel(canvas);

            var esc = Build.Child<EscPanel>("EscPanel", canvas);
            esc.RootGo = Build.Go("Root", esc.transform);
            // These events are created empty here so they exist on the built object before
            // anything is attached to them.
            esc.OnAwake = new UnityEngine.Events.UnityEvent();
            esc.OnShow = new UnityEngine.Events.UnityEvent();
            esc.ToggleState = Build.Child<Toggle>("ToggleState", esc.RootGo.transform);
            esc.ToggleSystem = Build.Child<Toggle>("ToggleSystem", esc.RootGo.transform);
            // The two tabs' toggles share a group: switching one on switches the other off.
            esc.ToggleState.group = esc.ToggleSystem.group = Build.Child<ToggleGroup>("TabGroup", esc.RootGo.transform);
            // Passing true lets the search find HyUiWidgets even on an inactive object; it must
            // already be under the canvas, since its perk rows and transform are read below.
            esc.HyUiWidget = canvas.GetComponentInChildren<HyUiWidgets>(true);
            esc.DiarrheaGo = Build.Go("DiarrheaGo", esc.RootGo.transform);

            // The state tab: the owned perks cloned into three grids, four preview cards.
            var state = Build.Child<EscMenuTabState>("TabState", esc.RootGo.transform);
            state.gameObject.AddComponent<PerkIconGroup>().PerkFocus = Build.Go("PerkFocus", state.transform).transform;
            state.AttributeTrans = Build.Child<RectTransform>("AttributeTrans", state.transform);
            state.PerkPreviewTrans = Build.Child<RectTransform>("PerkPreviewTrans", state.transform);
            // The hero's attributes beside them, their values refreshed on pause (drug effects show here).
            var attributes = Build.Child<AttributeView>("AttributeView", state.transform, false);
            attributes.RendererContainer = state.AttributeTrans;
            // Each key is turned into a Resources path, e.g. "MaxHp" loads
            // StaticDataAttribute/StaticDataAttribute_MaxHp; a key with no asset there leaves a
            // null entry.
            attributes.Attributes = System.Array.ConvertAll(new[] { "MaxHp", "MultiplierDefense", "MultiplierWeapon", "CriticalRate" },
                key => Resources.Load<StaticDataAttribute>("StaticDataAttribute/StaticDataAttribute_" + key));
            var attributeItem = Prefab("AttributeViewItem");
            attributeItem.AddComponent<CanvasGroup>();
            Build.AddFilled<AttributeViewItem>(attributeItem);
            attributes.RendererPrefab = attributeItem;
            attributes.gameObject.SetActive(true);
            state.TavernTreePerkWidget = esc.HyUiWidget.TavernTreePerkWidget;
            state.ItemPerkWidget = esc.HyUiWidget.ItemPerkWidget;
            // The costume row stays in the HUD with its icons hidden; the menu shows their clones.
            state.CostumePerkWidget = PerkRow("CostumePerkWidget", esc.HyUiWidget.transform, PerkType.Costume);
            state.CostumePerkWidget.HideIconGo = true;
            // Each of the three rows gets the shared PerkIconPrefab only when it has no icon
            // prefab yet, so a prefab already set on a HUD row is kept.
            foreach (var row in new[] { state.TavernTreePerkWidget, state.ItemPerkWidget, state.CostumePerkWidget })
            {
                if (!row.IconPrefab) row.IconPrefab = PerkIconPrefab;
            }
            state.TavernTreeLayout = Build.Child<GridLayoutGroup>("TavernTreeLayout", state.transform);
            state.ItemLayout = Build.Child<GridLayoutGroup>("ItemLayout", state.transform);
            state.CostumeLayout = Build.Child<GridLayoutGroup>("CostumeLayout", state.transform);
            state.LevelProgressContainer = ProgressList(state.transform);
            state.Previews = new List<EscPerkPreview>();
            for (int i = 0; i < 4; i++)
            {
                // Build.Fill has to set CardTrans before the next line adds a CanvasGroup to it.
                var preview = Build.Child<EscPerkPreview>("PerkPreview" + i, state.PerkPreviewTrans);
                Build.Fill(preview);
                preview.CardTrans.gameObject.AddComponent<CanvasGroup>();
                state.Previews.Add(preview);
            }

            // The system tab: retry and main menu (two clicks each), options, language and three modals.
            var system = Build.Child<EscMenuTabSystem>("TabSystem", esc.RootGo.transform);
            // Filled before the panel fields are assigned, so these explicit assignments are the
            // ones that remain.
            Build.Fill(system);
            system.OptionsPanel = options;
            system.LanguagePanel = language;
            system.AboutPanel = MenuModal("AboutPanel", canvas);
            system.MiseryPanel = MenuModal("MiseryPanel", canvas);
            system.WikiPanel = MenuModal("WikiPanel", canvas);
            // The about page: a part for Chinese and one for other languages, and the two links.
            var about = Build.AddFilled<AboutContent>(Build.Go("AboutContent", system.AboutPanel.RootGo.transform));
            UnityEventTools.AddPersistentListener(Build.Button("YoutubeButton", about.NonCnPart.transform).onClick, about.Youtube);
            UnityEventTools.AddPersistentListener(Build.Button("DiscordButton", about.NonCnPart.transform).onClick, about.Discord);
            // The tabs are handed to the EscPanel last, after both are fully built.
            esc.TabState = state;
            esc.TabSystem = system;
        }

        /// <summary>
        /// Cached LevelProgress prefab, null until the first ProgressList call.
        /// </summary>
        static LevelProgress s_LevelProgress;

        /// <summary>A list of the run's levels (the map's and the pause menu's), one level progress row a level.</summary>
        static LevelProgressContainer ProgressList(Transform parent)
        {
            // Built on the first call only; later calls, e.g. for the route map and then the pause
            // menu, reuse the same prefab.
            if (!s_LevelProgress) s_LevelProgress = Build.AddFilled<LevelProgress>(Prefab("LevelProgress"));
            var list = Build.Child<LevelProgressContainer>("LevelProgressContainer", parent);
            list.LevelProgressPrefab = s_LevelProgress;
            return list;
        }

        /// <summary>A modal of the menu, closed until shown.</summary>
        static ModalWindow MenuModal(string name, Transform canvas)
        {
            var modal = Modal(name, canvas);
            // A fresh OnShow event, and the root is switched off so the modal stays closed until
            // something shows it.
            modal.OnShow = new UnityEngine.Events.UnityEvent();
            modal.RootGo.SetActive(false);
            return modal;
        }

        /// <summary>
        /// The options panel: four tabs behind toggles (audio, graphics, input, miscellaneous), their
        /// buttons wired as the prefab's inspector wires them.
        /// </summary>
        static OptionsPanel BuildOptionsPanel(Transform canvas)
        {
            var panel = Build.Child<OptionsPanel>("OptionsPanel", canvas);
            panel.RootGo = Build.Go("Root", panel.transform);
            Transform root = panel.RootGo.transform;
            var tabGroup = Build.Child<ToggleGroup>("TabGroup", root);
            // Makes a tab and its toggle under the panel root, puts the toggle in the shared group
            // so only one tab is on, and hands back the tab's script through the out parameter so
            // its buttons can be wired below.
            OptionsPanel.Wrapper Tab<T>(string name, out T script) where T : Component
            {
                var tab = Build.Child<OptionsTab>(name, root, false); // shown by its toggle
                script = Build.AddFilled<T>(tab.gameObject);
                var toggle = Build.Child<Toggle>(name + "Toggle", root);
                toggle.group = tabGroup;
                return new OptionsPanel.Wrapper { Toggle = toggle, Tab = tab };
            }

            // The audio script is discarded, since no buttons are wired to it here.
            panel.WrapperAudio = Tab("AudioTab", out OptionsTabAudio _);
            panel.WrapperGraphics = Tab("GraphicsTab", out OptionsTabGraphics graphics);
            panel.WrapperInput = Tab("InputTab", out OptionsTabRebind rebind);
            panel.WrapperMiscellaneous = Tab("MiscTab", out OptionsTabMisc misc);

            graphics.FpsManager = graphics.gameObject.AddComponent<FpsManager>();
            // AddBoolPersistentListener saves the bool argument with the call, so the on and off
            // buttons call the same method with true and false.
            UnityEventTools.AddBoolPersistentListener(Build.Button("VsyncOnButton", graphics.transform).onClick, graphics.SetVSync, true);
            UnityEventTools.AddBoolPersistentListener(Build.Button("VsyncOffButton", graphics.transform).onClick, graphics.SetVSync, false);
            UnityEventTools.AddBoolPersistentListener(Build.Button("FullScreenOnButton", graphics.transform).onClick, graphics.SetFullScreen, true);
            UnityEventTools.AddBoolPersistentListener(Build.Button("FullScreenOffButton", graphics.transform).onClick, graphics.SetFullScreen, false);
            UnityEventTools.AddPersistentListener(Build.Button("Resolution720Button", graphics.transform).onClick, graphics.SetResolution720);
            UnityEventTools.AddPersistentListener(Build.Button("Resolution900Button", graphics.transform).onClick, graphics.SetResolution900);
            UnityEventTools.AddPersistentListener(Build.Button("Resolution1080Button", graphics.transform).onClick, graphics.SetResolution1080);
            UnityEventTools.AddPersistentListener(Build.Button("Resolution1440Button", graphics.transform).onClick, graphics.SetResolution1440);

            UnityEventTools.AddPersistentListener(Build.Button("ResetBindingsButton", rebind.transform).onClick, rebind.ResetBindings);

            // Only one reticle button is made, and it passes index 0.
            UnityEventTools.AddIntPersistentListener(Build.Button("Reticle0Button", misc.transform).onClick, misc.ChangeReticle, 0);
            UnityEventTools.AddPersistentListener(Build.Button("AlphaButton", misc.transform).onClick, misc.ChangeAlpha);
            UnityEventTools.AddPersistentListener(Build.Button("BlackButton", misc.transform).onClick, misc.ChangeBlack);
            UnityEventTools.AddPersistentListener(Build.Button("CursorResetButton", misc.transform).onClick, misc.ResetAll);
            misc.TimerVisibleGroup = ToggleGroup("TimerVisibleGroup", misc.transform, misc.ChangeTimerVisible);
            misc.BossHelloGroup = ToggleGroup("BossHelloGroup", misc.transform, misc.ChangeBossHello);
            // The count of 3 gives this group three toggles; the other two groups use the default
            // of two.
            misc.ExecuteGroup = ToggleGroup("ExecuteGroup", misc.transform, misc.ChangeExecute, 3);
            return panel;
        }

        static ToggleGroupHelper ToggleGroup(string name, Transform parent, UnityEngine.Events.UnityAction onChanged, int count = 2)
        {
            var helper = Build.Child<ToggleGroupHelper>(name, parent);
            // Reuses a ToggleGroup already on the object, or adds one.
            helper.ToggleGroup = helper.GetComponent<ToggleGroup>() ?? helper.gameObject.AddComponent<ToggleGroup>();
            helper.InteractiveGroup = helper.gameObject.AddComponent<CanvasGroup>();
            // The toggles are named after the group plus an index, e.g. "ExecuteGroup" with a
            // count of 3 gives ExecuteGroup0, ExecuteGroup1 and ExecuteGroup2.
            helper.Toggles = new Toggle[count];
            for (int i = 0; i < count; i++)
            {
                helper.Toggles[i] = Build.Child<Toggle>(name + i, helper.transform);
            }
            // The event is created first, because the persistent listener is added to this new
            // instance.
            helper.OnGroupChanged = new UnityEngine.Events.UnityEvent();
            UnityEventTools.AddPersistentListener(helper.OnGroupChanged, onChanged);
            return helper;
        }

        /// <summary>
        /// The language panel: a toggle a language (labelled by its language_&lt;code&gt; text), apply and
        /// cancel buttons.
        /// </summary>
        static LanguagePanel BuildLanguagePanel(Transform canvas)
        {
            var panel = Build.Child<LanguagePanel>("LanguagePanel", canvas);
            panel.RootGo = Build.Go("Root", panel.transform);
            // A format pattern whose {0} is filled with a language code, e.g. language_en.
            panel.LanguageButtonKeyPattern = "language_{0}";
            panel.LanguageButtonContainer = Build.Go("LanguageButtons", panel.RootGo.transform).transform;
            panel.Group = Build.Child<ToggleGroup>("Group", panel.RootGo.transform);

            // The button prefab is a Toggle with a label that carries a LocalizationItem; no key
            // is set on it here.
            var button = Prefab("LanguageButton");
            button.AddComponent<Toggle>();
            Build.Text("Label", button.transform).gameObject.AddComponent<LocalizationItem>();
            panel.LanguageButtonPrefab = button;

            // Apply calls ApplyAndExit and cancel calls Cancel, both saved as persistent
            // listeners.
            UnityEventTools.AddPersistentListener(Build.Button("ApplyButton", panel.RootGo.transform).onClick, panel.ApplyAndExit);
            UnityEventTools.AddPersistentListener(Build.Button("CancelButton", panel.RootGo.transform).onClick, panel.Cancel);
            return panel;
        }
    }
}
