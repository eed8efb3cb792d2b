using System;
using DALSARIO.PondCAD.Engine;

namespace DALSARIO.PondCAD.Project
{
	/// <summary>
	/// Project type and project method indicator
	/// </summary>
	public class DetFacility
	{
		/// <summary>
		/// Target detention facility
		/// </summary>
		public DetentionFacilityType Type { get; set; }
		/// <summary>
		/// Properties specific for OSD
		/// </summary>
		public Parameters.PondCAD.OSD_MSMA2_Method OSD2Method { get; set; }
		/// <summary>
		/// Properties specific for Detention Pond
		/// </summary>
		public Parameters.PondCAD.DetMethod DetMethod { get; set; }
		/// <summary>
		/// Properties specific for Roof Water Harvest
		/// </summary>
		public Parameters.PondCAD.rwh_MSMA2_Method RWHMethod { get; set; }
	}

	/// <summary>
	/// Project resolver to choose project type by study object and method. 
	/// It also use to determine on which model to load 
	/// and also which drawing model to export
	/// </summary>
	public static class DetFacilityResolver
	{
		/// <summary>
		/// Resolve the project class
		/// </summary>
		/// <param name="project">Project object</param>
		/// <returns>Name of Project class</returns>
		public static string Resolve(IPMProject project)
		{
			return Utilities.Reflection.GetClassDescription.GetDescription(project.GetType());
		}

		/// <summary>
		/// Resolve the project class to be used
		/// </summary>
		/// <param name="detType">Type of detention Facility</param>
		/// <param name="idfParam">Idf project back up data</param>
		/// <param name="sedParam">Sediment basin project back up data</param>
		/// <param name="osdParam">Osd project back up data</param>
		/// <returns>Project class to load</returns>
		private static IPMProject ResolveMSMA1(DetentionFacilityType detType, Parameters.PondCAD.ParaIDF idfParam, Parameters.PondCAD.ParaSedBasin sedParam, Parameters.PondCAD.ParaOSD osdParam)
		{
			switch (detType)
			{
				case DetentionFacilityType.IDF: return new BaseIDFProject();
				case DetentionFacilityType.OSD: return new BaseOSDProject(osdParam);
				case DetentionFacilityType.RWH: return new BaseRWHProject();
				case DetentionFacilityType.SedBasin: return new SedBasinProject(sedParam);
				case DetentionFacilityType.Pond: return new DetPondProject(idfParam);
				default: throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Resolve the project class to be used
		/// </summary>
		/// <param name="detType">Type of detention Facility</param>
		/// <param name="modelOSD">Osd calculation method</param>
		/// <param name="methodDet">Detention pond calculation method</param>
		/// <param name="methodRWH">Roof water harvest calculation method</param>
		/// <param name="idfParam">Idf project back up data</param>
		/// <param name="sedParam">Sediment basin project back up data</param>
		/// <param name="osdParam">Osd project back up data</param>
		/// <returns>Project class to load</returns>
		private static IPMProject ResolveMSMA2(DetentionFacilityType detType, Parameters.PondCAD.OSD_MSMA2_Method modelOSD, Parameters.PondCAD.DetMethod methodDet, Parameters.PondCAD.rwh_MSMA2_Method methodRWH, Parameters.PondCAD.ParaIDF idfParam, Parameters.PondCAD.ParaSedBasin sedParam, Parameters.PondCAD.ParaOSD osdParam)
		{
			switch (detType)
			{
				case DetentionFacilityType.IDF: return new BaseIDFProject_MSMA2();

				#region OSD Subtype Check
				case DetentionFacilityType.OSD:
					switch (modelOSD)
				    {
                        case Parameters.PondCAD.OSD_MSMA2_Method._Swinburne_Method:
					        return new BaseOSDProject_MSMA2(idfParam, osdParam);
						case Parameters.PondCAD.OSD_MSMA2_Method._Simplified_Method:
							return new BaseOSDProject_MSMA2_SimplifiedMethod();
						default:
							throw new NotImplementedException();
					}
				#endregion OSD Subtype Check

				#region RWH Subtype Check
				case DetentionFacilityType.RWH:
					switch (methodRWH)
				    {
					    case Parameters.PondCAD.rwh_MSMA2_Method._Simplified_Method:
						    return new BaseRWHProject_MSMA2();
					    case Parameters.PondCAD.rwh_MSMA2_Method._Water_Balance_Method:
						    return new BaseRWHProject_MSMA2_WaterBalance();
						default:
							throw new NotImplementedException();
				    }
				#endregion RWH Subtype Check

				#region Sediment Basin Check
				case DetentionFacilityType.SedBasin:
					return new SedBasinProject_MSMA2(sedParam, idfParam);
				#endregion Sediment Basin Check

				#region Detention Pond Subtype Check
				case DetentionFacilityType.Pond:
					switch (methodDet)
				    {
					    case Parameters.PondCAD.DetMethod._Time_Area_Method:
						    return new DetPondProject_MSMA2_TimeArea(idfParam);
					    case Parameters.PondCAD.DetMethod._Rational_Method:
						    return new DetPondProject_MSMA2_Rational(idfParam);
						default:
							throw new NotImplementedException();
				    }
				#endregion Detention Pond Subtype Check
				default: throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Resolve the project class to be used
		/// </summary>
		/// <param name="detType">Type of detention Facility</param>
		/// <param name="msmaEd">Type of MSMA Edition</param>
		/// <param name="osdMethod">Osd calculation method</param>
		/// <param name="detMethod">Detention pond calculation method</param>
		/// <param name="rwhMethod">Roof water harvest calculation method</param>
		/// <param name="idfParam">Idf project back up data</param>
		/// <param name="sedParam">Sediment basin project back up data</param>
		/// <param name="osdParam">Osd project back up data</param>
		/// <returns>Project class to load</returns>
		public static IPMProject Resolve(DetentionFacilityType detType, Parameters.PondCAD.MSMA msmaEd, Parameters.PondCAD.OSD_MSMA2_Method osdMethod, Parameters.PondCAD.DetMethod detMethod, Parameters.PondCAD.rwh_MSMA2_Method rwhMethod, Parameters.PondCAD.ParaIDF idfParam, Parameters.PondCAD.ParaSedBasin sedParam, Parameters.PondCAD.ParaOSD osdParam)
		{
			switch (msmaEd)
			{
				case Parameters.PondCAD.MSMA._1st_Edition: return ResolveMSMA1(detType, idfParam, sedParam, osdParam);
				case Parameters.PondCAD.MSMA._2nd_Edition: return ResolveMSMA2(detType, osdMethod, detMethod, rwhMethod, idfParam, sedParam, osdParam);
				default: throw new NotImplementedException();
			}
		}
	}
}
