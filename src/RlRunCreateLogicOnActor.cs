/*
 * Spawns objects through a CreateLogic from an owner actor, with an optional buff cost, a chosen
 * start position and direction, and an optional item-count override. The cost is checked before
 * anything else: when ConsumeBuff is set and the player character lacks it, nothing is created.
 * Each spawned object is exposed through SpawnedActor only while the OnSpawn listeners run.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlRunCreateLogicOnActor : MonoBehaviour
{
    public enum DirTypeEnum
    {
        ToHlb,
        HlbCurrentWeaponAim,
        Manual
    }

    public CreateLogic CreateLogicToBeRun;
    public FlowInput2<ActorComponentBase> CreateOwner;
    public FlowInput2<Vector2> CreatePosition;

    public bool EnableOverrideCount;
    public FlowInput2<int> OverrideCount;

    public StaticDataBuff ConsumeBuff;

    public ActorComponentBase SpawnedActor { get; private set; }

    public bool PositionAtOwnerEffectSocket = true;
    public DirTypeEnum DirType = DirTypeEnum.Manual;
    public Vector2 Dir = Vector2.right;

    public UnityEvent OnSpawn;

    public void Execute()
    {
        HuangLaoBing hlb = BattleLogic.Instance.HuangLaoBing;
        // With ConsumeBuff set, one matching buff is removed from the player character as the
        // price of running; without it the method returns early.
        if (ConsumeBuff)
        {
            Debug.Log($"需要消耗 hlb 的 buff: {ConsumeBuff}");
            if (hlb.AcBuff.HasBuff(ConsumeBuff))
            {
                hlb.AcBuff.RemoveBuff(ConsumeBuff, false);
            }
            else
            {
                Debug.LogWarning("没有 buff 可被消耗，不执行 create logic");
                return;
            }
        }

        // The owner is always pulled and its EffectSocket always read, even when the position
        // comes from CreatePosition.
        ActorComponentBase fromActorToCreate = CreateOwner.Pull();
        Vector2 createPos = fromActorToCreate.EffectSocket.position;
        if (!PositionAtOwnerEffectSocket)
        {
            createPos = CreatePosition.Pull();
        }

        Vector2 dir;
        switch (DirType)
        {
            case DirTypeEnum.ToHlb:
            {
                // Unit vector from the spawn point to the character's centre; e.g. spawn (0,0) and
                // centre (3,4) give (0.6,0.8).
                dir = (hlb.CenterPosition - createPos).normalized;
                break;
            }
            case DirTypeEnum.HlbCurrentWeaponAim:
            {
                dir = hlb.HandleWeapon.CurrentAimDir;
                break;
            }
            case DirTypeEnum.Manual:
            {
                dir = Dir;
                break;
            }
            default:
                throw new ArgumentOutOfRangeException();
        }

        if (EnableOverrideCount)
        {
            // The override is applied to the CreateLogic itself before Run, so it affects this
            // run.
            CreateLogicToBeRun.OverrideItemCount(OverrideCount.Pull());
        }

        CreateLogicToBeRun.Run(fromActorToCreate, createPos, dir,
            onCreated: HandleCreate
        );
    }

    void HandleCreate(GameObject actor)
    {
        // SpawnedActor holds the new actor only while OnSpawn listeners run and is reset to null
        // afterwards, so listeners must read it synchronously.
        SpawnedActor = actor.GetComponent<ActorComponentBase>();
        OnSpawn.Invoke();
        SpawnedActor = null;
    }
}
