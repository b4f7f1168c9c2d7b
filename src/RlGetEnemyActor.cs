/*
 * Pulls an enemy component and returns that enemy's base actor component.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class RlGetEnemyActor : MonoBehaviour
{
    public FlowInput2<ActorComponentEnemy> Enemy;

    public ActorComponentBase GetActor()
    {
        return Enemy.Pull().AcBase;
    }
}
