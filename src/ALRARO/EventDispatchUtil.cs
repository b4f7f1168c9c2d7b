namespace ALRARO
{
    /// <summary>
    /// Imported with `using static` by HeatSystem; it holds nothing it uses.
    /// </summary>
    public static class EventDispatchUtil
    {
    }
}
