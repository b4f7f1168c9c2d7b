/*
 * Clips a 2D movement step against colliders on GroundLayer by casting evenly spaced rays from an
 * axis-aligned box inset by ShellRadius, and records which sides touched. UpdateBounds must run
 * first, because it computes the corner points and ray spacing that the casts read. Raycast clears
 * the four contact flags, then shortens the x part of the displacement and after that the y part,
 * each in place. Each axis keeps the nearest hit found by any of its rays.
 */
using System;
using UnityEngine;

[Serializable]
public class PlatformerRaycaster
{
    public float ShellRadius = 0.05f;
    public int HorizontalRayCount = 4;
    public int VerticalRayCount = 4;

    public LayerMask GroundLayer;

    public bool ContactTop;
    public bool ContactBottom;
    public bool ContactLeft;
    public bool ContactRight;


    private float _horizontalRaySpacing;
    private float _verticalRaySpacing;


    private Vector2 _topLeft;
    private Vector2 _topRight;
    private Vector2 _bottomLeft;
    private Vector2 _bottomRight;
    private Vector2 _center;
    private Vector2 _extents;

    public void UpdateBounds(Bounds bounds)
    {
        _center = bounds.center;
        _extents = bounds.extents;
        // Every corner is pulled ShellRadius inside the box so that rays start just within the
        // collider's edge.
        _topLeft = new Vector2(_center.x - _extents.x + ShellRadius, _center.y + _extents.y - ShellRadius);
        _topRight = new Vector2(_center.x + _extents.x - ShellRadius, _center.y + _extents.y - ShellRadius);
        _bottomLeft = new Vector2(_center.x - _extents.x + ShellRadius, _center.y - _extents.y + ShellRadius);
        _bottomRight = new Vector2(_center.x + _extents.x - ShellRadius, _center.y - _extents.y + ShellRadius);
        // The rays are spread evenly over the inset height, so the first and last rays sit on the
        // inset corners. For example, extents.y 0.5, ShellRadius 0.05 and four rays give 0.9 / 3 =
        // 0.3 between rays. A single ray gets spacing 0 and starts at the corner.
        _horizontalRaySpacing = HorizontalRayCount > 1 ? (_extents.y - ShellRadius) * 2 / (HorizontalRayCount - 1) : 0;
        _verticalRaySpacing = VerticalRayCount > 1 ? (_extents.x - ShellRadius) * 2 / (VerticalRayCount - 1) : 0;
    }

    public void Raycast(ref Vector2 displacement)
    {
        // The flags are cleared on every call, so they only describe the most recent step.
        ContactBottom = ContactLeft = ContactRight = ContactTop = false;

        // Horizontal runs before vertical. The vertical rays still start from the stored bounds,
        // which are not moved by the x displacement just found.
        HorizontalRaycast(ref displacement.x);
        VerticalRaycast(ref displacement.y);
    }

    private void VerticalRaycast(ref float deltaY)
    {
        // A positive deltaY returns here, so upward movement is passed through unchanged and only
        // downward movement is cast.
        if (deltaY > 0)
            return;
        if (Mathf.Abs(deltaY) < Mathf.Epsilon)
            return;
        var rayDirection = Mathf.Sign(deltaY);
        var rayOrigin = rayDirection > 0 ? _topLeft : _bottomLeft;
        // The ray is lengthened by ShellRadius to make up for the inset origin. The hit distance
        // has that same amount taken off below.
        var totalDistance = Mathf.Abs(deltaY) + ShellRadius;
        var rayDirectionVec = Vector2.up * rayDirection;
        for (var i = 0; i < VerticalRayCount; i++)
        {
            var origin = rayOrigin + Vector2.right * i * _verticalRaySpacing;
            Debug.DrawRay(origin, rayDirectionVec * totalDistance, Color.green);
            var hit = Physics2D.Raycast(origin, rayDirectionVec, totalDistance, GroundLayer);
            if (hit)
            {
                var distance = hit.distance - ShellRadius;
                // deltaY shrinks whenever a nearer hit is found, so later rays only win with a
                // still shorter distance. For example, deltaY -0.3 with a hit at 0.2 gives
                // distance 0.15 and a new deltaY of -0.15.
                if (distance < Mathf.Abs(deltaY))
                {
                    if (rayDirection > 0)
                        ContactTop = true;
                    else
                        ContactBottom = true;
                    deltaY = distance * rayDirection;
                }
            }
        }
    }

    private void HorizontalRaycast(ref float deltaX)
    {
        if (Mathf.Abs(deltaX) < Mathf.Epsilon)
            return;
        var rayDirection = Mathf.Sign(deltaX);
        var rayOrigin = rayDirection > 0 ? _topRight : _topLeft;
        var totalDistance = Mathf.Abs(deltaX) + ShellRadius;
        var rayDirectionVec = Vector2.right * rayDirection;
        for (var i = 0; i < HorizontalRayCount; i++)
        {
            // The rays start at the top corner on the side of travel and step downward by the
            // spacing.
            var origin = rayOrigin + Vector2.down * i * _horizontalRaySpacing;
            Debug.DrawRay(origin, rayDirectionVec * totalDistance, Color.green);
            var hit = Physics2D.Raycast(origin, rayDirectionVec, totalDistance, GroundLayer);
            if (hit)
            {
                var distance = hit.distance - ShellRadius;
                // The same nearest-hit rule applies here. totalDistance is not reduced, so every
                // ray still casts the full length.
                if (distance < Mathf.Abs(deltaX))
                {
                    if (rayDirection > 0)
                        ContactRight = true;
                    else
                        ContactLeft = true;
                    deltaX = distance * rayDirection;
                }
            }
        }
    }
}
