/*
 * PlayMaker actions that start a named coroutine on a chosen component through CoroutineRunner and
 * keep the state running until the runner reports it finished. They then release the runner's
 * entry and finish. The first reuses the gameObject, behaviour and functionCall fields inherited
 * from StartCoroutine. The second declares the same three fields itself and follows the same
 * Execute, IsFinished and Release sequence.
 */
using System;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

/// <summary>
/// 将第一个作为 Coroutine 启动的协程，交由 CoroutineRunner 接管执行流程，然后等待其结束。
/// </summary>
[ActionCategory("UI")]
public class StartCoroutineAndWait : StartCoroutine
{
    private Guid _invokeId;

    public override void OnEnter()
    {
        _invokeId = DoStartCoroutine();
    }

    public override void OnUpdate()
    {
        var scheduler = CoroutineRunner.Instance;
        // Polled every update. Release is called only once the coroutine has finished, just before
        // Finish ends the action.
        if (!scheduler.IsFinished(_invokeId)) return;

        scheduler.Release(_invokeId);
        Finish();
    }

    private Guid DoStartCoroutine()
    {
        var scheduler = CoroutineRunner.Instance;

        var go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (go == null)
        {
            // A missing owner or component returns default(Guid). OnUpdate then passes it to
            // IsFinished and Release like any other id.
            return default;
        }

        // The stored type name is resolved with GetGlobalType. A component that is not a
        // MonoBehaviour becomes null through the as cast.
        var component = go.GetComponent(behaviour.Value.GetGlobalType()) as MonoBehaviour;
        if (component == null)
        {
            return default;
        }

        return scheduler.Execute(component, functionCall.FunctionName);
    }
}

/// <summary>
/// 将第一个作为 Coroutine 启动的协程，交由 CoroutineRunner 接管执行流程，然后等待其结束。
/// </summary>
public class StartCoroutineAndWait2 : FsmStateAction
{
    [RequiredField]
    public FsmOwnerDefault GameObject;

    [RequiredField]
    [UIHint(UIHint.Behaviour)]
    public FsmString Behaviour;

    [RequiredField]
    [UIHint(UIHint.Coroutine)]
    public FunctionCall FunctionCall;

    private Guid _invokeId;

    public override void OnEnter()
    {
        _invokeId = DoStartCoroutine();
    }

    public override void OnUpdate()
    {
        var scheduler = CoroutineRunner.Instance;
        if (!scheduler.IsFinished(_invokeId)) return;

        scheduler.Release(_invokeId);
        Finish();
    }

    private Guid DoStartCoroutine()
    {
        var scheduler = CoroutineRunner.Instance;

        // Same steps as the inherited-field version above, reading this class's own fields.
        var go = Fsm.GetOwnerDefaultTarget(GameObject);
        if (go == null)
        {
            return default;
        }

        var component = go.GetComponent(Behaviour.Value.GetGlobalType()) as MonoBehaviour;
        if (component == null)
        {
            return default;
        }

        return scheduler.Execute(component, FunctionCall.FunctionName);
    }
}
