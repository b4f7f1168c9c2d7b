/*
 * Makes a field follow a transform, pulling both on each Execute.
 */
using UnityEngine;
using UnityEngine.Events;

public class RlFieldSetFollow : MonoBehaviour
{
    public FlowInput2<Field> FieldToBeSet;
    public FlowInput2<Transform> FollowTarget;

    public void Execute()
    {
        FieldToBeSet.Pull().SetFollow(FollowTarget.Pull());
    }
}
