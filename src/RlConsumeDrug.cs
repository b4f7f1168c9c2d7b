/*
 * Pulls a drug from the Drug input and calls its Consume method.
 */
using UnityEngine;

public class RlConsumeDrug : MonoBehaviour
{
    public FlowInput2<RlDrug> Drug;

    public void Execute()
    {
        Drug.Pull().Consume();
    }
}
