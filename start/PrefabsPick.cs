using ALRARO;
using ALRARO.VeldaRia;
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>A pick logic's events (RlEventPick): its consumption runs this node.</summary>
        internal static void OnPickConsumed(GameObject logic, UnityEngine.Events.UnityAction execute)
        {
            var events = logic.AddComponent<RlEventPick>();
            events.Create = new UnityEngine.Events.UnityEvent();
            events.Consume = new UnityEngine.Events.UnityEvent();
            events.Broke = new UnityEngine.Events.UnityEvent();
            UnityEditor.Events.UnityEventTools.AddPersistentListener(events.Consume, execute);
        }

        static GameObject s_Pick;

        /// <summary>
        /// PickSystem's pick: a collectable actor (movement, a hit box that touches the hero's flesh,
        /// a hurt box the hero's attraction finds) with its icon, frame, animator and warning blink
        /// (art blank). Each spawn gets its pick's runtime logic as a child.
        /// </summary>
        public static GameObject PickPrefab => s_Pick ? s_Pick : s_Pick = BuildPick();

        /// <summary>An empty object in the asset folder, for a data asset's runtime logic.</summary>
        public static GameObject Blank(string name) => Prefab(name);

        static GameObject BuildPick()
        {
            var (go, view) = Collectable("PickItem");
            var item = go.AddComponent<PickItem>();
            item.IconControl = Build.Child<SpriteRenderer>("Icon", view.transform);
            item.FrameControl = Build.Child<SpriteRenderer>("Frame", view.transform);
            return go;
        }

        /// <summary>
        /// A collectable actor and its view (animator, render data, warning blink), the parts that
        /// picks and coins share.
        /// </summary>
        static (GameObject go, GameObject view) Collectable(string name)
        {
            var go = Prefab(name);
            // Moved by its scripts (MovePosition), not by gravity.
            go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            Build.Go("Model", go.transform);
            var hit = Build.Child<BoxCollider2D>("HitBox", go.transform);
            hit.size = new Vector2(0.6f, 0.6f);
            hit.gameObject.AddComponent<HitBox>();
            var hurt = Build.Child<BoxCollider2D>("HurtBox", go.transform);
            hurt.size = new Vector2(0.6f, 0.6f);
            hurt.gameObject.layer = HyLayer.Layer_HurtBox;
            // Hit to knock it about, never stomped on.
            hurt.gameObject.AddComponent<HurtBox>().StompAble = false;
            var acBase = Build.AddFilled<ActorComponentBase>(go);
            acBase.ActorType = ActorType.Collectable;
            var movement = Build.AddFilled<ActorComponentMovement>(go);
            movement.Gravity = 20;
            Build.AddFilled<ActorComponentHit>(go);
            Build.AddFilled<ActorComponentHurt>(go);
            Build.AddFilled<ActorComponentCollectable>(go);
            var view = Build.Go("View", go.transform);
            view.AddComponent<Animator>();
            view.AddComponent<AlraroRenderDataSetter>();
            view.AddComponent<WarningController>();
            return (go, view);
        }
    }
}
