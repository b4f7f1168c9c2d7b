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
        /// EscPanel's root with Refresh on its OnShow.
        /// </summary>
        static WotouPanel AddAssistMode(GameObject canvas)
        {
            var esc = canvas.GetComponentInChildren<EscPanel>(true);
            var panel = Build.Child<WotouPanel>("WotouPanel", esc.RootGo.transform);
            var group = Build.Child<ToggleGroupHelper>("WotouToggles", panel.transform);
            group.ToggleGroup = group.gameObject.AddComponent<ToggleGroup>();
            group.InteractiveGroup = group.gameObject.AddComponent<CanvasGroup>();
            group.Toggles = new[] { Build.Child<Toggle>("WotouOff", group.transform), Build.Child<Toggle>("WotouOn", group.transform) };
            group.OnGroupChanged = new UnityEvent();
            AddPersistentListener(group.OnGroupChanged, panel.HandleGroupChanged);
            panel.GroupController = group;
            panel.SubtitleGo = Build.Text("WotouSubtitle", panel.transform).gameObject;
            esc.OnShow ??= new UnityEvent();
            AddPersistentListener(esc.OnShow, panel.Refresh);
            return panel;
        }
    }
}
