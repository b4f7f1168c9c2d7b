/*
 * Declares a delegate type for handlers that take one HitHurtEventData and return nothing.
 */
using UnityEngine;

namespace ALRARO.VeldaRia
{
	public delegate void HurtEvent(HitHurtEventData eventData);
}
