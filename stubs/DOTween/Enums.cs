// Stand-in for DOTween's enums and delegates (DG.Tweening): ease types, loop types, rotate mode, callbacks.
namespace DG.Tweening
{
    /// <summary>
    /// Fewer values than DOTween's Ease, which goes on to the Quint, Expo, Circ, Elastic, Back,
    /// Bounce and Flash eases.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        InOutQuart,
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
    }

    public enum RotateMode
    {
        Fast,
    }

    public enum AxisConstraint
    {
        None = 0,
        X = 2,
        Y = 4,
        Z = 8,
    }

    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
    }

    public struct VectorOptions
    {
        internal AxisConstraint axisConstraint;
        internal bool snapping;
    }

    public struct ColorOptions
    {
        internal bool alphaOnly;
    }

    public struct QuaternionOptions
    {
        internal RotateMode rotateMode;
    }
}
