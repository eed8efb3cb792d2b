/*
 * Box-style composite Manning for a DWF U drain. Every calculation and serialization step is
 * inherited, so Value needs a drain castable to Box.
 */
namespace DALSARIO.Dranet.DranetEngine.Materials
{
	/// <summary>
	/// For U drain DWF
	/// </summary>
	public class ManningCoefficientUDrainDWF : ManningCoefficientBox
	{
		public ManningCoefficientUDrainDWF() : this(CompositeManningEq.HortonEinstein, 0, 0, 0)
		{ }

		public ManningCoefficientUDrainDWF(CompositeManningEq equation, double nLeftHeight, double nBasement, double nRightHeight) : base(equation, nLeftHeight, nBasement, nRightHeight)
		{
		}
	}
}
