/*
 * Builds the HUD perk icon prefab on first request and keeps it for later requests.
 */
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// Tested with Unity's implicit bool, so a destroyed icon counts as missing and is built
        /// again.
        /// </summary>
        static PerkIcon s_PerkIcon;

        /// <summary>The HUD's perk icon (blank art): icon, count, corner text, border and pin marks.</summary>
        public static PerkIcon PerkIconPrefab => s_PerkIcon ? s_PerkIcon : s_PerkIcon = BuildPerkIcon();

        static PerkIcon BuildPerkIcon()
        {
            var go = Prefab("PerkIcon");
            // RectTransform and CanvasGroup go on before PerkIcon, so both are in place when
            // PerkIcon is added.
            go.AddComponent<RectTransform>();
            go.AddComponent<CanvasGroup>();
            var icon = go.AddComponent<PerkIcon>();
            icon.IconControl = Build.Image("Icon", go.transform);
            icon.PinnedControl = Build.Go("Pinned", go.transform);
            icon.PendingPinControl = Build.Go("PendingPin", go.transform);
            icon.CountControl = Build.Text("Count", go.transform, false);
            icon.CornerText = Build.Text("CornerText", go.transform);
            icon.Border = Build.Image("Border", go.transform);
            return icon;
        }
    }
}
