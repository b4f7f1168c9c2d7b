/*
 * Builds two maps at Awake. The first maps each entity object to the lock asset whose
 * RelatedEntity list names it. The second maps a lock to the quest whose RuntimeLogic has an
 * RlQuestRewardUnlock component pointing at that lock. Callers check IsUnlockRequired before
 * GetLock, then use GetUnlockQuest to find which quest opens the lock.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

namespace ALRARO
{
    public class DataStoreLock : MonoBehaviour
    {
        private readonly Dictionary<Object, StaticDataLock>
            _lockByEntity = new Dictionary<Object, StaticDataLock>();

        private readonly Dictionary<StaticDataLock, StaticDataQuest>
            _questByLock = new Dictionary<StaticDataLock, StaticDataQuest>();
        
        private static DataStoreLock _instance;

        private void Awake()
        {
            _instance = this;
            foreach (var staticDataLock in Resources.LoadAll<StaticDataLock>("StaticDataLock"))
            {
                foreach (var relatedEntity in staticDataLock.RelatedEntity)
                {
                    // If an entity is listed by several locks, the lock loaded last wins.
                    _lockByEntity[relatedEntity] = staticDataLock;
                }
            }

            foreach (var staticDataQuest in Resources.LoadAll<StaticDataQuest>("StaticDataQuest"))
            {
                // Quests without this component are skipped.
                if (staticDataQuest.RuntimeLogic.TryGetComponent(out RlQuestRewardUnlock rlRewardUnlock))
                {
                    // If two quests unlock the same lock, the later one wins.
                    _questByLock[rlRewardUnlock.ToBeUnlock] = staticDataQuest;
                }
            }
        }

        public static StaticDataLock GetLock(Object entity)
        {
            // Throws for entities that have no lock, so guard the call with IsUnlockRequired.
            return _instance._lockByEntity[entity];
        }

        public static bool IsUnlockRequired(Object entity)
        {
            return _instance._lockByEntity.ContainsKey(entity);
        }

        public static StaticDataQuest GetUnlockQuest(StaticDataLock lockData)
        {
            if (_instance._questByLock.TryGetValue(lockData, out var dataQuest))
            {
                return dataQuest;
            }

            // Returns null when no quest unlocks the lock.
            return null;
        }
    }
}
