/*
 * Deactivates the animator's GameObject when the animator leaves the state this behaviour is
 * attached to.
 */
using UnityEngine;

public class DeactivateOnExit : StateMachineBehaviour
{
    public override void OnStateExit(
        Animator animator,
        AnimatorStateInfo stateInfo,
        int layerIndex
    )
    {
        animator.gameObject.SetActive(false);
    }
}
