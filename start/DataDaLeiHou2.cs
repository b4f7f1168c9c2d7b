using ALRARO.VeldaRia;

namespace Start
{
    /// <summary>
    /// The mountain path's second run (the table's Mountain2): the mountain's level, then a mountain
    /// level whose boss is DaLeiHouBoss2; and the debug start into that boss node.
    /// </summary>
    public static partial class Data
    {
        static HyRun Mountain2Run(HyTheme mountain)
        {
            var theme = Theme("Mountain", Prefabs.DaLeiHou2Tribe);
            theme.NormalCombatStagePrefabs = mountain.NormalCombatStagePrefabs;
            theme.BossAdventures.StagePrefab = mountain.BossAdventures.StagePrefab;
            theme.StrangeAdventures = mountain.StrangeAdventures;
            theme.StepDifficultyConfigGroup = mountain.StepDifficultyConfigGroup;
            var run = Run("Mountain2", mountain, theme);
            DebugStarts["DaLeiHou2"] = BossDebug("DaLeiHou2", run);
            return run;
        }
    }
}
