using ALRARO.VeldaRia;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static UnityEditor.Events.UnityEventTools;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The weapon swapper's panel: one toggle icon per swappable weapon in a group (a lock tile over
        /// a locked one), the chosen weapon's texts and its time in use.
        /// </summary>
        static GameObject BuildWeaponSwapPanel()
        {
            var friendPanel = FriendPanelRoot("WeaponSwapPanel");
            var content = friendPanel.PanelCg.transform;
            var panel = friendPanel.gameObject.AddComponent<WeaponSwapPanel>();
            panel.IconPrefab = BuildWeaponSwapIcon();
            panel.LockPrefab = BuildLongBarLock();
            panel.IconContainer = Build.Go("WeaponIcons", content).transform;
            panel.ToggleGroup = panel.IconContainer.gameObject.AddComponent<ToggleGroup>();
            panel.AnimTransform = Build.Go("WeaponInfo", content).transform;
            panel.AlphaControl = panel.AnimTransform.gameObject.AddComponent<CanvasGroup>();
            panel.WeaponNameControl = Build.Text("WeaponName", panel.AnimTransform);
            panel.DescLControl = Build.Text("WeaponDescL", panel.AnimTransform);
            panel.DescRControl = Build.Text("WeaponDescR", panel.AnimTransform);
            panel.ImageLControl = Build.Image("WeaponImageL", panel.AnimTransform);
            panel.ImageRControl = Build.Image("WeaponImageR", panel.AnimTransform);
            panel.StatisticTextControl = Build.Text("WeaponTime", panel.AnimTransform);
            return friendPanel.gameObject;
        }

        /// <summary>A weapon's icon: a toggle with its image; selecting it reports the weapon.</summary>
        static GameObject BuildWeaponSwapIcon()
        {
            var go = Prefab("WeaponSwapIcon");
            go.AddComponent<Toggle>();
            var icon = go.AddComponent<WeaponSwapIcon>();
            icon.AlphaControl = go.AddComponent<CanvasGroup>();
            icon.IconControl = Build.Image("WeaponIcon", go.transform);
            icon.OnSelect = new UnityEvent<StaticDataWeapon>();
            return go;
        }
    }
}
