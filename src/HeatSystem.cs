/*
 * Tracks difficulty "heat" as money amounts. Each modifier's level is an amount that indexes one
 * of the tunable arrays, and a HeatMax amount caps the total levels spent. GetTotalHeat sums the
 * spent levels, GetRemainHeat subtracts them from HeatMax, and ChangeHeat keeps HeatMax between 1
 * and the sum of every array's top index. While Running, the final boss's death raises HeatMax by
 * one if no heat is left unspent, then fires the heat-ended event. Awake sets the static Instance,
 * so the last instance to wake is the one used.
 */
using UnityEngine;
using static ALRARO.EventDispatchUtil;

public class HeatSystem : MonoBehaviour
{
    [ReadOnly] public bool Running;

    public static HeatSystem Instance { get; private set; }

    public int GetExtraBing()
    {
        return GetTotalHeat();
    }

    /// <summary>
    /// Each term is one modifier's current level, so the result counts the levels spent across all
    /// seven modifiers.
    /// </summary>
    public int GetTotalHeat()
    {
        var blackFireRatioAdd = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatBlackFire); ;
        var enemyCountAddPercent = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatEnemyCount);
        var enemyHpAddPercent = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatHp);
        var proBoss = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatProBoss);
        var wbWithBoss = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatWbBoss);
        var executeInjury = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatExecuteInjury);
        var enemyDamage = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatEnemyDamage);

        return blackFireRatioAdd
            + enemyCountAddPercent
            + enemyHpAddPercent
            + proBoss
            + wbWithBoss
            + executeInjury
            + enemyDamage;
    }

    /// <summary>
    /// Every modifier array is indexed by its level: entry 0 holds the level-0 value and length
    /// minus one is that modifier's top level. Each getter expects the stored level to be within
    /// that range.
    /// </summary>
    public float[] BlackFireRatioAdd;
    public float GetBlackFireRatioAdd()
    {
        var level = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatBlackFire);
        return BlackFireRatioAdd[level];
    }

    public float[] EnemyCountAddPercent;
    public float GetEnemyCountAddPercentLevel()
    {
        var level = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatEnemyCount);
        return EnemyCountAddPercent[level];
    }

    public float[] EnemyHpAddPercent;
    public float GetEnemyHpAddPercentLevel()
    {
        var level = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatHp);
        return EnemyHpAddPercent[level];
    }

    public int[] ProBoss;
    public int GetProBossLevel()
    {
        var level = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatProBoss);
        return ProBoss[level];
    }

    public int[] WbWithBoss;
    public int GetWbWithBossLevel()
    {
        var level = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatWbBoss);
        return WbWithBoss[level];
    }

    public int[] ExecuteInjury;
    public int GetExecuteInjuryLevel()
    {
        var level = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatExecuteInjury);
        return ExecuteInjury[level];
    }

    public float[] EnemyDamage;
    public float GetEnemyDamageLevel()
    {
        var level = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatEnemyDamage);
        return EnemyDamage[level];
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        EventChannelBus.Lib.OnEnemyDied.AddListener(OnEnemyDie);
    }

    private void OnDestroy()
    {
        EventChannelBus.Lib.OnEnemyDied.RemoveListener(OnEnemyDie);
    }

    private void OnEnemyDie(EventChannelSO obj)
    {
        if (!Running)
        {
            return;
        }
        var data = obj.GetFirstParaValue<ActorComponentEnemy>().EnemyData;
        // A leader's followers are made without spawning and have no enemy data.
        if (!data)
        {
            return;
        }
        // Only this boss's death counts. If HeatMax was fully spent it grows by one, clamped by
        // ChangeHeat, and the heat-ended event fires either way.
        if (data.Id == StaticDataPkEnemy.FinalBoss3)
        {
            if (GetRemainHeat() == 0)
            {
                ChangeHeat(1);
            }
            EventChannelBus.Instance.EventChannelLib.OnHeatEnded.Trigger();
        }
    }

    /// <summary>
    /// Example: HeatMax 5, with level 2 in black fire and level 1 in enemy HP, leaves 2.
    /// </summary>
    public int GetRemainHeat()
    {
        //获取剩余di加的难度，每拿一次都会减
        var remainHeat = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatMax)
            - MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatBlackFire)
            - MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatEnemyCount)
            - MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatHp)
            - MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatProBoss)
            - MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatWbBoss)
            - MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatExecuteInjury)
            - MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatEnemyDamage);
        return remainHeat;
    }
    public void ChangeHeat(int delta)
    {
        var value = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatMax);
        // The lower bound of 1 keeps at least one level available. Example: array lengths
        // 3,3,3,2,2,2,4 give a max of 12, so HeatMax 11 with delta +5 becomes 12.
        value = Mathf.Clamp(value + delta, 1, GetMaxHeat());
        MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.HeatMax, value);
    }
    private int GetMaxHeat()
    {
        return (BlackFireRatioAdd.Length - 1)
            + (EnemyCountAddPercent.Length - 1)
            + (EnemyHpAddPercent.Length - 1)
            + (ProBoss.Length - 1)
            + (WbWithBoss.Length - 1)
            + (ExecuteInjury.Length - 1)
            + (EnemyDamage.Length - 1);
    }
}
