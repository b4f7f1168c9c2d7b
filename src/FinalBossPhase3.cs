/*
 * Meets IFindHouse by returning the gate animator and spawn position set in the inspector.
 */
using UnityEngine;

public class FinalBossPhase3 : MonoBehaviour, IFindHouse
{
    public Animator GateAnimator;
    public Transform SpawnTransform;
    
    public Animator GetAnimator() => GateAnimator;

    public Vector2 GetSpawnPoint() => SpawnTransform.position;
}
