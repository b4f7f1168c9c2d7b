/*
 * Decides whether a food, enemy or perk entry is shown in the wiki: it returns true when the
 * statistics debug flag is set, and otherwise only once the recorded acquire or kill count is
 * above zero.
 */
using ALRARO.VeldaRia;

public static class WikiUtil
{
    public static bool IsRevealed(StaticDataPick food)
    {
        if (StatisticManager.Instance.DebugStatistic)
            return true;

        return StatisticManager.Instance.GetRuntime<StatisticRuntimeAcquireFood>().GetFoodAcquireCount(food) > 0;
    }

    public static bool IsRevealed(StaticDataEnemy enemy)
    {
        if (StatisticManager.Instance.DebugStatistic)
            return true;

        // Enemies are revealed by their kill count, not by being seen.
        return StatisticManager.Instance.GetRuntime<StatisticRuntimeEnemy>().GetEnemyKillCount(enemy) > 0;
    }

    public static bool IsRevealed(StaticDataPerk perk)
    {
        if (StatisticManager.Instance.DebugStatistic)
            return true;

        return StatisticManager.Instance.GetRuntime<StatisticRuntimeAcquirePerk>().GetPerkAcquireCount(perk) > 0;
    }
}
