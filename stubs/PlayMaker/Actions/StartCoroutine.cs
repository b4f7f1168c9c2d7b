// Stand-in for PlayMaker's StartCoroutine action (HutongGames.PlayMaker.Actions): starts a coroutine method, by name, on a component of a GameObject.
using System.Collections;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.ScriptControl)]
    [Tooltip("Start a Coroutine in a Behaviour on a Game Object.")]
    public class StartCoroutine : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;

        [RequiredField]
        [UIHint(UIHint.Behaviour)]
        public FsmString behaviour;

        [RequiredField]
        [UIHint(UIHint.Coroutine)]
        public FunctionCall functionCall;

        public bool stopOnExit;

        MonoBehaviour component;
        Coroutine coroutine;

        public override void Reset()
        {
            gameObject = null;
            behaviour = null;
            functionCall = null;
            stopOnExit = false;
        }

        public override void OnEnter()
        {
            DoStartCoroutine();
            Finish();
        }

        public override void OnExit()
        {
            if (stopOnExit && component != null && coroutine != null)
            {
                // This stub stops only the coroutine it started; PlayMaker's action stops by
                // function name, which also ends any other running coroutine of that name on the
                // behaviour.
                component.StopCoroutine(coroutine);
            }
            coroutine = null;
        }

        void DoStartCoroutine()
        {
            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go == null)
            {
                return;
            }
            component = go.GetComponent(behaviour.Value.GetGlobalType()) as MonoBehaviour;
            if (component == null)
            {
                Debug.LogWarning($"StartCoroutine: {go.name} missing behaviour: {behaviour.Value}");
                return;
            }
            var method = component.GetType().GetMethod(functionCall.FunctionName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (method?.Invoke(component, functionCall.Arguments()) is IEnumerator routine)
            {
                coroutine = component.StartCoroutine(routine);
            }
            else
            {
                Debug.LogWarning($"StartCoroutine: {component.GetType().Name} has no coroutine {functionCall.FunctionName}");
            }
        }
    }
}
