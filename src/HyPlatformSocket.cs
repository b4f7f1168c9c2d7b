/// <summary>
/// Socket keys of the platforms that spawn rules ask the socket manager for.
/// </summary>
public static class HyPlatformSocket
{
    public const string key_OnPlatform = "OnPlatform";
}
