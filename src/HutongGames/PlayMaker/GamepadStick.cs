namespace HutongGames.PlayMaker
{
    /// <summary>
    /// LeftStick is 0, so an unset field reads as LeftStick.
    /// </summary>
    [System.Serializable]
    public enum GamepadStick
    {
        LeftStick, //< A stick on the left side.
        RightStick, //< A stick on the right side.
        DPad //< Digital pad: really only useful for checking down events, use Value to get the best indication on the current direction.
    }
}
