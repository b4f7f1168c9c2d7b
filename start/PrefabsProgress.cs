using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The progress vendor's panel: one icon per progress tier (earned, next, locked), the count of
        /// earned tiers, and the tooltip of the hovered tier.
        /// </summary>
        static GameObject BuildProgressOverviewPanel()
        {
            var friendPanel = FriendPanelRoot("ProgressPanel");
            var content = friendPanel.PanelCg.transform;
            var panel = friendPanel.gameObject.AddComponent<ProgressOverviewPanel>();
            panel.AchievementLabel = Build.Text("ProgressAchievement", content);
            panel.IconContainer = Build.Go("ProgressIcons", content).transform;
            panel.IconPrefab = BuildProgressIcon();
            var tooltip = Build.Go("ProgressTooltip", content);
            panel.Tooltip = Blackboard(tooltip,
                ("Type", Build.Text("TooltipType", tooltip.transform)),
                ("ComingSoon", Build.Text("TooltipState", tooltip.transform)),
                ("Title", Build.Text("TooltipTitle", tooltip.transform)),
                ("Icon", Build.Image("TooltipIcon", tooltip.transform)),
                ("Bg", Build.Image("TooltipBg", tooltip.transform)));
            return friendPanel.gameObject;
        }

        /// <summary>A tier's icon: hoverable, with its image, background, lock and coming-soon marks.</summary>
        static GameObject BuildProgressIcon()
        {
            var go = Prefab("ProgressIcon");
            go.AddComponent<Selectable>();
            go.AddComponent<SelectableHelper>();
            Blackboard(go,
                ("Icon", Build.Image("Icon", go.transform)),
                ("Bg", Build.Image("Bg", go.transform)),
                ("Lock", Build.Go("Lock", go.transform)),
                ("UnLocking", Build.Go("UnLocking", go.transform)));
            return go;
        }
    }
}
