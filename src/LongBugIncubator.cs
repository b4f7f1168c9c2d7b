/*
 * Keeps bombers riding on the middle slots of a long bug and respawns them after a delay. Init
 * spawns one bomber per slot except the head and tail. Update schedules a timed respawn for every
 * slot whose bomber has been destroyed. LateUpdate pins the head, tail and bombers to the current
 * slot positions. When the bug dies, pending respawns are stopped and all living bombers are
 * killed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;
using ALRARO.VeldaRia.TransmigrationStage;

public class LongBugIncubator : MonoBehaviour
{
    public Transform HeadTransform;
    public Transform TailTransform;
    public float SpawnTime = 10f;

    public CreateLogic BomberCreateLogic;

    /// <summary>
    /// Maps slot to bomber. A slot is absent while its respawn is pending, and a destroyed bomber
    /// compares as null until Update removes it.
    /// </summary>
    private readonly Dictionary<Transform, GameObject> _bomberBySlot = new();
    private Vector3 _prevTailPoint;
    private ActorComponentBase _actor;
    private ActorComponentHp _acHp;
    private LongBugSlotControl2 _slotControl;
    private bool _initialized;

    /// <summary>
    /// Cycles through 0..9 so overlapping bombers get different sorting orders; the eleventh bomber
    /// reuses 0.
    /// </summary>
    private int _sortingOrderCounter;

    private void Awake()
    {
        TryGetComponent(out _actor);
        TryGetComponent(out _slotControl);
        TryGetComponent(out _acHp);
        _acHp.OnGotDamageDead += HandleDead;
        _acHp.OnRunOffHpDead += HandleDead;
    }

    private void OnDestroy()
    {
        _acHp.OnGotDamageDead -= HandleDead;
        _acHp.OnRunOffHpDead -= HandleDead;
    }

    private void Update()
    {
        if (!_initialized)
        {
            return;
        }

        // Collected into an array first, because the loop removes from the dictionary, which
        // cannot change while it is being enumerated.
        var waitForSpawn = _bomberBySlot.Where(pair => !pair.Value)
            .Select(pair => pair.Key)
            .ToArray();
        foreach (var slot in waitForSpawn)
        {
            StartCoroutine(SpawnBomber(slot, SpawnTime));
            // Removing the slot stops later frames from scheduling it again; the spawn callback
            // adds it back.
            _bomberBySlot.Remove(slot);
        }
    }

    private void LateUpdate()
    {
        // 游戏暂停或FixUpdate未调用
        if (WbtTree.GeneralDeltaTime <= 0f)
        {
            return;
        }

        var slots = _slotControl.GetSlots();
        if (slots.Length == 0)
        {
            return;
        }

        var head = slots[0];
        HeadTransform.position = head.position;
        HeadTransform.rotation = head.rotation;

        var tail = slots[^1];
        // The tail faces the way its slot moved since the last frame.
        var tailOffset = tail.position - _prevTailPoint;
        TailTransform.position = tail.position;
        TailTransform.right = tailOffset;
        _prevTailPoint = tail.position;
        var tailRotation = TailTransform.rotation;
        // Past 90° from identity the tail would appear upside down, so it is flipped 180° about x.
        if (Quaternion.Angle(tailRotation, Quaternion.identity) > 90f)
        {
            tailRotation *= Quaternion.Euler(180f, 0f, 0f);
        }
        TailTransform.rotation = tailRotation;

        foreach (var pair in _bomberBySlot)
        {
            var bomber = pair.Value;
            var slot = pair.Key;
            bomber.transform.position = slot.position;
        }
    }

    public void Init()
    {
        var slots = _slotControl.GetSlots();
        // Example: 12 slots give slots 1..10, so 10 bombers.
        foreach (var slot in slots.Skip(1).Take(slots.Length - 2)) // 去除头尾
        {
            if (!_bomberBySlot.ContainsKey(slot))
            {
                SpawnBomber(slot);
            }
        }

        _initialized = true;
    }

    private void HandleDead(HitHurtEventData eventData)
    {
        // Coroutines stop first so no pending respawn creates a bomber after death.
        StopAllCoroutines();
        KillAllBomber();
    }

    private void KillAllBomber()
    {
        foreach (var pair in _bomberBySlot)
        {
            if (!pair.Value)
            {
                continue;
            }

            var acHp = pair.Value.GetComponent<ActorComponentHp>();
            if (acHp)
            {
                acHp.HpRunOff(HitHurtEventData.Create().SetDamage(99999, DamageType.Default));
            }
        }
    }

    private IEnumerator SpawnBomber(Transform slot, float delay)
    {
        var vfx = VfxManager.SpawnEffect(VfxManager.PtrLib.BornEffect, slot.position, Quaternion.identity, slot);

        var elapsedTime = 0f;
        // Time is counted in GeneralDeltaTime, so the delay does not advance while that delta is
        // zero.
        while (elapsedTime < delay)
        {
            elapsedTime += WbtTree.GeneralDeltaTime;
            yield return null;
        }

        VfxManager.Despawn(vfx);
        
        SpawnBomber(slot);
    }

    private void SpawnBomber(Transform slot)
    {
        // The callback records the bomber for its slot, marks it to skip its born step and gives
        // it the next sorting order.
        BomberCreateLogic.Run(_actor, slot.position, Vector2.right, go =>
        {
            var actorEnemy = go.GetComponent<ActorComponentEnemy>();
            actorEnemy.SetSkipBorn();
            _bomberBySlot[slot] = go;
            var spineComp = actorEnemy.GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
            spineComp.GetComponent<MeshRenderer>().sortingOrder = _sortingOrderCounter;
            _sortingOrderCounter++;
            _sortingOrderCounter %= 10;
        }, null);
    }
}
