namespace HutongGames.PlayMaker
{
    /// <summary>
    /// Unity stores serialized enums as integers, so reordering these members changes which button
    /// saved data refers to. Buttons are named by position so one mapping fits every pad layout.
    /// </summary>
    [System.Serializable]
    public enum GamepadButton
    {
        // Buttons.
        ButtonNorth, //< e.g. Button Y on XBox pad, Triangle on PSX PAD, Button X on Wii classic pad
        ButtonEast, //< e.g. Button B on XBox pad, Circle on PSX PAD, Button A on Wii classic pad
        ButtonWest, //< e.g. Button X on XBox pad, Square on PSX PAD, Button Y on Wii classic pad
        ButtonSouth, //< e.g. Button A on XBox pad, Cross on PSX PAD, Button B on Wii classic pad
        LeftTrigger, //< Left trigger (digital)
        RightTrigger, //< Right trigger (digital)
        LeftShoulder, //< Left shoulder (digital)
        RightShoulder, //< Right shoulder (digital)
        SelectButton, //< e.g. Back button on XBox pad, Select button on PSX pad, Minus button on Wii classic pad
        StartButton //< e.g. Start button on XBox pad, Start button on PSX pad, Plus button on Wii classic pad
    }
}
