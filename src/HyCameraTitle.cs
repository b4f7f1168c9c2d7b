/*
 * Adds a parallax drift to the title camera while it is a live child of its parent mixing camera.
 * The mouse position is normalized to the screen, clamped, and remapped to -1..1 per axis. The
 * camera eases toward its starting position offset by up to one unit.
 */
using EvroVel.Tool;
using Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;

public class HyCameraTitle : MonoBehaviour
{
    private CinemachineVirtualCameraBase _cam;
    private Vector2 _titleCamStartPos;
    private CinemachineMixingCamera _parentMixing;

    private void Awake()
    {
        _cam = GetComponent<CinemachineVirtualCameraBase>();
        var t = transform;
        _parentMixing = t.parent.GetComponent<CinemachineMixingCamera>();
        // The start position is captured once, so offsets never accumulate.
        _titleCamStartPos = t.position;
    }

    private void Update()
    {
        var isLive = _parentMixing.IsLiveChild(_cam);
        if (isLive)
        {
            var mousePosition = Mouse.current.position.ReadValue();
            var xRaw = mousePosition.x / Screen.width;
            var yRaw = mousePosition.y / Screen.height;
            var xClamp01 = Mathf.Clamp01(xRaw);
            var yClamp01 = Mathf.Clamp01(yRaw);
            // For example, a mouse at 75% of the screen width gives 0.75, which remaps to 0.5.
            var xRemap = Utility.Remap(xClamp01, 0, 1, -1, 1);
            var yRemap = Utility.Remap(yClamp01, 0, 1, -1, 1);
            var v = new Vector2(xRemap, yRemap);

            Vector3 targetPos = _titleCamStartPos + v * 1f;
            targetPos.z = transform.position.z;
            // The lerp factor is 3*deltaTime; at 60 fps that closes about 5% of the remaining gap
            // each frame.
            transform.position = Vector3.Lerp(transform.position, targetPos, 3 * Time.deltaTime);
        }
    }
    
}
