/*
 * Declares the schema types for the rainfall module: a coast-side enum, a read-only location
 * description, and a serialisable rainfall result.
 */
namespace DALSARIO.PondCAD.Engine.IDF
{
	#region Schemas
	public enum LocationSide
	{
		Undetermined,
		WestCoast,
		EastCoast
	}
	public interface IFCDetail
	{
		string Location { get; }
		string State { get; }
		string DisplayString { get; }
		/// <summary>
		/// This is an integer index kept alongside the text fields, and its base and range are not
		/// fixed here.
		/// </summary>
		int LocationIndex { get; }
	}
	public interface IIDFOutput:DALSARIO.Utilities.Interface.IMESSerialize
	{
		double AvgRainfallIntensity { get; }
		double AvgRainfallDepth { get; }
		bool IncludeArealReductionFactor { get; }
		double ArealReductionFactor { get; }
		double EffectiveRainfallIntensity { get; }
		double EffectiveRainfallDepth { get; }
	}
	#endregion Schemas
}
