using ALRARO.VeldaRia;

namespace Start
{
    /// <summary>
    /// The themes of the other bosses, each the last level of a run of its own (no run path offers
    /// it yet), and a debug start into each one's boss node (DaLeiHou's mountain: the mountain run's).
    /// </summary>
    public static partial class Data
    {
        static void FillBossRuns(HyTheme first)
        {
            var lhzl = Theme("Lhzl", Prefabs.LhzlTribe);
            DebugStarts["Lhzl"] = BossDebug("Lhzl", Run("Lhzl", first, lhzl));
            var sea = Theme("Sea", Prefabs.HaiKuiTribe);
            DebugStarts["HaiKui"] = BossDebug("HaiKui", Run("Sea", first, sea));
        }
    }
}
