/*
 * Returns the camera's top-center point with x shifted randomly within ±RandomWidth / 2; a width
 * of 4 gives an offset in [-2, 2].
 */
using UnityEngine;

public class RlGetCurrentTopCenterPos : MonoBehaviour
{
    public float RandomWidth;

    public Vector2 GetPos()
    {
        Vector2 pos = CameraManager.Instance.GetCurrentTopCenterPos();

        float halfWidth = RandomWidth / 2;
        pos.x += Random.Range(-halfWidth, halfWidth);

        return pos;
    }
}
