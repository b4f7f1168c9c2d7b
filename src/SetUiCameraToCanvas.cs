/*
 * On each enable, points this object's Canvas at the shared UI camera.
 */
using UnityEngine;

public class SetUiCameraToCanvas : MonoBehaviour
{
    private void OnEnable()
    {
        GetComponent<Canvas>().worldCamera = CameraManager.Instance.UiCam;
    }
}
