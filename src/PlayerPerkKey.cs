/// <summary>
/// Reward keys of the progress tiers that ProgressSystem.IsLocked takes, for the features that are
/// not perks.
/// </summary>
public static class PlayerPerkKey
{
    public const string CanStall = "CanStall";
}
