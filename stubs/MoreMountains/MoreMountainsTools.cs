// Stand-in for the MoreMountains.Tools namespace (More Mountains' tools): src only imports it, so a placeholder type makes the namespace exist.
namespace MoreMountains.Tools
{
    internal static class NamespacePlaceholder
    {
    }
}
