using UnityEngine;

namespace SpriteTrail
{
	/// <summary>
	/// Decides when a trail element should be spawned. Time will spawn an element every spawn interval and FrameCount will
	/// spawn an element every x frame.
	/// </summary>
	public enum TrailElementSpawnCondition
	{
		/// <summary>
		/// Distance is 2 and is not covered by the summary above.
		/// </summary>
		Time,
		FrameCount,
		Distance
	}

	/// <summary>
	/// Decides how long a trail element should last. Based on Time it will destroy the element after time runs out while
	/// Element Count allows the trail to contain a maximum of x elements before destroying the oldest element.
	/// </summary>
	public enum TrailElementDurationCondition
	{
		Time,
		ElementCount
	}

	/// <summary>
	/// This enum shares names with the deactivation enum but not values. VelocityMagnitude is 2
	/// here and 1 there, so never cast between them.
	/// </summary>
	public enum TrailActivationCondition
	{
		AlwaysEnabled,
		Manual,
		VelocityMagnitude
	}

	public enum TrailDeactivationCondition
	{
		/// <summary>
		/// Manual is 0 here, while AlwaysEnabled is 0 in activation.
		/// </summary>
		Manual,
		VelocityMagnitude,
		Time
	}
	
}
