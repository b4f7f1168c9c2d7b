/*
 * Casts a short ray down from a socket each tick and pulls the vertical speed down only when that
 * ray finds no ground.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
	public class GravityPhysics : MonoBehaviour
	{
		[SerializeField] private Transform RaycastSocket;
		[SerializeField] private float Gravity = -30f;
		[SerializeField] private float RaycastDistance = 0.1f;
		/// <summary>
		/// Only physics layer 8 counts as ground for the raycast.
		/// </summary>
		private const int LayerMask = 1 << 8;

		public float GetGravity()
		{
			return Gravity;
		}

		/// <summary>
		/// Apply gravity, if on ground, return true
		/// </summary>
		public bool Tick(ref float spdY, float deltaTime)
		{
			// On a hit, spdY is left unchanged, so landing does not zero the speed.
			if (Physics2D.Raycast((Vector2)RaycastSocket.position, Vector2.down, RaycastDistance, LayerMask))
			{
				return true;
			}
			else
			{
				// Falling
				spdY = spdY + Gravity * deltaTime;
				return false;
			}
		}
	}
}
