using UnityEngine;
using UnityEngine.InputSystem;

namespace Start
{
    /// <summary>
    /// A click on an object that the game picks by its Collider2D under the mouse's world position (the
    /// route map's nodes) rather than by UI click handlers: the mouse moves onto the collider's centre,
    /// as seen by the main camera, and the left button is pressed for the next frame.
    /// </summary>
    public static class Pointer
    {
        public static bool ClickCollider(string objectName)
        {
            Collider2D target = null;
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (c.gameObject.name == objectName)
                {
                    target = c;
                }
            }
            Camera cam = CameraManager.Instance ? CameraManager.Instance.MainCam : null;
            if (!target || !cam)
            {
                return false;
            }
            Vector3 screen = cam.WorldToScreenPoint(target.bounds.center);
            InputFeed.MoveMouse(screen);
            InputFeed.Press("LeftButton");
            return true;
        }
    }
}
