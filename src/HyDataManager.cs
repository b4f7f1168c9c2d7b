/// <summary>
/// Imported with `using static` by the skill scripts; it holds nothing they use.
/// </summary>
public static class HyDataManager
{
}
