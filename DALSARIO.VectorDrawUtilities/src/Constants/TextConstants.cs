/*
 * Codes flags for text justification and text orientation.
 */
namespace DALSARIO.VectorDrawUtilities.Constants
{
	public enum TextHorizontalJustificationFlag 
					{	Left		= 0,
						Right		= 2,
						Centre		= 6,
						/// <summary>
						/// Aligned 103 and Fit 105 lie far above the other horizontal values.
						/// </summary>
						Aligned		= 103,
						Fit			= 105
					};

	public enum TextVerticalJustificationFlag 
					{	Top			= 0,
						Bottom		= 8,
						BaseLine	= 24,
						Centre		= 100
					};

	public enum TextOrientationFlag
					{	Standard		= 0,
						RtoL			= 2,
						UpsideDown		= 4,
						/// <summary>
						/// RtoL_UpsideDown 6 is the sum of RtoL 2 and UpsideDown 4.
						/// </summary>
						RtoL_UpsideDown	= 6
					};
}
