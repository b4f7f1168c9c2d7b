/*
 * Draws a 100-unit gizmo ray along the object's local right axis.
 */
using UnityEngine;

public class RayController : MonoBehaviour
{
    void OnDrawGizmos()
    {
        var trans = transform;
        Gizmos.DrawRay(trans.position, trans.right * 100);
    }
}
