using System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Start
{
    /// <summary>
    /// The start's "aim NAME" command: puts the mouse on the screen point of the named object in the
    /// world, as a player points the mouse at an enemy.
    /// </summary>
    public static class Aim
    {
        public static void At(string objectName)
        {
            GameObject target = GameObject.Find(objectName);
            if (!target || !Camera.main)
            {
                throw new ArgumentException("nothing to aim at: " + objectName);
            }
            InputFeed.MoveMouse(Camera.main.WorldToScreenPoint(target.transform.position));
        }
    }
}
