/*
 * Exposes the creatable's owner death as a UnityEvent for inspector wiring. It also fires right
 * after creation if the owner is already dead, so something created by an owner that has already
 * died still gets the event.
 */
using UnityEngine;
using UnityEngine.Events;

public class ActorComponentCreatableEvent : MonoBehaviour
{
    public UnityEvent OnOwnerDead;

    private ActorComponentCreatable _creatable;

    private void Awake()
    {
        // The subscriptions in OnEnable assume an ActorComponentCreatable on the same object.
        TryGetComponent(out _creatable);
    }

    public void OnEnable()
    {
        _creatable.OnOwnerDead += HandleOwnerDead;
        _creatable.OnCreateFinish += HandleCreateFinish;
    }

    private void OnDisable()
    {
        _creatable.OnOwnerDead -= HandleOwnerDead;
        _creatable.OnCreateFinish -= HandleCreateFinish;
    }

    private void HandleCreateFinish(Vector2 dir, float speed)
    {
        Debug.Log($"{name} handle create finish: {_creatable.IsOwnerDead}");
        if (_creatable.IsOwnerDead)
        {
            TriggerOwnerDead();
        }
    }

    private void HandleOwnerDead()
    {
        Debug.Log($"{name} handle owner dead: {_creatable.IsOwnerDead}");
        TriggerOwnerDead();
    }

    private void TriggerOwnerDead()
    {
        OnOwnerDead.Invoke();
    }
}
