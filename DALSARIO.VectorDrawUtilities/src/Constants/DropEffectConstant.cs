/*
 * Codes drag-and-drop results as none 0, copy 1 and move 2.
 */
namespace DALSARIO.VectorDrawUtilities.Constants
{
    public enum DropEffectConstant
                {	None=0,
					Copy=1,
					Move=2
				}; 
}
