/*
 * On entry, enables the enemy manager's bypass until the next combat and forces die logic on every
 * ActorComponentEnemy found in the scene. When ByPassCreateLogic is set, enemies whose creator
 * type is CreateLogic are spared.
 */
using HutongGames.PlayMaker;
using ALRARO.VeldaRia;

public class ActionNoEnemies : FsmStateAction
{
    public bool ByPassCreateLogic;
    
    public override void OnEnter()
    {
        EnemyManager.Instance.EnableBypassTillNextCombat();
        
        ActorComponentEnemy[] allEnemies = UnityEngine.Object.FindObjectsOfType<ActorComponentEnemy>();

        foreach (ActorComponentEnemy actorComponentEnemy in allEnemies)
        {
            if (!ByPassCreateLogic || 
                actorComponentEnemy.WhoCreateType != EnemyManager.WhoCreateTypeEnum.CreateLogic)
            {
                actorComponentEnemy.ForceRunDieLogic();
            }
        }

        Finish();
    }
}
