using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Start
{
    /// <summary>
    /// A click on an object that the game picks by its Collider2D under the mouse's world position (the
    /// run directory's and the route map's nodes) rather than by UI click handlers: the mouse moves onto
    /// the collider's centre as the main camera sees it, one frame passes, and the left button is
    /// pressed for the next frame. "NAME" is the newest such object of that name (a clone's "(Clone)"
    /// left out), "NAME N" the N-th in creation order, from 0.
    /// </summary>
    public static class Pointer
    {
        public static bool ClickCollider(string arg)
        {
            string[] parts = arg.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return false;
            }
            var found = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (c.gameObject.name == parts[0] || c.gameObject.name == parts[0] + "(Clone)")
                {
                    found.Add(c);
                }
            }
            int index = found.Count - 1;
            if (parts.Length > 1 && (!int.TryParse(parts[1], out index) || index < 0 || index >= found.Count))
            {
                return false;
            }
            Camera cam = CameraManager.Instance ? CameraManager.Instance.MainCam : null;
            if (found.Count == 0 || !cam)
            {
                return false;
            }
            InputFeed.MoveMouse(cam.WorldToScreenPoint(found[index].bounds.center));
            Engine.Run(1);
            InputFeed.Press("LeftButton");
            return true;
        }
    }
}
