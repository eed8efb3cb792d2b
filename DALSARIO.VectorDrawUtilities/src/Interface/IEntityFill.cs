using DALSARIO.VectorDrawUtilities.Constants;
using System.Drawing;
using DALSARIO.VectorDrawUtilities.Entity;

namespace DALSARIO.VectorDrawUtilities.Interface
{
	public interface IEntityFill
	{
        /// <summary>
        /// The two colors are get-only here. Only fill mode, hatch settings and transparency can be
        /// set through this contract.
        /// </summary>
        Color BackSystemColor
        {
            get;
        }
        Color FillSystemColor
		{
			get;
		}
		/// <summary>
		/// FillModeConstant
		/// </summary>
		FillModeConstant FillMode
		{
			get;
			set;
		}
		/// <summary>
		/// Angle
		/// </summary>
		double HatchAngle
		{
			get;
			set;
		}
		/// <summary>
		/// Gets/Sets the BlockName of PatternHatch. Use BuiltInHatchBlock for built in hatching
		/// </summary>
		string HatchBlock
		{
			get;
			set;
		}
		/// <summary>
		/// The pattern goes through VHatchPattern, a separate type from both the HatchBlock string
		/// and the HatchPattern enum.
		/// </summary>
		VHatchPattern GetHatchPattern();
		/// <param name="pattern"></param>
		void SetHatchPattern(VHatchPattern pattern);
		/// <summary>
		/// Scale
		/// </summary>
		double HatchScale
		{
			get;
			set;
		}
		/// <summary>
		/// SolidFillTransparency
		/// </summary>
		int SolidFillTransparency
		{
			get;
			set;
		}
	}
}
