// Stand-in for the Panda BT namespace (Panda BT): src only imports it, so a placeholder type makes the namespace exist.
namespace Panda
{
    internal static class NamespacePlaceholder
    {
    }
}
