/*
 * Declares two empty marker attributes for tagging serialized fields.
 */
using UnityEngine;

namespace SpriteTrail
{
    public sealed class SortingLayerAttribute : PropertyAttribute { }
    public sealed class LayerAttribute : PropertyAttribute { }
}
