/*
 * Declares the calculator contracts for the OSD module (discharge, SSR, PSD and pond volume) and
 * the enums that select soil-condition graphs, land-type graphs and urban or rural values.
 */
namespace DALSARIO.PondCAD.Engine.OSD
{
	#region Schemas
	public interface IDischargeCalculator
	{
		double GetDischarge(double yIt, double coefficient1, double impervious, double coefficient2, double pervious);
	}
	public interface ISSRCalculator
	{
		string factor1 { get; }
		string factor2 { get; }
		string factor3 { get; }
		double Calculate(double psd, double totalCA, double I, double td);
		double c { get; }
		double d { get; }
		double Q { get; }
	}
	public interface IPSDCalculator
	{
		double Calculate(double tc, double tcs, double Qa, double Qp);
		double a { get; }
		double b { get; }
	}
	public interface IPondVolumeCalculator
	{
		double GetVolume();
		/// <summary>
		/// This method takes a required SSR and gives back a depth, while GetVolume takes no
		/// arguments and gives back a volume.
		/// </summary>
		double GetDepthOfWater(double requiredSsr);
		double[] Inputs { get; }
	}
	public enum SoilConditionGraphType
	{
		/// <summary>
		/// Numbering starts at 1, so a zero (default) value matches no named member.
		/// </summary>
		TypeA = 1,
		TypeB,
		TypeC,
		TypeD,
		TypeE,
		TypeF
	}
	public enum TypeOfLandGraphType
	{
		/// <summary>
		/// This enum also starts at 1, so zero is not a named graph.
		/// </summary>
		Graph1 = 1,
		Graph2,
		Graph3,
		Graph4,
		Graph5,
		Graph6,
		Graph7,
		Graph8
	}

	public enum RCCValues
	{
		Urban,
		Rural
	}
	#endregion Schemas
}
