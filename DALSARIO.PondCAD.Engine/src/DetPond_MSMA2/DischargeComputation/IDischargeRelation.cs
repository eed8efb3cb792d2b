/*
 * Declares a serialisable stage–discharge record and a generator that builds a list of records
 * from a pond invert level, a level step and an iteration count.
 */
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Engine.DetPond_MSMA2.DischargeComputation
{
	using DALSARIO.Utilities.Interface;

	public interface IDischargeRelation : IMESSerialize
	{
		double Stage { get; }
		double H { get; }
		double Q { get; }

		/// <summary>
		/// This is the only writable member of the record.
		/// </summary>
		double TotalDischarge { get; set; }
	}
	public interface IDischargeRelationGenerator
	{
		IList<IDischargeRelation> Generate(double pondInvLevel, double waterLevelIncrement, int iteration);
	}
}
