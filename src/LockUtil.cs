/*
 * Maps an entity or its lock data to a LockState. It returns Normal when no lock is required, the
 * lock is absent, or it is already unlocked. Otherwise it returns RevealedButLocked if the unlock
 * quest's reward can be collected, and Unrevealed if not.
 */
using UnityEngine;
using ALRARO.VeldaRia;
using ALRARO;

public static class LockUtil
{
    public static LockState GetLockState(ScriptableObject entity)
    {
        if (!DataStoreLock.IsUnlockRequired(entity))
        {
            return LockState.Normal;
        }

        return GetLockState(DataStoreLock.GetLock(entity));
    }

    public static LockState GetLockState(StaticDataLock lockData)
    {
        // A null lock counts as Normal.
        if (!lockData)
        {
            return LockState.Normal;
        }

        if (LockSystem.Instance.IsUnlocked(lockData))
        {
            return LockState.Normal;
        }

        var lockState = LockState.Unrevealed;

        var quest = DataStoreLock.GetUnlockQuest(lockData);
        // A lock with no unlock quest stays Unrevealed.
        if (quest && QuestSystem.Instance.CanCollectReward(quest))
        {
            lockState = LockState.RevealedButLocked;
        }

        return lockState;
    }

    public static StaticDataQuest GetUnlockQuest(ScriptableObject entity)
    {
        if (!DataStoreLock.IsUnlockRequired(entity))
        {
            return null;
        }

        return DataStoreLock.GetUnlockQuest(DataStoreLock.GetLock(entity));
    }
}
