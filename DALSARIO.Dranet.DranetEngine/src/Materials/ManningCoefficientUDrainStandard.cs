/*
 * Box-style composite Manning for a standard U drain. Value and serialization are inherited
 * unchanged, so it needs a drain castable to Box.
 */
namespace DALSARIO.Dranet.DranetEngine.Materials
{
	/// <summary>
	/// For U drain standard
	/// </summary>
	public class ManningCoefficientUDrainStandard : ManningCoefficientBox
	{
		public ManningCoefficientUDrainStandard() : this(CompositeManningEq.HortonEinstein, 0, 0, 0)
		{ }

		public ManningCoefficientUDrainStandard(CompositeManningEq equation, double nLeftHeight, double nBasement, double nRightHeight) : base(equation, nLeftHeight, nBasement, nRightHeight)
		{
		}
	}
}
