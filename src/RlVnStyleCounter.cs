/*
 * A stacking buff behaviour on one actor that tracks a stack count. Each stack added below
 * capacity spawns a ring effect whose size grows with the stack count. Reaching capacity removes
 * the buff, invokes Execute and spawns an explosion. While the buff exists it listens for damage
 * on enemies, and damage dealt to any other enemy or enemy spell removes it. Removal unsubscribes
 * and despawns the rings. OnBuffCreate must run first, because it sets the actor, subject and buff
 * data the other handlers use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlVnStyleCounter : MonoBehaviour, IBuffAddHandler, IBuffCreateHandler, IBuffRemoveHandler
{
    /// <summary>
    /// Ring effects spawned for stacks below capacity, despawned together in Dispose.
    /// </summary>
    private readonly List<VfxObject> _allVfx = new();
    private ActorComponentBase _acBase;
    private StaticDataBuff _thisBuff;

    public ActorComponentBase AcBase => _acBase;

    private ActorComponentBuff _subject;

    public VfxPtrSO CircleVfx;
    public VfxPtrSO ExplosionVfx;

    public UnityEvent Execute;


    /// <summary>
    /// Below capacity, the ring scale is 1.25 + 0.25 × StackCount. Stack 1 gives 1.5 and stack 3
    /// gives 2.0. Rings stay parented to the effect socket.
    /// </summary>
    public void OnBuffAdd(RuntimeBuff instance)
    {

        // 满层 触发爆炸
        if (instance.StackCount == instance.StaticData.DefaultStackCapacity)
        {
            instance.Subject.RemoveBuff(instance);

            Execute?.Invoke();
            if (ExplosionVfx)
            {
                VfxManager.SpawnEffect(ExplosionVfx, _acBase.EffectSocket.position, Quaternion.identity);
            }
        }
        else
        {
            var vfx = VfxManager.SpawnEffect(CircleVfx, _acBase.EffectSocket.position,
                Quaternion.identity, _acBase.EffectSocket);
            vfx.transform.localScale = (1 + 0.25f + instance.StackCount * 0.25f) * Vector3.one;
            _allVfx.Add(vfx);
        }
    }

    public void OnBuffCreate(RuntimeBuff instance)
    {
        _thisBuff = instance.StaticData;
        _acBase = instance.Subject.AcBase;
        _subject = instance.Subject;
        // The global damage listener stays registered until Dispose runs from OnBuffRemove.
        EventChannelBus.Lib.OnEnemyGotDamage.AddListener(OnEnemyGotDamage);
    }

    public void OnBuffRemove(RuntimeBuff instance)
    {
        // 满层 触发爆炸
        if (instance.StackCount == instance.StaticData.DefaultStackCapacity - 1)
        {
            VfxManager.SpawnEffect(ExplosionVfx, _acBase.EffectSocket.position, Quaternion.identity);
        }
        Dispose();
    }

    private void OnEnemyGotDamage(EventChannelSO eventChannelSO)
    {
        var hitHurtEventData = eventChannelSO.GetFirstParaValue<HitHurtEventData>();
        // Only damage to enemies or enemy spells counts. Damage to the actor carrying this buff
        // leaves it in place.
        if (hitHurtEventData.Receiver.AcHurt.AcBase.ActorType == ActorType.Enemy ||
            hitHurtEventData.Receiver.AcHurt.AcBase.ActorType == ActorType.EnemySpell)
        {
            if (_acBase != hitHurtEventData.Receiver.AcHurt.AcBase)
            {
                _subject.RemoveBuff(_thisBuff);
            }
        }
    }

    private void Dispose()
    {
        EventChannelBus.Lib.OnEnemyGotDamage.RemoveListener(OnEnemyGotDamage);
        foreach (var vfxObject in _allVfx)
        {
            vfxObject.DespawnImmediately();
        }
    }
}
