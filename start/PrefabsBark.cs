using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The hero's bark ("huanglaobing"): a BarkSubject with its bubble (line, canvas, one text
        /// item template), as the vendors' refusals (locked, too poor) speak through it.
        /// </summary>
        static void AddHeroBark(GameObject hero)
        {
            if (hero.GetComponentInChildren<BarkSubject>(true))
            {
                return;
            }
            // The bubble comes first among the hero's children: it wakes before the subject, whose
            // Awake takes it out of the hero.
            var bubble = Build.Go("BarkBubble", hero.transform).AddComponent<BubbleController>();
            var subject = Build.Go("Bark", hero.transform, false).AddComponent<BarkSubject>();
            subject.SubjectName = "huanglaobing";
            subject.StartLocation = Build.Go("BarkStart", subject.transform).transform;
            subject.StartLocation.localPosition = new Vector3(0, 2, 0);
            subject.Bubble = bubble;
            bubble.Line = Build.Child<LineRenderer>("Line", bubble.transform);
            bubble.Line.gameObject.AddComponent<AlraroRenderDataSetter>();
            bubble.Canvas = Build.Go("BubbleCanvas", bubble.transform);
            var item = Build.Go("BarkItem", bubble.Canvas.transform).AddComponent<BubbleItem>();
            item.Group = item.gameObject.AddComponent<CanvasGroup>();
            item.Tmp = Build.Text("BarkText", item.transform);
            bubble.ItemTemplate = item.gameObject;
            subject.gameObject.SetActive(true);
        }
    }
}
