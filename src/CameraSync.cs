/*
 * Each LateUpdate, copies the target camera's position, rotation and orthographic size onto this
 * camera so both frame the same view.
 */
using UnityEngine;

public class CameraSync : MonoBehaviour
{
    public Camera TargetCamera;
    Camera _camera;
    private void Awake()
    {
        _camera = GetComponent<Camera>();
    }
    private void LateUpdate()
    {
        Transform self = transform;
        Transform other = TargetCamera.transform;
        self.position = other.position;
        self.rotation = other.rotation;
        _camera.orthographicSize = TargetCamera.orthographicSize;
    }
}
