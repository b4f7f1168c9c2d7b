/*
 * Gates a UI choice behind every IChoiceCost component on the same object. All costs are checked
 * before any is paid. Then either the Ceremony plays with OnCommit as its completion callback, or
 * OnCommit fires directly.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Choice : MonoBehaviour
{
    public Ceremony Ceremony;
    public Transform CeremonyTransform;
    public UnityEvent OnCommit;

    private IChoiceCost[] _costs;
    private Button _button;

    private void Awake()
    {
        // Falls back to this object's own transform when no ceremony anchor is assigned.
        if (!CeremonyTransform) CeremonyTransform = transform;
        _costs = GetComponents<IChoiceCost>();
    }

    public void HandleClick()
    {
        foreach (var cost in _costs)
        {
            var check = cost.Check(out var reasonKey);
            // A failed check with a blank reason key does not stop the click; only a failure with
            // a key barks and aborts, before any cost is paid.
            if (!check && !string.IsNullOrWhiteSpace(reasonKey))
            {
                BarkSystem.Instance.Bark("huanglaobing", reasonKey);
                return;
            }
        }

        foreach (var cost in _costs)
        {
            cost.Pay();
        }

        if (Ceremony)
        {
            Debug.Log("播 ceremony");
            Ceremony.Execute(CeremonyTransform, OnCommit.Invoke);
        }
        else
        {
            OnCommit.Invoke();
        }
    }


    public interface IChoiceCost
    {
        bool Check(out string reasonKey);
        void Pay();
    }
}
