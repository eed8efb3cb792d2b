/*
 * Declares the contracts for detention ponds: a serialisable provider of plan area, length and
 * width at a given level, and a soil-loss source.
 */
namespace DALSARIO.PondCAD.Engine.DetPond
{
	using DALSARIO.Utilities.Interface;
	#region Schemas
	public interface IPondAreaProvider : IMESSerialize
	{
		PondDetailingType PondType { get; }
		double PondDepth { get; set; }
		double PondInvertLevel { get; set; }

		double GetArea(double invLevel);
		double AreaLength(double invLevel);
		double AreaWidth(double invLevel);
	}
	public interface ISoilLoss
	{
		double InitialSoilLoss { get; }
		/// <summary>
		/// Takes any number of values, and the interface sets no count or meaning for them.
		/// </summary>
		double CalcProportionalLoss(params double[] value);
	}
	#endregion Schemas
}
