/*
 * Keeps two sets of cooldown-timed actions, one used while HasBian is set and the other otherwise.
 * It ticks only the active set with the actor's local delta time, and TriggerAction picks a
 * weighted ready action through a streak-limiting random filter. Coroutines move the actor's
 * transform vertically with tweens.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using ALRARO;

public class DaLeiHouHelper : MonoBehaviour
{
    public BehaviorAction[] BianActions;
    public BehaviorAction[] NoBianActions;
    public int MaxStreak = 4;

    [ReadOnly] public bool HasBian;

    [Header("Poop Magic")] public Transform SocketForLaser;
    
    [Header("Bian Mountain")]
    public float BianMountainWidth = 8;

    private ActorComponentBase _acBase;
    private RandomMaxStreak<int> _randomFilter;

    private void Awake()
    {
        var brain = GetComponent<ActorComponentBrain>();
        _acBase = brain.AcBase;
        _randomFilter = new RandomMaxStreak<int>(MaxStreak, 20);
        foreach (var action in BianActions.Concat(NoBianActions))
        {
            // Every action starts on its full cooldown, so nothing can trigger until CooldownTime
            // has passed.
            action.RemainingTime = action.CooldownTime;
        }
        // Detaches the laser socket to the scene root, so it no longer follows the actor;
        // OnDestroy therefore destroys it explicitly.
        SocketForLaser.SetParent(default);
    }

    private void OnDestroy()
    {
        if (SocketForLaser)
        {
            Destroy(SocketForLaser.gameObject);
        }
        // Kills DOTween tweens whose target is the actor's transform.
        _acBase.transform.DOKill();
    }

    private void Update()
    {
        Tick(_acBase.LocalDeltaTime);
    }

    private void Tick(float deltaTime)
    {
        // Only the active set counts down; the other set's timers stay frozen until HasBian
        // changes.
        var behaviorAction = HasBian ? BianActions : NoBianActions;
        foreach (var action1 in behaviorAction.Where(action => action.RemainingTime > 0))
        {
            // Floors the timer at exactly zero. For example, 0.3 remaining minus a 0.5 delta gives
            // 0, which matters because TriggerAction tests for RemainingTime == 0f.
            action1.RemainingTime = Mathf.Clamp(action1.RemainingTime - deltaTime, 0, action1.RemainingTime);
        }
    }

    /// <summary>
    /// True when x lies strictly inside a band centred on zero; with a width of 8, that means -4
    /// &lt; x &lt; 4.
    /// </summary>
    private bool BianMountainCondition() => Mathf.Abs(transform.position.x) < BianMountainWidth / 2;

    /// <summary>
    /// Picks a ready action by weight, restarts its cooldown and returns its EventName; with no
    /// ready action it returns an empty name.
    /// </summary>
    public string TriggerAction()
    {
        var currentActions = (HasBian ? BianActions : NoBianActions)
            .Where(action => action.RemainingTime == 0f)
            .Where(action => action.EventName != "BIAN MOUNTAIN" || BianMountainCondition())
            .ToArray();
        if (currentActions.Length == 0)
        {
            return string.Empty;
        }
        var weights = currentActions.Select(action => action.Weight).ToArray();
        // The weights array parallels currentActions, so the returned index selects from
        // currentActions.
        var index = _randomFilter.Next(() => RandomUtil.GetRandomWeightedIndex(weights));
        var behaviorAction = currentActions[index];
        behaviorAction.RemainingTime = behaviorAction.CooldownTime;
        return behaviorAction.EventName;
    }

    public void SetupDeathFalling()
    {
    }

    public void SetupWaiting()
    {
    }

    public IEnumerator PushDown()
    {
        var target = _acBase.transform;
        var startY = target.position.y;
        var magnitude = ((Vector2) target.lossyScale).magnitude;
        // Drops the actor by 1.5 times the length of its xy lossy scale. For example, a scale of
        // (1, 1) gives a drop of about 2.12 units over 0.15 seconds.
        var endY = startY - 1.5f * magnitude;
        var tweener = WbtDOTween.DOMoveY(WbtTree.ScaleType.General, target, endY, 0.15f, false);
        yield return tweener.WaitForCompletion();
    }

    public IEnumerator GoOut()
    {
        // Moves to world y 2.6 wherever the actor starts.
        const float endY = 2.6f;
        var tweener = WbtDOTween.DOMoveY(WbtTree.ScaleType.General, _acBase.transform, endY, 0.2f, false)
            .SetEase(Ease.Linear);
        yield return tweener.WaitForCompletion();
    }
}

[System.Serializable]
public class BehaviorAction
{
    public string EventName;
    public float CooldownTime;
    
    [ReadOnly]
    public float RemainingTime = 0f;

    /// <summary>
    /// Weight is restricted to the range 0 to 1 in the inspector.
    /// </summary>
    [Range(0f, 1f)]
    public float Weight = 1;
}
