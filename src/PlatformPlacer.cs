/*
 * Places one randomly chosen PlatformGroup inside LocationBounds. It can drop the group onto
 * terrain below, replaces any earlier placement, and mirrors the placer depending on the group's
 * NeedFlip flag, which it then toggles.
 */
using UnityEngine;

public class PlatformPlacer : MonoBehaviour
{
    public PlatformGroup[] PlatformGroups;
    
    public bool SnapToTerrain;

    public Bounds LocationBounds = new Bounds(Vector3.zero, Vector2.one);

    private void OnDrawGizmos()
    {
        Gizmos.color = new Color(1f, 1f, 1f, 0.25f);
        Gizmos.DrawCube(transform.position + LocationBounds.center, LocationBounds.size);
    }

    public void Placement()
    {
        // With no groups configured, Placement leaves the existing children untouched.
        if (PlatformGroups == null || PlatformGroups.Length == 0) return;

        var group = RandomUtil.RandomPick(PlatformGroups);
        var thisTrans = transform;
        // The horizontal range shrinks by half the group's width so the group stays within the
        // bounds. For example, extents (5, 2) and Width 4 give (3, 2).
        var randomExtent = LocationBounds.extents - Vector3.right * group.Width / 2;
        var worldPoint = (Vector2) (thisTrans.position + LocationBounds.center
                                    + RandomUtil.RandomPointInRectangle(randomExtent));

        if (SnapToTerrain)
        {
            var mask = LayerMask.GetMask("NormalPlatform");
            var distance = 1000f;
            // The box cast starts 500 units above the point and sweeps 1000 down, with a box as
            // wide as the group, against NormalPlatform only; on a hit only y changes.
            var start = worldPoint + Vector2.up * distance / 2;
            var size = new Vector2(group.Width, 1f);
            var hit = Physics2D.BoxCast(start, size, 0, Vector2.down, distance, mask);
            if (hit)
            {
                worldPoint.y = hit.point.y;
            }
        }

        // Earlier placements are cleared first, so the placer holds exactly one group instance.
        GameObjectUtil.DestroyChildren(thisTrans);
        Instantiate(group, worldPoint, Quaternion.identity, thisTrans).RandomOffset();

        if (group.NeedFlip)
        {
            Debug.Log("平台翻转");
            // Set to -1 here; the else branch sets it back for later non-flipped placements.
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            Debug.Log("平台不翻转");
            transform.localScale = new Vector3(1, 1, 1);
        }

        // Toggles the flag on the prefab from the array, not on the new instance, so picking the
        // same group again gives the opposite flip.
        group.NeedFlip = !group.NeedFlip;
    }
}
