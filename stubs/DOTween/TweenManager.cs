// Stand-in for DOTween's tween manager and its hidden "[DOTween]" object (DG.Tweening.Core): runs live tweens each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public class DOTweenComponent : MonoBehaviour
    {
        /// <summary>
        /// Every tween advances in Update only. DOTween's component also drives LateUpdate,
        /// FixedUpdate and manual update types, none of which this stub has.
        /// </summary>
        private void Update()
        {
            TweenManager.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }

        private void OnDestroy()
        {
            TweenManager.HostDestroyed(this);
        }
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> Tweens = new List<Tween>();
        private static DOTweenComponent _host;
        private static bool _hostCreated;

        internal static void Add(Tween t)
        {
            EnsureHost();
            Tweens.Add(t);
        }

        internal static void RemoveRoot(Tween t)
        {
            Tweens.Remove(t);
        }

        internal static List<Tween> Live()
        {
            Tweens.RemoveAll(t => !t.active);
            return Tweens;
        }

        // The host is made on first use and again after Engine.Reset destroyed it; tweens left from
        // before the reset are dropped then.
        private static void EnsureHost()
        {
            if (_host != null)
            {
                return;
            }

            if (_hostCreated)
            {
                ClearAll();
            }

            var go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            _host = go.AddComponent<DOTweenComponent>();
            _hostCreated = true;
        }

        internal static void HostDestroyed(DOTweenComponent host)
        {
            if (ReferenceEquals(host, _host))
            {
                ClearAll();
                _host = null;
            }
        }

        internal static void ClearAll()
        {
            foreach (var t in Tweens.ToArray())
            {
                t.DoKill();
            }

            Tweens.Clear();
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in Tweens.ToArray())
            {
                if (!t.active)
                {
                    continue;
                }

                if (t.TargetDestroyed())
                {
                    t.DoKill();
                    continue;
                }

                try
                {
                    t.Advance(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween's target could not be written and the tween was killed: " + e.Message);
                    t.DoKill();
                }
            }

            Tweens.RemoveAll(t => !t.active);
        }
    }
}
