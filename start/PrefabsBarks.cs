using TMPro;
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The hero's bark subject "huanglaobing": its speech bubble (tail line, a text item template,
        /// the text canvas), art blank.
        /// </summary>
        static void AddBarkSubject(GameObject hero)
        {
            var subject = Build.Child<BarkSubject>("BarkSubject", hero.transform);
            subject.SubjectName = "huanglaobing";
            subject.StartLocation = Build.Go("StartLocation", subject.transform).transform;
            subject.StartLocation.localPosition = new Vector3(0, 2, 0);

            // The bubble sits beside the subject, after it: the subject's Awake takes it out of the hero.
            var bubble = Build.Child<BubbleController>("Bubble", hero.transform);
            bubble.Line = Build.Child<LineRenderer>("Line", bubble.transform);
            bubble.Line.positionCount = 2;
            bubble.Line.gameObject.AddComponent<AlraroRenderDataSetter>();
            bubble.Canvas = Build.Go("BubbleCanvas", bubble.transform);
            bubble.Canvas.AddComponent<Canvas>();
            var item = Build.Child<BubbleItem>("BubbleText", bubble.Canvas.transform);
            item.Group = item.gameObject.AddComponent<CanvasGroup>();
            item.Tmp = item.gameObject.AddComponent<TextMeshProUGUI>();
            bubble.ItemTemplate = item.gameObject;
            subject.Bubble = bubble;
        }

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
