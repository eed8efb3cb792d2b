/*
 * Defines an east/west choice and a coast side whose default value is Undetermined.
 */
namespace DALSARIO.PondCAD.Engine.IDF_MSMA2
{
	public enum EastWestM
	{
		East,
		West
	}
	public enum LocationSide
	{
		Undetermined,
		WestCoast,
		EastCoast
	}
}
