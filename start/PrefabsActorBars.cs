using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The hero's hp bar in the HUD (UiHpBar): its front, recovery and shield fills, the white point
        /// at the front's edge and the lost-hp strip (a hidden template); art blank.
        /// </summary>
        static void BuildHpBar(Transform hpBar)
        {
            var bar = Build.Fill(Build.Child<RectTransform>("UiHpBar", hpBar).gameObject.AddComponent<UiHpBar>());
            bar.FrontFillTransform.anchorMin = Vector2.zero;
            bar.BackFillTransform.anchorMin = Vector2.zero;
            bar.WhitePointSetter = bar.WhitePointTransform.gameObject.AddComponent<AlraroRenderDataSetter>();
            bar.EffectPrefab.gameObject.SetActive(false);
        }

        /// <summary>
        /// The boss's bar (BossBars), closed until a boss says hello: its name, hp fill, lagging middle
        /// fill and np fill.
        /// </summary>
        static void BuildBossBars(Transform canvas)
        {
            Build.Fill(Build.Child<RectTransform>("BossBars", canvas).gameObject.AddComponent<BossBars>());
        }

        /// <summary>
        /// An enemy's bars over its head (ActorBars): hp, locks, the stun prompt and the np gauge, each
        /// a root that its script shows (hidden in the prefab).
        /// </summary>
        static void AddActorBars(GameObject enemy)
        {
            var bars = Build.Child<ActorBars>("ActorBars", enemy.transform);
            bars.transform.localPosition = new Vector3(0, 1.5f, 0);
            T Bar<T>(string name, out Transform root) where T : MonoBehaviour
            {
                var go = Build.Group(name, bars.transform).gameObject;
                root = Build.Go("Root", go.transform, false).transform;
                return go.AddComponent<T>();
            }

            var hp = Bar<ActorBarsHpRoot>("HpRoot", out var hpRoot);
            hp.Root = hpRoot.gameObject;
            hp.HpFill = Build.Image("HpFill", hpRoot);
            hp.HpMiddleFill = Build.Image("HpMiddleFill", hpRoot);
            hp.SaiyanPointFill = Build.Image("SaiyanPointFill", hpRoot);

            var locks = Bar<ActorBarsLockRoot>("LockRoot", out var lockRoot);
            locks.RootGo = lockRoot.gameObject;
            locks.AllLock = new[] { Build.Image("Lock0", lockRoot), Build.Image("Lock1", lockRoot), Build.Image("Lock2", lockRoot) };

            var nanShou = Bar<ActorBarsNanShouRoot>("NanShouRoot", out var nanShouRoot);
            nanShou.Root = nanShouRoot.gameObject;
            nanShou.Text = Build.Text("NanShouText", nanShouRoot);

            var np = Bar<ActorBarsNpRoot>("NpRoot", out var npRoot);
            np.Root = npRoot.gameObject;
            np.Fill = Build.Image("NpFill", npRoot);
        }
    }
}
