/*
 * Pulls its subject toward a point. Init must run first to cache the subject's movement component,
 * and Execute then sets an attracted velocity of StartSpeed toward Attractor for Duration.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlCommandAttracted : MonoBehaviour, ISubjectCommand
{
    [ReadOnly] public Transform Attractor;

    [ReadOnly] public float StartSpeed;

    [ReadOnly] public float Duration;

    private ActorComponentMovement _acMovement;

    public void Init(ActorComponentBase subject)
    {
        _acMovement = subject.GetComponent<ActorComponentMovement>();
    }

    public void Execute()
    {
        // Normalisation happens before z is dropped, so an attractor at (3,4,0) seen from the
        // origin gives (0.6,0.8), and a StartSpeed of 10 then gives (6,8).
        var direction = (Vector2)(Attractor.position - _acMovement.transform.position).normalized;
        _acMovement.SetAttractedVelocity(direction * StartSpeed, Duration);
    }
}
