/*
 * Holds two stick vectors and four button flags as read-only inspector fields, plus a debug
 * toggle, for one actor's gamepad state.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.Serialization;

public class ActorComponentGamepad : MonoBehaviour
{   
    [Title("调试开关: J K L I + O P")]
    public bool DebugModeOn;
    [ReadOnly]
    public Vector2 LeftStick;
    [ReadOnly]
    public Vector2 RightStick;
    [ReadOnly]
    public bool Button0;
    [ReadOnly]
    public bool Button1;
    [ReadOnly]
    public bool Button2;
    [ReadOnly]
    public bool Button3;
}
