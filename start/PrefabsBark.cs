using TMPro;
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// Gives an actor its bark: a BarkSubject under this name, with its speech bubble (a line, a
        /// canvas and the text item template it copies per line; art blank).
        /// </summary>
        public static BarkSubject AddBark(GameObject actor, string name)
        {
            var bubble = Build.Child<BubbleController>("Bubble", actor.transform);
            bubble.Line = Build.Child<LineRenderer>("Line", bubble.transform);
            bubble.Line.positionCount = 2;
            bubble.Line.gameObject.AddComponent<AlraroRenderDataSetter>();
            bubble.Canvas = Build.Go("BubbleCanvas", bubble.transform);
            bubble.Canvas.AddComponent<Canvas>();
            var item = Build.Child<BubbleItem>("BubbleText", bubble.Canvas.transform);
            item.Group = item.gameObject.AddComponent<CanvasGroup>();
            item.Tmp = item.gameObject.AddComponent<TextMeshProUGUI>();
            bubble.ItemTemplate = item.gameObject;
            // The subject comes after its bubble, which wakes first (the subject detaches it on waking).
            var subject = Build.Child<BarkSubject>("Bark", actor.transform);
            subject.SubjectName = name;
            subject.StartLocation = subject.transform;
            subject.Bubble = bubble;
            return subject;
        }
    }
}
