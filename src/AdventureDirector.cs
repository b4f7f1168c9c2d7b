/*
 * Builds the enemy spawn tasks for one adventure at the chosen difficulty and runs them in a
 * coroutine. Setup must run before StartWork; without it, or with no Adv, StartWork only logs a
 * warning. Boss adventures spawn every task at once, while other adventures show a title panel and
 * stagger the spawns. SpawnComplete is true when nothing was set up or the coroutine has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class AdventureDirector : MonoBehaviour
{
    public StaticDataAdventure Adv;
    public int DifficultyLevel;

    private List<SpawnTask> _spawnTasks;
    private bool _tribeTaskExist;
    private bool _spawnComplete;

    public bool SpawnComplete()
    {
        return !_tribeTaskExist || _spawnComplete;
    }

    private void Awake()
    {
        EventChannelBus.Lib.OnEnemyDied.AddListener(OnEnemyDied);
    }

    private void OnDestroy()
    {
        EventChannelBus.Lib.OnEnemyDied.RemoveListener(OnEnemyDied);
    }

    private void StartBoss()
    {
        if (_spawnTasks != null)
        {
            StartCoroutine(Job());
            return;
        }
        Debug.LogWarning("这个 stage 里没有 boss");
    }

    private void OnEnemyDied(EventChannelSO eventChannelSO)
    {
    }

    public void Setup()
    {
        if (Adv == null) return;
        _spawnTasks = new List<SpawnTask>();
        if (Adv.IsBossAdventure)
        {
            foreach (var tribe in Adv.Get(DifficultyLevel).GetTribes(0))
            {
                var tasks = SpawnTask.TribeToSpawnTaskList(EnemyManager.WhoCreateTypeEnum.BossAdventureTribe, tribe, 0, false, 0);
                _spawnTasks.AddRange(tasks);
            }
        }
        else
        {
            var extraPercent = 0f;
            if (HeatSystem.Instance.Running)
            {
                // Each heat enemy-count level adds 0.34 to the extra percent, so level 2 asks for
                // 0.68.
                extraPercent = HeatSystem.Instance.GetEnemyCountAddPercentLevel() * 0.34f;
            }
            foreach (var tribe in Adv.Get(DifficultyLevel).GetTribes(extraPercent))
            {
                var tasks = SpawnTask.TribeToSpawnTaskList(EnemyManager.WhoCreateTypeEnum.StrangeAdventureTribe, tribe, 0, false, 0);
                _spawnTasks.AddRange(tasks);
            }
            var totalCoin = RunManager.Instance.GetCurrentLevel().GetCurrentRuntimeStepDifficultyConfig().TotalCoin;
            // The current step's TotalCoin is applied across the built tasks; boss adventures skip
            // this.
            EvroVel.Tool.Utility.ApplyCoin(_spawnTasks, totalCoin);
        }
        _tribeTaskExist = true;
    }

    private IEnumerator Job()
    {
        if (Adv.IsBossAdventure)
        {
            foreach (var task in _spawnTasks)
            {
                task.Run(true, true);
            }
        }
        else
        {
            StrangeAdventurePanel.Instance.Show(Adv.TitleKey, DifficultyLevel, 2f);
            // Spawning begins 0.5 seconds into the 2-second title panel.
            yield return WbtTree.WaitForSeconds(0.5f, WbtTree.ScaleType.General);
            foreach (var task in _spawnTasks)
            {
                task.Run(true, false);
                // Each spawn is followed by a random pause of 0 to 0.25 seconds in general time.
                var delay = Random.Range(0f, 0.25f);
                yield return WbtTree.WaitForSeconds(delay, WbtTree.ScaleType.General);
            }
        }
        // Set only after every task has run; the boss branch reaches it in the same frame.
        _spawnComplete = true;
    }

    public void StartWork()
    {
        StartBoss();
    }
}
