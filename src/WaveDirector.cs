/*
 * Builds a shuffled list of spawn tasks from the wave and guest tribe pools in Setup. StartWork
 * runs a share of those tasks at once, then drains the rest through two coroutines that share
 * _taskToDo. The big step releases a batch of ceil(25%) of all tasks when living wave-tribe
 * enemies fall to that number or 40 s have passed. The small step releases one task every 8 s.
 * SpawnComplete is true once both coroutines have found the list empty, or when Setup had no wave
 * tribes. Setup must run before StartWork.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EvroVel.Tool;
using UnityEngine;
using Utility = EvroVel.Tool.Utility;
using ALRARO;
using ALRARO.VeldaRia;

public class WaveDirector : MonoBehaviour
{
    /// <summary>
    /// Filled by other code before Setup; if WaveTribePool is null or empty, Setup returns early
    /// and _taskToDo stays null.
    /// </summary>
    [NonSerialized] public  List<CombatTribe>               WaveTribePool;
    [NonSerialized] public  List<CombatTribe>               GuestTribePool;
    private                 List<SpawnTask>                 _taskToDo;
    /// <summary>
    /// Fraction of all tasks that StartWork runs immediately.
    /// </summary>
    private                 float                           _nativeRatio01;
    
    private                 int                             _bigStepFastForwardCount;
    private                 int                             _bigStepSpawnCount;
    private                 float                           _bigStepCoolDownTime;
    private                 float                           _bigStepSpawnTaskInterval;
    private                 float                           _lastBigStepTime;
    private                 bool                            _bigStepDone;
    
    private                 float                           _lastSmallStepTime;
    private                 float                           _smallStepCoolDownTime;
    
    private                 bool                            _waveTribeTaskExist;
    private                 int                             _smallStepSpawnCount;
    private                 float                           _smallStepSpawnTaskInterval;
    private                 bool                            _smallStepDone;
    private                 int                             _allTaskCount;
    public int AllTaskCount => _allTaskCount;

    public bool SpawnComplete()
    {
        if (!_waveTribeTaskExist)
        {
            return true;
        }
        return _bigStepDone && _smallStepDone;
    }

    public void StartWork()
    {
        if (_taskToDo != null)
        {
            Debug.Log("开始生成 wave");
            // The cast truncates: 20 tasks at 0.3 run 6 immediately, and the coroutines spawn the
            // other 14.
            int nativeTaskCount = (int)(_taskToDo.Count * _nativeRatio01);
            for (int i = 0; i < nativeTaskCount; i++)
            {
                var spawnTask = RandomUtil.RandomPickAndRemove(_taskToDo);
                spawnTask.Run(true, true);
            }
            // Both coroutines run side by side and take from the same list.
            StartCoroutine(BigStep_Co());
            StartCoroutine(SmallStep_Co());
        }
        else
        {
            Debug.LogWarning($"这个 stage 里没有 wave");
        }
    }

    public void Setup(bool wbHeroExist)
    {
        if (WaveTribePool == null || WaveTribePool.Count == 0)
        {
            // _waveTribeTaskExist stays false, so SpawnComplete returns true and StartWork only
            // logs a warning.
            return;
        }

        _taskToDo = CreateSpawnTasks(WaveTribePool, GuestTribePool, wbHeroExist);
        var levelDifficultyConfig = RunManager.Instance.GetCurrentLevel().GetCurrentRuntimeStepDifficultyConfig();
        _nativeRatio01                = levelDifficultyConfig.NativeRatio01;

        // Counted before any task runs; WbChallengeDirector.Setup reads it through AllTaskCount.
        _allTaskCount                 = _taskToDo.Count;
        
        // Example: 20 tasks give a threshold of 5 living enemies and batches of 5; 10 tasks give
        // ceil(2.5) = 3 for both.
        _bigStepFastForwardCount = Mathf.CeilToInt(_allTaskCount * 0.25f);
        _bigStepSpawnCount       = Mathf.CeilToInt(_allTaskCount * 0.25f);
        _bigStepCoolDownTime     = 40f;
        _bigStepSpawnTaskInterval = 0.5f;
        
        _smallStepCoolDownTime    = 8f;
        _smallStepSpawnCount      = 1;
        _smallStepSpawnTaskInterval = 0.5f;
        
        _waveTribeTaskExist       = true;
    }

    List<SpawnTask> CreateSpawnTasks(List<CombatTribe> waveTribePool, List<CombatTribe> guestTribePool, bool wbHeroExist)
    {
        var levelDifficulty = RunManager.Instance.GetCurrentLevel().CurrentStepIndex;
        var difficultyConfig = RunManager.Instance.GetCurrentLevel().GetCurrentRuntimeStepDifficultyConfig();
        var all = new List<SpawnTask>();
        var enemyCountAddPercent = 0f;
        // The extra enemy percentage applies only while the heat system is running.
        if (HeatSystem.Instance.Running)
        {
            enemyCountAddPercent = HeatSystem.Instance.GetEnemyCountAddPercentLevel();
        }
        foreach (var waveTribe in GetFromPool(waveTribePool, (int)difficultyConfig.WaveTribeCount))
        {
            var spawnTaskList = SpawnTask.TribeToSpawnTaskList(EnemyManager.WhoCreateTypeEnum.WaveTribe, waveTribe, levelDifficulty, true, enemyCountAddPercent);
            all.AddRange(spawnTaskList);
        }
        
        // One fewer guest tribe is drawn when wbHeroExist; a count of zero or less draws none.
        foreach (var guestTribe in GetFromPool(guestTribePool, wbHeroExist ? (int)difficultyConfig.GuestTribeCount - 1 : (int)difficultyConfig.GuestTribeCount))
        {
            var spawnTaskList = SpawnTask.TribeToSpawnTaskList(EnemyManager.WhoCreateTypeEnum.GuestTribe, guestTribe, levelDifficulty, true, enemyCountAddPercent);
            all.AddRange(spawnTaskList);
            // Each drawn guest tribe's enemy goes into the level's black list, once per draw, so a
            // tribe drawn twice is added twice.
            RunManager.Instance.GetCurrentLevel().EnemyBlackList.Add(guestTribe.Enemy);
        }

        int totalCoin = (int)difficultyConfig.TotalCoin;
        // Coin is distributed before shuffling, so the shuffle does not affect how it is split.
        Utility.ApplyCoin(all, totalCoin);
        RandomUtil.Shuffle(all);

        return all;
    }

    /// <summary>
    /// Draws without replacement and refills from the full pool once it is exhausted; example: pool
    /// A,B with count 3 gives A and B plus one more of either.
    /// </summary>
    List<CombatTribe> GetFromPool(List<CombatTribe> pool, int tribeCount)
    {
        List<CombatTribe> ret = new List<CombatTribe>();
        // 可抽取的集合
        List<CombatTribe> pickable = new List<CombatTribe>();
        pickable.AddRange(pool);

        for (int i = 0; i < tribeCount; i++)
        {
            if (pickable.Count == 0)
            {
                pickable.AddRange(pool);
            }
            var t = RandomUtil.RandomPickAndRemove(pickable);
            ret.Add(t);
        }

        RandomUtil.Shuffle(ret);
        return ret;
    }
    
    IEnumerator BigStep_Co()
    {
        _lastBigStepTime = WbtTree.GeneralTimeSinceLoad;
        while (true)
        {
            // The emptiness check comes right before any pick with no yield in between, so neither
            // coroutine picks from an empty list.
            if (_taskToDo.Count == 0)
            {
                break;
            }
            
            bool enough = false;
            
            // 快进条件：小兵被清理的差不多
            if (EnemyManager.Instance.GetCurrentCount(EnemyManager.WhoCreateTypeEnum.WaveTribe)
                <= _bigStepFastForwardCount)
            {
                enough = true;
            }

            // 时间满足
            if (WbtTree.GeneralTimeSinceLoad - _lastBigStepTime > _bigStepCoolDownTime)
            {
                enough = true;
            }
            
            if (enough)
            {
                for (int i = 0; i < _bigStepSpawnCount; i++)
                {
                    var spawnTask = RandomUtil.RandomPickAndRemove(_taskToDo);
                    spawnTask.Run(false, false);
                    // Batches are spaced 0.5 s per task, so a batch of 5 takes about 2.5 s.
                    yield return WbtTree.WaitForSeconds(_bigStepSpawnTaskInterval, WbtTree.ScaleType.General);
                    // Checked after each wait because the other coroutine may have emptied the
                    // list meanwhile.
                    if (_taskToDo.Count == 0)
                    {
                        break;
                    }
                }

                // The cooldown counts from the end of the batch; if few enemies are still alive,
                // the next batch starts on the next frame anyway.
                _lastBigStepTime = WbtTree.GeneralTimeSinceLoad;
            }
            
            yield return null;
        }

        // SpawnComplete needs this flag and _smallStepDone both set.
        _bigStepDone = true;
    }
    
    IEnumerator SmallStep_Co()
    {
        _lastSmallStepTime = WbtTree.GeneralTimeSinceLoad;
        while (true)
        {
            if (_taskToDo.Count == 0)
            {
                break;
            }
                
            bool enough = false;

            // 时间满足
            if (WbtTree.GeneralTimeSinceLoad - _lastSmallStepTime > _smallStepCoolDownTime)
            {
                enough = true;
            }
            
            if (enough)
            {
                for (int i = 0; i < _smallStepSpawnCount; i++)
                {
                    var spawnTask = RandomUtil.RandomPickAndRemove(_taskToDo);
                    spawnTask.Run(false, false);
                    yield return WbtTree.WaitForSeconds(_smallStepSpawnTaskInterval, WbtTree.ScaleType.General);
                    if (_taskToDo.Count == 0)
                    {
                        break;
                    }
                }

                _lastSmallStepTime = WbtTree.GeneralTimeSinceLoad;
            }
            
            yield return null;
        }

        _smallStepDone = true;
    }
}
