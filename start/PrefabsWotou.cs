using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static UnityEditor.Events.UnityEventTools;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// Assist mode's panel (WotouPanel) in the pause menu: two toggles, off and on, in a group whose
        /// change calls HandleGroupChanged, and the subtitle shown outside the lobby. It goes under the
        /// EscPanel's root with Refresh on its OnShow when the canvas has one; else it stands under the
        /// canvas on its own and Refresh is called as the menu's OnShow would.
        /// </summary>
        static WotouPanel AddAssistMode(GameObject canvas)
        {
            var esc = canvas.GetComponentInChildren<EscPanel>(true);
            var parent = esc ? esc.RootGo.transform : canvas.transform;
            var panel = Build.Child<WotouPanel>("WotouPanel", parent);
            var group = Build.Child<ToggleGroupHelper>("WotouToggles", panel.transform);
            group.ToggleGroup = group.gameObject.AddComponent<ToggleGroup>();
            group.InteractiveGroup = group.gameObject.AddComponent<CanvasGroup>();
            group.Toggles = new[] { Build.Child<Toggle>("WotouOff", group.transform), Build.Child<Toggle>("WotouOn", group.transform) };
            group.OnGroupChanged = new UnityEvent();
            AddPersistentListener(group.OnGroupChanged, panel.HandleGroupChanged);
            panel.GroupController = group;
            panel.SubtitleGo = Build.Text("WotouSubtitle", panel.transform).gameObject;
            if (esc)
            {
                esc.OnShow ??= new UnityEvent();
                AddPersistentListener(esc.OnShow, panel.Refresh);
            }
            // The assist perk (a tree perk) shows in the HUD's perk rows: they need an icon prefab.
            foreach (var row in canvas.GetComponentsInChildren<PerkWidget>(true))
            {
                if (!row.IconPrefab)
                {
                    row.IconPrefab = PerkIconPrefab;
                }
            }
            return panel;
        }

        static PerkIcon s_PerkIcon;

        /// <summary>A perk's HUD icon: PerkIcon with its image, count, corner text and border (blank).</summary>
        static PerkIcon PerkIconPrefab
        {
            get
            {
                if (!s_PerkIcon)
                {
                    var go = Prefab("PerkIcon");
                    go.AddComponent<CanvasGroup>();
                    s_PerkIcon = Build.AddFilled<PerkIcon>(go);
                }
                return s_PerkIcon;
            }
        }
    }
}
