// Stand-in for UnityEngine's MonoBehaviour (Unity engine): coroutines and Invoke; the lifecycle callbacks are
// found by name and called by the engine loop (EngineLoop).
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Hands coroutines to EngineCoroutines and timed method calls to EngineLoop, both keyed by
    /// this instance; a coroutine started by name is looked up by that name and its argument count.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enableCalled;
        internal bool started;

        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            return EngineCoroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = EngineLoop.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)method.Invoke(this, value == null ? null : new[] { value });
            return EngineCoroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) => EngineCoroutines.Stop(this, c => c.root == routine);

        public void StopCoroutine(Coroutine routine) => EngineCoroutines.Stop(this, c => c == routine);

        public void StopCoroutine(string methodName) => EngineCoroutines.Stop(this, c => c.methodName == methodName);

        public void StopAllCoroutines() => EngineCoroutines.Stop(this, c => true);

        public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke() => EngineLoop.CancelInvoke(this, null);

        public void CancelInvoke(string methodName) => EngineLoop.CancelInvoke(this, methodName);

        public bool IsInvoking() => EngineLoop.IsInvoking(this, null);

        public bool IsInvoking(string methodName) => EngineLoop.IsInvoking(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
