/*
 * Runs in edit and play mode; each LateUpdate turns world up into this transform's local space,
 * drops z, normalizes it, and writes it to every "_Dir" vector property of the sibling
 * AlraroRenderDataSetter.
 */
using UnityEngine;

[ExecuteInEditMode]
[DisallowMultipleComponent]
public class SaiyanHelper : MonoBehaviour
{
    AlraroRenderDataSetter _setter;

    private void Awake()
    {
        _setter = GetComponent<AlraroRenderDataSetter>();
    }

    private void LateUpdate()
    {
        // Fetched again here because in edit mode LateUpdate can run while the reference is unset.
        if (!_setter)
        {
            _setter = GetComponent<AlraroRenderDataSetter>();
        }
        var dir = (Vector2)transform.InverseTransformVector(Vector2.up);
        foreach (var vec in _setter.VectorProperties)
        {
            if (vec.PropertyName == "_Dir")
            {
                vec.Value = dir.normalized;
            }
        }
    }
}
