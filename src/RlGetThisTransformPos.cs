/*
 * Returns this object's world position as a Vector2, dropping the z coordinate.
 */
using UnityEngine;

public class RlGetThisTransformPos : MonoBehaviour
{
    public Vector2 GetPos()
    {
        return transform.position;
    }
}
