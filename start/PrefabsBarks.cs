using TMPro;
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The scrolling messages over a stage (F1 and F2 open the store page and the community link).
        /// </summary>
        static void AddBulletMessages(Transform stage)
        {
            var manager = Build.Child<BulletMessageManager>("BulletMessageManager", stage);
            manager.Keys = new[] { "progress_tooltip_coming_soon" };
            manager.Container = Build.Go("Container", manager.transform).transform;
            var template = Build.Child<BulletMessage>("BulletMessage", manager.transform, false);
            template.Text = template.gameObject.AddComponent<TextMeshPro>();
            manager.BulletMessageTemplate = template.gameObject;
        }
    }
}
