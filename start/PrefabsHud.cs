using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>The HUD's combo counter (the count, its timer bar, the bing popup) and auto-execute mark.</summary>
        static void BuildComboWidget(Transform canvas)
        {
            var combo = Build.Child<UiComboWidget>("UiComboWidget", canvas);
            // The bing popup slides on the UI's anchors: its group is a RectTransform.
            combo.OverCanvasGroup = Build.Child<RectTransform>("OverCanvasGroup", combo.transform).gameObject.AddComponent<CanvasGroup>();
            combo.OverText = Build.Text("OverText", combo.OverCanvasGroup.transform);
            Build.Fill(combo);
            // The auto-execute mark, shown while a costume's auto-execute perk is owned.
            Build.Fill(Build.Child<UiAutoExecuteWidget>("UiAutoExecuteWidget", canvas));
        }

        /// <summary>
        /// The end-of-game panel: two pages, the key art and credits (one line), one scrolling column.
        /// </summary>
        static void BuildGameClearedPanel(Transform canvas)
        {
            var panel = Build.AddFilled<GameClearedPanel>(Build.Go("GameClearedPanel", canvas));
            panel.CreditsKeys = new[] { "system_portal2" };
            // The pages and the return prompt show with the panel's root, the credits on the second page.
            foreach (var part in new[] { panel.Page0, panel.Page1, panel.SpaceReturnGo })
            {
                part.transform.SetParent(panel.RootGo.transform, false);
            }
            panel.Page1.SetActive(false);
            panel.SpaceReturnGo.SetActive(false);
            panel.KeyArt.SetParent(panel.Page1.transform, false);
            panel.CreditsText.transform.SetParent(panel.Page1.transform, false);
            Build.Text("SpaceReturnText", panel.SpaceReturnGo.transform).gameObject.AddComponent<LocalizationItem>().Key = "key_Space";
            var column = new GameClearedPanel.ScrollWrapper { RtList = new System.Collections.Generic.List<RectTransform>() };
            for (int i = 0; i < 2; i++)
            {
                column.RtList.Add(Build.Child<RectTransform>("Scroll" + i, panel.RootGo.transform));
            }
            panel.AllScrollWrapper = new System.Collections.Generic.List<GameClearedPanel.ScrollWrapper> { column };
        }

        /// <summary>
        /// The HUD's shame meter: its bar, three hate dots and the list of combat events (a row prefab).
        /// </summary>
        static void BuildJiongWidget(Transform canvas)
        {
            var widget = Build.Child<UiJiongWidget>("UiJiongWidget", canvas);
            Build.Fill(widget);
            widget.SliderFillColor = new Gradient();
            widget.SliderHandleColor = new Gradient();
            widget.TextColor = new Gradient();
            widget.SliderHandleWidth = AnimationCurve.Constant(0, 1, 1);
            widget.SliderHandleHeight = AnimationCurve.Constant(0, 1, 1);
            widget.AllDot = new UiJiongDot[3];
            for (int i = 0; i < 3; i++)
            {
                widget.AllDot[i] = Build.AddFilled<UiJiongDot>(Build.Go("Dot" + i, widget.transform));
            }
            var row = Prefab("UiCombatEventItem");
            row.AddComponent<CanvasGroup>();
            widget.EventPrefab = Build.AddFilled<UiCombatEventItem>(row);
        }
    }
}
