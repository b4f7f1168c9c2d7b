/*
 * Base for ceremonies: Execute runs the subclass coroutine on this component with the chosen
 * transform and commit callback.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class Ceremony : MonoBehaviour
{
    /// <summary>
    /// 执行仪式
    /// </summary>
    public void Execute(Transform choiceTrans, Action onCommit)
    {
        StartCoroutine(HoldCeremony_Co(choiceTrans, onCommit));
    }

    protected abstract IEnumerator HoldCeremony_Co(Transform ceremonyTransform, Action onCommit);
}
