/*
 * Codes the working space as model 0 or paper 1.
 */
namespace DALSARIO.VectorDrawUtilities.Constants
{
	public enum SpaceModeConstant
				{	Model	= 0,
					paper	= 1
				};
}
