/*
 * Keeps a ring of spawned DongYu objects around the HuangLaoBing character in step with a count
 * gathered from two buffs and three perks. The buff system calls OnBuffCreate once to store the
 * owning buff, then OnBuffTick every frame. Each tick counts down a half-second timer and, when it
 * runs out, Refresh totals the sources and rebuilds the ring only when the total differs from the
 * number of objects held. A total of zero or less makes the component remove its own buff.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

public class RlDongYuSurround : MonoBehaviour, IBuffCreateHandler, IBuffAddHandler, IBuffTickHandler, IBuffRemoveHandler
{
    public CreateLogic CreateLogicToBeRun;

    /// <summary>
    /// Stored in OnBuffCreate and used by Refresh to remove this buff from its subject once the
    /// count drops to zero.
    /// </summary>
    private RuntimeBuff _runtimeBuffInstance;
    /// <summary>
    /// Starts at 0, so the first tick with a positive deltaTime drives it below zero and runs
    /// Refresh at once.
    /// </summary>
    private float _timer;
    /// <summary>
    /// Holds the objects spawned by the last rebuild; Refresh compares its Count with the computed
    /// total.
    /// </summary>
    private readonly List<HuangDongYu> _list = new List<HuangDongYu>();

    /// <summary>
    /// Destroys every existing object, then asks CreateLogicToBeRun for count new ones at the
    /// character's centre, so each rebuild starts from an empty list.
    /// </summary>
    private void RefreshDongYu(int count)
    {
        foreach (var f in _list)
        {
            f.ForceDestroy();
        }
        _list.Clear();
        var hlb = BattleLogic.Instance.HuangLaoBing;
        for (int i = 0; i < count; i++)
        {
            // The for variable is shared across iterations, so each callback gets its own copy of
            // the slot number to capture.
            var index = i;
            CreateLogicToBeRun.Run(hlb.AcBase, hlb.CenterPosition, Vector2.right, 
                o => { HandleCreate(o, index, count); });
        }
    }

    /// <summary>
    /// Receives each spawned object, gives it its slot out of count so it can place itself, and
    /// records it.
    /// </summary>
    private void HandleCreate(GameObject obj, int index, int count)
    {
        var dongyu = obj.GetComponent<HuangDongYu>();
        dongyu.SetIndex(index, count);
        _list.Add(dongyu);
    }

    public void OnBuffCreate(RuntimeBuff instance)
    {
        _runtimeBuffInstance = instance;
    }

    public void OnBuffAdd(RuntimeBuff instance)
    {
    }

    /// <summary>
    /// Refreshes at most once every 0.5 seconds rather than every frame.
    /// </summary>
    public void OnBuffTick(RuntimeBuff instance, float deltaTime)
    {
        _timer -= deltaTime;
        if (_timer < 0)
        {
            Refresh(instance);
            _timer = 0.5f;
        }
    }

    /// <summary>
    /// Example: two stacks of buff 54 whose RlSimpleInt is 2 give 4, and one DongYu perk worth 1
    /// gives 5 in all; if the list holds 3 objects, the ring is rebuilt with 5.
    /// </summary>
    private void Refresh(RuntimeBuff instance)
    {
        var num = 0;
        num += GetCountFromBuff(instance.Subject, 54);
        num += GetCountFromBuff(instance.Subject, 55);
        num += GetCountFromPerk(StaticDataPkPerk.Costume_DongYu_1);
        num += GetCountFromPerk(StaticDataPkPerk.Costume_DongYu_2);
        num += GetCountFromPerk(StaticDataPkPerk.Costume_DongYu_3);

        if (_list.Count != num)
        {
            RefreshDongYu(num);
        }
        // Reached after the rebuild, so with a total of zero the list is already emptied before
        // the buff removes itself.
        if (num <= 0)
        {
            _runtimeBuffInstance.Subject.RemoveBuff(_runtimeBuffInstance, false);
        }
    }

    /// <summary>
    /// Returns 0 when the subject lacks the buff; otherwise stacks times the buff's RlSimpleInt
    /// value.
    /// </summary>
    private int GetCountFromBuff(ActorComponentBuff acBuff, int buffId)
    {
        if (!acBuff.TryGetBuff(buffId, out var found))
        {
            return 0;
        }
        found.Subject.TryGetBuffLogic<RlSimpleInt>(buffId, out var range);
        return found.StackCount * range.IntValue;
    }
    
    /// <summary>
    /// Returns the perk's RlSimpleInt value, or 0 when the perk system has no such logic for
    /// perkId.
    /// </summary>
    private int GetCountFromPerk(int perkId)
    {
        if (PerkSystem.Instance.TryGetPerkLogic<RlSimpleInt>(perkId, out var comp))
        {
            return comp.IntValue;
        }
        return 0;
    }

    public void OnBuffRemove(RuntimeBuff instance)
    {
        
    }
}
