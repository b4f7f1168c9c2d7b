using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The HUD's buff row (HlbBuffWidget) beside the hp bar: an icon a shown buff of the hero's,
        /// with its timer ring and stack badge, art blank.
        /// </summary>
        static void BuildBuffWidget(Transform parent)
        {
            var widget = Build.Child<HlbBuffWidget>("HlbBuffWidget", parent);
            var icon = Prefab("BuffIcon");
            widget.IconPrefab = Build.AddFilled<BuffIcon>(icon);
        }
    }
}
