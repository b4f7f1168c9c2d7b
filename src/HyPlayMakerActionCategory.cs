/// <summary>
/// Holds three category name constants; the struct has no instance fields.
/// </summary>
public struct HyPlayMakerActionCategory
{
    public const string UI = "UI";
    public const string AI = "AI";
    public const string Common = "Common";
}
