/*
 * Describes one enemy spawn and carries it out. TribeToSpawnTaskList expands a tribe's configured
 * step into a list of tasks, rolling black fire and lock counts for each task. Run then resolves a
 * position through SocketAcquirement and asks EnemyManager for the enemy. Finally it applies coin
 * drops, skipped birth, black fire and locks.
 */
using System.Collections.Generic;
using UnityEngine;
using ALRARO.VeldaRia;

[System.Serializable]
public class SpawnTask
{
    public StaticDataEnemy Enemy;
    public bool IsBlackFire;
    public int LockCount;
    public bool MustKill;
    public SocketAcquirement SocketAcquirement;
    public EnemyManager.WhoCreateTypeEnum WhoCreateTypeEnum;
    public int Coin;

    public string Log()
    {
        return "Enemy:" + Enemy.EnemyKey +
               $" | IsBlackFire:{IsBlackFire}" +
               $" | LockCount:{LockCount}" +
               $" | MustKill:{MustKill}" +
               " | SocketAcquirement:" + SocketAcquirement.SocketKey +
               $" | WhoCreateTypeEnum:{WhoCreateTypeEnum}" +
               $" | Coin:{Coin}";
    }

    public void Run(bool needFarFromHlb, bool skipBorn)
    {
        if (!Enemy)
        {
            Debug.LogWarning("没有 enemy，跳过");
            return;
        }

        var socketManager = BattleLogic.Instance.CurrentStage.SocketManager;

        // A failed socket request still spawns, at the fallback position that AcquirePoint wrote
        // into pos.
        if (!global::SocketAcquirement.AcquirePoint(SocketAcquirement, out var pos, out var rot, needFarFromHlb,
                socketManager))
        {
            Debug.LogWarning($"{Enemy} 没有申请到合适的 socket，使用 {pos}");
        }

        var enemy = EnemyManager.Instance.CreateEnemy(WhoCreateTypeEnum, Enemy, pos, rot, MustKill);
        if (!enemy)
        {
            return;
        }

        enemy.DropCoin = Coin;

        if (skipBorn)
        {
            enemy.SetSkipBorn();
        }

        // Bosses get no black fire and no lock, and keep the plain coin value.
        if (!Enemy.IsBoss)
        {
            var blackFire = false;
            // The checks run in order: the task's own flag, then Bad_Ghzj1 with a 50% roll, then
            // Bad_Ghzj2 unconditionally.
            if (IsBlackFire)
            {
                blackFire = true;
            }
            else if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Bad_Ghzj1, true) && RandomUtil.Check(0.5f))
            {
                blackFire = true;
            }
            else if (CombatEventSystem.Instance.IsExist(StaticDataPkCombatEvent.Bad_Ghzj2, true))
            {
                blackFire = true;
            }

            if (blackFire)
            {
                enemy.GetComponent<ActorComponentHp>().ApplySaiyan(ActorComponentHp.SetupSaiyanMode.UseFullMaxHp);
            }

            enemy.GetComponent<ActorComponentNanShou>().SetLock(LockCount);

            // Two locks add 20% of the coins, truncated, so 10 becomes 12 and 7 becomes 8.
            if (LockCount == 2)
            {
                enemy.DropCoin += (int)(enemy.DropCoin * 0.2f);
            }
        }
    }

    public static List<SpawnTask> TribeToSpawnTaskList(EnemyManager.WhoCreateTypeEnum whoCreateType,
        CombatTribe tribe, int stepInfoIndex, bool hasLockLogic, float extraCountMultiplier)
    {
        // Out-of-range step indices clamp to the first or last step.
        var index = Mathf.Clamp(stepInfoIndex, 0, tribe.StepInfo.Count - 1);
        var step = tribe.StepInfo[index];
        var count = step.Count;

        var result = new List<SpawnTask>();

        // The extra count is the rounded product; for example, count 4 with multiplier 0.5 adds 2,
        // giving 6 tasks.
        var extraCount = Mathf.RoundToInt(count * extraCountMultiplier);
        count += extraCount;

        for (var i = 0; i < count; i++)
        {
            var blackFireRatio = step.BlackFireRatio;
            if (HeatSystem.Instance.Running)
            {
                // The heat bonus applies only to wave and guest tribes, and only while the heat
                // system is running.
                if (whoCreateType == EnemyManager.WhoCreateTypeEnum.WaveTribe ||
                    whoCreateType == EnemyManager.WhoCreateTypeEnum.GuestTribe)
                {
                    blackFireRatio += HeatSystem.Instance.GetBlackFireRatioAdd();
                }
            }

            var isBlackFire = RandomUtil.Check(blackFireRatio);

            var lockCount = 0;
            if (hasLockLogic)
            {
                var config = RunManager.Instance.GetCurrentLevel().GetCurrentRuntimeStepDifficultyConfig();
                // The first roll decides whether any lock applies, and the second splits by
                // relative weight. With 0.2 and 0.1, a task is locked 30% of the time, two thirds
                // of those with one lock, giving 20% and 10% overall.
                if (RandomUtil.Check(config.OneLockProb + config.TwoLockProb))
                {
                    lockCount = RandomUtil.Check(config.OneLockProb / (config.OneLockProb + config.TwoLockProb))
                        ? 1
                        : 2;
                }
            }

            // Coin is left at 0, so these tasks drop no coins unless the caller sets it.
            var task = new SpawnTask
            {
                Enemy = tribe.Enemy,
                MustKill = tribe.MustKill,
                SocketAcquirement = tribe.SocketAcquirement,
                WhoCreateTypeEnum = whoCreateType,
                IsBlackFire = isBlackFire,
                LockCount = lockCount,
            };
            result.Add(task);
        }

        Debug.Log($"TribeToSpawnTaskList | tribe:{tribe.Enemy.EnemyKey}, 个数:{count}");
        return result;
    }
}
