/*
 * Surface kinds numbered 0 to 5 in declaration order, with Null as 0.
 */
namespace ALRARO.VeldaRia
{
	public enum BoxSurfaceType
	{
		Null,
		Metal,
		Wood,
		Flesh,
		Ground,
		Air
	}
}
