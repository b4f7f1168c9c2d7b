// Stand-in for plain value enums of UnityEngine (Unity engine): same members and numbers as Unity's.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public enum CursorLockMode
    {
        None = 0,
        Locked = 1,
        Confined = 2
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        MaximizedWindow = 2,
        Windowed = 3
    }

    public enum SimulationMode2D
    {
        FixedUpdate = 0,
        Update = 1,
        Script = 2
    }
}
