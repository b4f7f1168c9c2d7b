/*
 * Perk categories with explicit values: Tavern is 0, the rest 3 to 7, and no member is 1 or 2.
 */
namespace ALRARO.VeldaRia
{
	public enum PerkType
	{
		Tavern,
		Tree = 4,
		Item = 3,
		Costume = 5,
		Can = 6,
		Ult = 7
	}
}
