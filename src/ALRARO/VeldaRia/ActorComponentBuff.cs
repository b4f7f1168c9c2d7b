/*
 * Manages the timed, stackable buffs on one actor. Each buff is an instantiated logic prefab whose
 * components are notified through handler interfaces. AddBuff and RemoveBuff only change stack
 * counts and queue work. The per-frame Tick then runs, in order, creation (vfx and create
 * handlers), the queued add notifications, removal of instances whose stacks fell to zero or whose
 * enemy died, and finally tick and timeout handlers. A dictionary keyed by the static buff data
 * holds the instances, so an actor has at most one instance per buff and repeated adds stack onto
 * it. After this actor's enemy dies, the next Tick removes every buff and the component disables
 * itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ALRARO.VeldaRia
{
    [DisallowMultipleComponent]
    public class ActorComponentBuff : MonoBehaviour
    {
        public event Action<RuntimeBuff> OnCreateBuff;
        public event Action<RuntimeBuff> OnRemoveBuff;
        public event Action<RuntimeBuff> OnStackChange;

        public ActorComponentBase AcBase { get; private set; }

        /// <summary>
        /// _toBeTick holds instances that have passed the creation step; _toBeCreate holds those
        /// added since the last Tick that have not yet received vfx or create handlers.
        /// </summary>
        private readonly List<RuntimeBuff> _toBeTick = new List<RuntimeBuff>();
        private readonly List<RuntimeBuff> _toBeCreate = new List<RuntimeBuff>();

        /// <summary>
        /// One instance per static buff. An entry is added on the first AddBuff and removed only by
        /// Tick's removal pass, so an instance with zero stacks stays findable until then.
        /// </summary>
        private readonly Dictionary<StaticDataBuff, RuntimeBuff> _instanceByBuff =
            new Dictionary<StaticDataBuff, RuntimeBuff>();

        /// <summary>
        /// Counts the OnBuffAdd notifications owed to each instance since the last Tick: one for
        /// creation plus one per stack gained. For example, creating a buff and stacking it once
        /// before the next Tick gives 2.
        /// </summary>
        private readonly Dictionary<RuntimeBuff, int> _stackEventCountByInstance =
            new Dictionary<RuntimeBuff, int>();

        /// <summary>
        /// Set by the enemy-died event. The next Tick then removes every buff and disables this
        /// component, after which AddBuff returns null.
        /// </summary>
        private bool _enemyDied;
        private Transform _instanceContainer;
        private ActorComponentEnemy _acEnemy;

        private void Awake()
        {
            AcBase = GetComponent<ActorComponentBase>();
            _acEnemy = AcBase.GetComponent<ActorComponentEnemy>();
            _instanceContainer = transform;
            // Subscribed for the component's lifetime and unsubscribed in OnDestroy.
            EventChannelBus.Lib.OnEnemyDied.AddListener(OnEnemyDied);
        }

        private void OnDestroy()
        {
            OnCreateBuff = null;
            OnRemoveBuff = null;
            EventChannelBus.Lib.OnEnemyDied.RemoveListener(OnEnemyDied);
        }

        private void Update()
        {
            // While the general time scale is zero, buffs neither tick nor age, and queued
            // creations, adds and removals wait.
            if (!WbtTree.IsGeneralScaleNotZero())
            {
                return;
            }

            Tick(WbtTree.GeneralDeltaTime);
        }

        private void OnEnemyDied(EventChannelSO eventChannelSO)
        {
            ActorComponentEnemy actorComponentEnemy = eventChannelSO.GetFirstParaValue<ActorComponentEnemy>();
            // The bus carries every enemy's death, so only the death of this actor's own enemy
            // component counts.
            if (actorComponentEnemy != _acEnemy)
            {
                return;
            }

            _enemyDied = true;
        }

        private void Tick(float deltaTime)
        {
            // Creation pass: each buff added since the last Tick gets its looping vfx, parented to
            // the effect socket and scaled by the visual radius, then its create handlers. It then
            // joins the tick list and is ticked in the same frame.
            for (int i = _toBeCreate.Count - 1; i >= 0; i--)
            {
                RuntimeBuff runtimeBuffInstance = _toBeCreate[i];
                VfxPtrSO vfxPtr = runtimeBuffInstance.StaticData.VfxLoop;
                if (vfxPtr)
                {
                    Transform socket = AcBase.EffectSocket;
                    runtimeBuffInstance.Vfx =
                        VfxManager.SpawnEffect(vfxPtr, socket.position, socket.rotation, socket);
                    runtimeBuffInstance.Vfx.transform.localScale = Vector3.one * AcBase.VisualRadius;
                }

                List<IBuffCreateHandler> list = runtimeBuffInstance.ComponentIndex.GetComponents<IBuffCreateHandler>();
                foreach (IBuffCreateHandler logic in list)
                {
                    logic.OnBuffCreate(runtimeBuffInstance);
                }

                _toBeCreate.RemoveAt(i);
                _toBeTick.Add(runtimeBuffInstance);
            }

            // Add notifications run after creation, so a new buff's OnBuffCreate precedes its
            // first OnBuffAdd. An instance queued N times gets N rounds of calls.
            for (int i = _toBeTick.Count - 1; i >= 0; i--)
            {
                RuntimeBuff instance = _toBeTick[i];
                if (_stackEventCountByInstance.TryGetValue(instance, out int count))
                {
                    for (int j = 0; j < count; j++)
                    {
                        List<IBuffAddHandler> list = instance.ComponentIndex.GetComponents<IBuffAddHandler>();
                        foreach (IBuffAddHandler logic in list)
                        {
                            logic.OnBuffAdd(instance);
                        }
                    }
                }
            }

            // Cleared before the removal pass, so no counts linger for removed instances. An
            // instance added and removed in the same frame still got its add calls above.
            _stackEventCountByInstance.Clear();

            // Removal pass: an instance leaves when its stack count is zero or below (from
            // RemoveBuff or from a timeout on an earlier Tick) or when the enemy died. It is
            // dropped from the lookup first; then remove handlers and OnRemoveBuff run, its vfx
            // stops and its logic object is destroyed.
            for (int i = _toBeTick.Count - 1; i >= 0; i--)
            {
                RuntimeBuff instance = _toBeTick[i];
                if (instance.StackCount <= 0 || _enemyDied)
                {
                    _instanceByBuff.Remove(instance.StaticData);
                    List<IBuffRemoveHandler> list = instance.ComponentIndex.GetComponents<IBuffRemoveHandler>();
                    foreach (IBuffRemoveHandler logic in list)
                    {
                        logic.OnBuffRemove(instance);
                    }

                    OnRemoveBuff?.Invoke(instance);
                    if (instance.Vfx)
                    {
                        instance.Vfx.StopAll();
                    }

                    Destroy(instance.Object);
                    _toBeTick.RemoveAt(i);
                }
            }

            // Tick pass over the surviving instances. A timeout only sets the stack count to zero,
            // so the instance is removed on the following Tick.
            for (int i = _toBeTick.Count - 1; i >= 0; i--)
            {
                RuntimeBuff instance = _toBeTick[i];
                List<IBuffTickHandler> list = instance.ComponentIndex.GetComponents<IBuffTickHandler>();
                foreach (IBuffTickHandler logic in list)
                {
                    logic.OnBuffTick(instance, deltaTime);
                }

                // A LifeTime of zero or less never expires. The check uses elapsed time from
                // before this frame's increment. With LifeTime 1 and 0.4 per frame, elapsed reads
                // 0, 0.4, 0.8, 1.2, so the timeout fires on the fourth frame and removal happens
                // on the fifth.
                if (instance.LifeTime > 0 && instance.ElapsedTime > instance.LifeTime)
                {
                    instance.StackCount = 0;
                    List<IBuffTimeoutHandler> listBuffTimeout =
                        instance.ComponentIndex.GetComponents<IBuffTimeoutHandler>();
                    foreach (IBuffTimeoutHandler logic in listBuffTimeout)
                    {
                        logic.OnBuffTimeout(instance);
                    }
                }

                // TimeScale affects only aging; tick handlers receive the unscaled delta.
                instance.ElapsedTime += deltaTime * instance.TimeScale;
            }

            // Disabling stops Update and makes AddBuff refuse new buffs.
            if (_enemyDied)
            {
                this.enabled = false;
            }
        }

        /// <summary>
        /// Resolves the key through DataStoreBuff and delegates to the StaticDataBuff overload.
        /// </summary>
        public bool TryGetBuffLogic<T>(int pk, out T component)
        {
            component = default;
            StaticDataBuff buff = DataStoreBuff.GetBuff(pk);
            return TryGetBuffLogic(buff, out component);
        }

        /// <summary>
        /// Logs an error and returns false when the instance's logic object has no component of
        /// type T.
        /// </summary>
        private bool TryGetBuffLogic<T>(RuntimeBuff instance, out T component)
        {
            component = instance.ComponentIndex.GetComponent<T>();
            if (component == null)
            {
                Debug.LogError("Buff 上没有指定的 Component " + instance.StaticData.name + " " + typeof(T));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false silently when the actor has no instance of the buff. It logs only when the
        /// instance exists but lacks T.
        /// </summary>
        public bool TryGetBuffLogic<T>(StaticDataBuff buff, out T component)
        {
            component = default;

            if (!_instanceByBuff.TryGetValue(buff, out RuntimeBuff instance))
            {
                return false;
            }

            return TryGetBuffLogic(instance, out component);
        }

        public bool HasBuff(int pk)
        {
            StaticDataBuff buff = DataStoreBuff.GetBuff(pk);
            return HasBuff(buff);
        }

        /// <summary>
        /// Returns true for any instance in the lookup, including one whose stacks already reached
        /// zero but which Tick has not yet removed.
        /// </summary>
        public bool HasBuff(StaticDataBuff buff)
        {
            if (!_instanceByBuff.TryGetValue(buff, out RuntimeBuff instance))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Re-adding an existing buff always restarts its timer and replaces its lifetime. It gains
        /// a stack, an add notification and OnStackChange only while below the capacity from
        /// DataStoreBuff. For example, with capacity 3 and 3 stacks, another add only refreshes the
        /// duration. A zero-stack instance is still in the lookup, so re-adding it before the next
        /// Tick brings it back to one stack and keeps it alive.
        /// </summary>
        private RuntimeBuff AddBuff(StaticDataBuff buff, float lifeTime)
        {
            // Once disabled, including after the enemy died, no buff is added.
            if (!this.enabled)
            {
                return null;
            }

            if (!buff)
            {
                Debug.LogWarning("不能加 null buff", gameObject);
                return null;
            }

            float newLifeTime = lifeTime;

            if (_instanceByBuff.TryGetValue(buff, out RuntimeBuff instance))
            {
                HyAudio.PostEvent(instance.StaticData.SfxOnAdd, gameObject);

                instance.ElapsedTime = 0;
                instance.LifeTime = newLifeTime;
                int capacity = DataStoreBuff.GetCapacity(buff);
                if (instance.StackCount < capacity)
                {
                    instance.StackCount++;
                    EnqueueStackEvent(instance);
                    OnStackChange?.Invoke(instance);
                }

                return instance;
            }

            // A first add instantiates the buff's logic prefab under this transform and indexes
            // its components. The instance waits in _toBeCreate, so vfx and create handlers run on
            // the next Tick, while OnCreateBuff fires right away.
            GameObject go = Instantiate(buff.RuntimeLogic, _instanceContainer);
            ComponentIndex componentIndex = new ComponentIndex();
            componentIndex.AddGameObject(go);
            instance = new RuntimeBuff()
            {
                StaticData = buff,
                Subject = this,
                Object = go,
                LifeTime = newLifeTime,
                StackCount = 1,
                TimeScale = 1,
                ComponentIndex = componentIndex
            };

            _instanceByBuff[instance.StaticData] = instance;
            _toBeCreate.Add(instance);
            EnqueueStackEvent(instance);
            OnCreateBuff?.Invoke(instance);

            HyAudio.PostEvent(instance.StaticData.SfxOnAdd, gameObject);

            return instance;
        }

        /// <summary>
        /// Uses the lifetime from DataStoreBuff. The AddBuffWithOverrideDuration overloads pass the
        /// caller's lifetime instead, which also replaces the lifetime of an existing instance.
        /// </summary>
        public RuntimeBuff AddBuff(StaticDataBuff buff)
        {
            float lifeTime = DataStoreBuff.GetLifeTime(buff);
            return AddBuff(buff, lifeTime);
        }

        public RuntimeBuff AddBuff(int pk)
        {
            StaticDataBuff buff = DataStoreBuff.GetBuff(pk);
            return AddBuff(buff);
        }

        public RuntimeBuff AddBuffWithOverrideDuration(StaticDataBuff buff, float lifetime)
        {
            return AddBuff(buff, lifetime);
        }

        public RuntimeBuff AddBuffWithOverrideDuration(int pk, float lifetime)
        {
            StaticDataBuff buff = DataStoreBuff.GetBuff(pk);
            return AddBuff(buff, lifetime);
        }

        public void RemoveBuff(RuntimeBuff instance, bool all = false)
        {
            RemoveBuff(instance.StaticData, all);
        }

        public void RemoveBuff(int pk, bool all = false)
        {
            StaticDataBuff buff = DataStoreBuff.GetBuff(pk);
            RemoveBuff(buff, all);
        }

        /// <summary>
        /// Only lowers the stack count and raises OnStackChange. The actual removal and its
        /// handlers happen in the next Tick once the count is zero or below. With all set, every
        /// stack is dropped at once. Logs a warning and changes nothing when the actor has no
        /// instance.
        /// </summary>
        public void RemoveBuff(StaticDataBuff buff, bool all = false)
        {
            if (!_instanceByBuff.TryGetValue(buff, out RuntimeBuff instance))
            {
                Debug.LogWarning($"试图删除 {buff}，但没有实例");
                return;
            }

            if (all)
            {
                instance.StackCount = 0;
            }
            else
            {
                instance.StackCount--;
            }

            OnStackChange?.Invoke(instance);
        }

        public bool TryGetBuff(int pk, out RuntimeBuff instance)
        {
            StaticDataBuff buff = DataStoreBuff.GetBuff(pk);
            return TryGetBuff(buff, out instance);
        }

        public bool TryGetBuff(StaticDataBuff buff, out RuntimeBuff instance)
        {
            return _instanceByBuff.TryGetValue(buff, out instance);
        }

        /// <summary>
        /// Adds one pending OnBuffAdd for the instance, starting from zero when none is queued.
        /// </summary>
        private void EnqueueStackEvent(RuntimeBuff buffInstance)
        {
            if (!_stackEventCountByInstance.TryGetValue(buffInstance, out int count))
            {
                count = 0;
            }

            _stackEventCountByInstance[buffInstance] = count + 1;
        }
    }
}
