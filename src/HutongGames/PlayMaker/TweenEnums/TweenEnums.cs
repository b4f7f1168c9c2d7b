/*
 * Option sets for tween actions: where the target value comes from, tween direction, how UI
 * position, world position, scale and rotation targets are chosen, rotation interpolation, and
 * looping. Each enum numbers its members from 0 in declaration order, so an unset field of any of
 * these types holds the first member.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.TweenEnums
{
	public enum TargetValueOptions { CurrentValue, Offset, Value };
	public enum TweenDirection { To, From };
	public enum UiPositionOptions { CurrentPosition, Position, Offset, OffscreenTop, OffscreenBottom, OffscreenLeft, OffscreenRight, TargetGameObject };
	public enum PositionOptions { CurrentPosition, WorldPosition, LocalPosition, WorldOffset, LocalOffset, TargetGameObject };
	public enum ScaleOptions { CurrentScale, LocalScale, MultiplyScale, AddToScale, MatchGameObject };
	public enum RotationOptions { CurrentRotation, WorldRotation, LocalRotation, WorldOffsetRotation, LocalOffsetRotation, MatchGameObjectRotation };
	public enum RotationInterpolation { Spherical, Linear };
	public enum LoopType { None, Loop, PingPong };

}
