/*
 * Moves this object to a random spot inside OffsetBounds, measured from its parent's world
 * position. Adding the component stores its current local position as the bounds centre.
 */
using UnityEngine;

#region Math

using Vector3 = UnityEngine.Vector3;

#endregion

public class PlatformRandomOffset : MonoBehaviour
{
    public Bounds OffsetBounds = new Bounds(Vector3.zero, new Vector3(1, 1));

    /// <summary>
    /// Without a parent, the world origin is used as the base point.
    /// </summary>
    private Vector3 ParentPoint => !transform.parent ? Vector3.zero : transform.parent.position;

    private void OnDrawGizmos()
    {
        Gizmos.color = new Color(1f, 1f, 0f, 0.25f);
        var localPoint = ParentPoint + OffsetBounds.center;
        var localSize = OffsetBounds.size;
        Gizmos.DrawCube(localPoint, localSize);
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(localPoint, localSize);
    }

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor, so the anchor starts
    /// at the object's current local position.
    /// </summary>
    private void Reset()
    {
        SetAnchor();
    }

    private void SetAnchor()
    {
        OffsetBounds.center = transform.localPosition;
    }

    private void ResetPosition()
    {
        transform.localPosition = OffsetBounds.center;
    }


    public void RandomOffset()
    {
        var offset = RandomUtil.RandomPointInRectangle(OffsetBounds.extents);
        // The centre is added to the parent's world position, so it lands on the stored local
        // position only while the parent has no rotation or scale.
        transform.position = ParentPoint + OffsetBounds.center + offset;
    }
}
