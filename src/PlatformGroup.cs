/*
 * Describes a platform arrangement: an overall Width and a set of child Targets that can each be
 * shifted at random inside their own Bounds. Editor gizmos show the group's width and each
 * Target's bounds box, and the placer reads NeedFlip to decide whether to mirror the group.
 */
using System;
using System.Linq;
using UnityEngine;

public class PlatformGroup : MonoBehaviour
{
    public float Width = 1f;


    public PlatformGroupOffset[] Offsets;

    [ReadOnly] public int SocketCount;

    /// <summary>
    /// An auto-property, so Unity does not serialize it; PlatformPlacer toggles it on the prefab
    /// reference between placements.
    /// </summary>
    public bool NeedFlip { get; set; }
    
    private void OnDrawGizmosSelected()
    {
        var point = transform.position;
        var h = 2f;
        var w = 10f;

        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(point + Vector3.left * w / 2, point + Vector3.right * w / 2);
        Gizmos.DrawLine(point + Vector3.up * h / 2, point + Vector3.down * h / 2);

        Gizmos.color = new Color(1f, 0f, 1f, 0.25f);
        Gizmos.DrawCube(point, new Vector3(Width, 1f));


        foreach (var offset in Offsets)
        {
            if (!offset.Target)
            {
                // A missing Target is skipped with a warning so the remaining gizmos still draw.
                Debug.LogWarning("需要指定 offset 的 Target");
                continue;
            }

            Gizmos.color = new Color(1f, 1f, 0f, 0.25f);
            var boundsCenter = offset.Target.position + offset.Bounds.center;
            var boundsSize = offset.Bounds.size;
            Gizmos.DrawCube(boundsCenter, boundsSize);
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireCube(boundsCenter, boundsSize);
        }
    }

    public void RandomOffset()
    {
        foreach (var offset in Offsets)
        {
            // The base is the Target's current world position plus Bounds.center, and the random
            // point is taken within Bounds.extents around it.
            var boundsCenter = offset.Target.position + offset.Bounds.center;
            offset.Target.position = boundsCenter + RandomUtil.RandomPointInRectangle(offset.Bounds.extents);
        }
    }

    private void CountSocket()
    {
        // GetComponentsInChildren without includeInactive counts only active transforms, the
        // group's own included, that are tagged SocketMarker.
        SocketCount = GetComponentsInChildren<Transform>().Count(trans => trans.gameObject.CompareTag("SocketMarker"));
    }
}

[Serializable]
public class PlatformGroupOffset
{
    public Transform Target;
    public Bounds Bounds;
}
