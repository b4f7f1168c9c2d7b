/*
 * Mirrors the buffs on the HuangLaoBing actor's buff component as icons under this object. Awake
 * destroys any existing children and subscribes to buff creation and removal. Each shown buff gets
 * an icon keyed by its instance. Every frame the icon is refreshed with the stack count and
 * elapsed ratio, and it is destroyed when the buff is removed; OnDestroy unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

public class HlbBuffWidget : MonoBehaviour
{
    public BuffIcon IconPrefab;
    
    private ActorComponentBuff _subject;
    
    private readonly Dictionary<RuntimeBuff, BuffIcon> _iconByBuffInstance = new();

    private void Awake()
    {
        Init();
    }

    private void OnDestroy()
    {
        Dispose();
    }

    private void Update()
    {
        Tick();
    }

    private void Init()
    {
        _iconByBuffInstance.Clear();
        foreach (Transform trans in transform)
        {
            Destroy(trans.gameObject);
        }

        _subject = BattleLogic.Instance.HuangLaoBing.AcBuff;
        _subject.OnCreateBuff += OnCreateBuff;
        _subject.OnRemoveBuff += OnRemoveBuff;
    }

    private void Dispose()
    {
        if (!_subject) return;
        
        _subject.OnCreateBuff -= OnCreateBuff;
        _subject.OnRemoveBuff -= OnRemoveBuff;
    }

    private void OnCreateBuff(RuntimeBuff instance)
    {
        if (!instance.StaticData.ShowIcon)
        {
            return;
        }
        var icon = Instantiate(IconPrefab, transform);
        icon.Buff = instance.StaticData;
        // The ratio is elapsed time over lifetime, so 3 of 10 seconds gives 0.3. Buffs whose data
        // hides the icon get no entry, so their later removal is ignored.
        icon.Ratio = instance.ElapsedTime / instance.LifeTime;
        icon.StackCount = instance.StackCount;
        icon.Refresh();
        _iconByBuffInstance[instance] = icon;
    }

    private void OnRemoveBuff(RuntimeBuff instance)
    {
        if (!_iconByBuffInstance.TryGetValue(instance, out var icon))
        {
            return;
        }
        
        _iconByBuffInstance.Remove(instance);
        Destroy(icon.gameObject);
    }

    private void Tick()
    {
        foreach (var (buffInstance, icon) in _iconByBuffInstance)
        {
            icon.StackCount = buffInstance.StackCount;
            icon.Ratio = buffInstance.ElapsedTime / buffInstance.LifeTime;
            icon.Refresh();
        }
    }
}
