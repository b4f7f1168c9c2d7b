/*
 * Tracks the combat events currently scheduled as EventInfo records that move through prepare, run
 * and end phases. PrepareNewEvent adds an idle record. RunEvents instantiates the runtime logic
 * for every record and marks it running. EndEvents destroys the instances, spends one life on each
 * running record and drops those at zero. CanHappen filters candidates by hate level and by mutex
 * keys shared with any current record, and each phase raises its event after the list is updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;

public class CombatEventSystem : MonoBehaviour
{
    public class EventInfo
    {
        public StaticDataCombatEvent StaticData;
        public GameObject EventInstance;
        /// <summary>
        /// Counts the remaining run phases; EndEvents decrements it only for running records and
        /// removes the record when it reaches exactly 0.
        /// </summary>
        public int RemainLifeTime;
        public bool Running;
    }

    public event Action<EventInfo> OnNewEventPrepared;
    public event Action OnRunEvents;
    public event Action OnEndEvents;

    public static CombatEventSystem Instance { get; private set; }

    public List<EventInfo> CurrentEvents => _currentEvents;
    private List<EventInfo> _currentEvents;

    private void Awake()
    {
        Instance = this;

        _currentEvents = new List<EventInfo>();
    }
    
    public bool CanHappen(StaticDataCombatEvent evt, int hateLevel)
    {
        if (!evt.CheckHateLevel(hateLevel)) return false;
        // Mutex keys come from all current records, prepared or running, so a merely prepared
        // event already blocks conflicting ones.
        var runningMutexKeys = new HashSet<string>(_currentEvents.SelectMany((info) => info.StaticData.MutexKeys));
        var selectedMutexKeys = new HashSet<string>(evt.MutexKeys);

        if (runningMutexKeys.Overlaps(selectedMutexKeys))
        {
            return false;
        }

        return true;
    }

    public bool IsExist(int eventId, bool mustRunning = true)
    {
        return _currentEvents.Any((evt) =>
        {
            var id = evt.StaticData.Id == eventId;
            var running = !mustRunning || evt.Running;
            return id && running;
        });
    }

    public void PrepareNewEvent(StaticDataCombatEvent newEvent, int lifeTime)
    {
        var info = new EventInfo()
        {
            StaticData = newEvent,
            RemainLifeTime = lifeTime,
            Running = false,
        };

        _currentEvents.Add(info);



        OnNewEventPrepared?.Invoke(info);
    }

    public void RunEvents()
    {
        // Every current record is started, each with a new instance of its RuntimeLogic.
        foreach (var evt in _currentEvents)
        {
            evt.Running = true;
            // instantiate run
            evt.EventInstance = Instantiate(evt.StaticData.RuntimeLogic);
        }

        OnRunEvents?.Invoke();
    }

    public void EndEvents()
    {
        // Iterates backwards so that RemoveAt does not shift records not yet visited. E.g. a
        // record with lifetime 2 is left with 1 after the first EndEvents and removed at 0 after
        // the second.
        for (var i = _currentEvents.Count - 1; i >= 0; --i)
        {
            if (_currentEvents[i].Running)
                _currentEvents[i].RemainLifeTime--;

            _currentEvents[i].Running = false;

            Destroy(_currentEvents[i].EventInstance);
            if (_currentEvents[i].RemainLifeTime == 0)
                _currentEvents.RemoveAt(i);
        }

        OnEndEvents?.Invoke();
    }

    public void EndEvent(EventInfo evt)
    {
        // Removes the given record outright, whatever its RemainLifeTime, and destroys its
        // instance if it has one.
        var index = _currentEvents.IndexOf(evt);
        var info = _currentEvents[index];
        info.Running = false;

        if (info.EventInstance)
        {
            Destroy(info.EventInstance);
        }

        _currentEvents.RemoveAt(index);

        OnEndEvents?.Invoke();
    }
}
