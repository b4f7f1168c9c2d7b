/*
 * Starts a method on any object as a coroutine by name and lets callers poll for completion
 * through a Guid handle. Execute returns the handle at once. The state entry is written only when
 * the method's enumerator finishes, and Release removes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class CoroutineRunner : MonoBehaviour
{
    public static CoroutineRunner Instance { get; private set; }

    private readonly Dictionary<Guid, bool> _stateById = new Dictionary<Guid, bool>();

    private void Awake()
    {
        Instance = this;
    }

    public Guid Execute(object instance, string methodName)
    {
        var id = Guid.NewGuid();
        StartCoroutine(WaitCoroutineReflection(id, instance, methodName));
        return id;
    }

    public void Release(Guid invokeId)
    {
        _stateById.Remove(invokeId);
    }

    public bool IsFinished(Guid invokeId)
    {
        // Unknown, released and still-running handles all report false, and a method that was not
        // found never becomes finished.
        if (_stateById.TryGetValue(invokeId, out var value)) return value;
        return false;
    }

    private IEnumerator WaitCoroutineReflection(Guid invokeId, object instance, string methodName)
    {
        var methodInfo = instance.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        if (methodInfo == null)
        {
            Debug.LogError("method '" + instance.GetType().Name + "." + methodName + "' not found");
            yield break;
        }

        // The method is invoked with no arguments and its return value is yielded, so an
        // IEnumerator result runs as a nested coroutine and completion is marked after it ends.
        yield return methodInfo.Invoke(instance, new object[] { });
        _stateById[invokeId] = true;
    }
}
