/// <summary>
/// Load order of the savers that HySaveSystem.RegisterSaver takes: lower values apply and
/// initialise first. Money, Wotou and the lobby tutorial use 0, locks 1, statistics and long bars
/// 2, the inventory 3.
/// </summary>
public static class SaverPriority
{
    /// <summary>
    /// Quest conditions read money, locks, long bars and statistics, so the quests load after all
    /// of those.
    /// </summary>
    public const int QuestSystem = 4;
}
