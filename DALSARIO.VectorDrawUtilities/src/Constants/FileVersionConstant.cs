/*
 * Numbers the selectable file versions in ascending order, from Default 0 to CAD2013 7.
 */
namespace DALSARIO.VectorDrawUtilities.Constants
{
	public enum FileVersionConstant 
			{	Default		= 0,
				CADDefault	= 1,
				CAD12		= 2,
				CAD14		= 3,
				CAD2000		= 4,
				CAD2004		= 5,
				CAD2007     = 6,
				CAD2013     = 7,
			};
}
