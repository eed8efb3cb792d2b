using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.RenviTra.Engine.Standards;

namespace DALSARIO.RenviTra.Engine
{
  /// <summary>
  /// Defines horizontal curve contract
  /// </summary>
  public interface IRoadSpec: INamedEntity
  {
      /// <summary>
      /// Two design type: Parabola or Triangle
      /// </summary>
      DesignType Design { get; }

      /// <summary>
      /// Type of location
      /// </summary>
      TypeOfLocation LocationType { get; set; }

      /// <summary>
      /// Design standard ID
      /// </summary>
      string DesignStandardID { get; set; }

      /// <summary>
      /// Road category
      /// </summary>
      RoadCategory Category { get; set; }

        /// <summary>
        /// Terrain Type
        /// </summary>
        AreaTerrainType TerrainType { get; set; }

        /// <summary>
        /// Design speed of road
        /// </summary>
        int UserDesignSpeed { get; set; }

      /// <summary>
      /// True for a curve;
      /// </summary>
      bool IsCurve { get; }

        /// Length of element
        double Length { get; }
    }

    /// <summary>
    /// Defines a road standards contract
    /// </summary>
    /// We bundle some inter-related classes from our design standard
    public interface IRoadStandards
    {
        /// <summary>
        ///  Frequently used article from the design standard that lays down the geometric standard
        /// </summary>
        IDesignStandards StandardsProvider { get; }

        /// <summary>
        /// Gets default maximum superelevation rate parameter
        /// </summary>
        /// <param name="LocationType">Type of location</param>
        /// <returns></returns>
        double DefaultMaxSuperelevationRate(TypeOfLocation LocationType);

      /// <summary>
      /// Terrain types
      /// </summary>
      ITerrainTypeProvider TerrainList { get; }

      /// <summary>
      /// Get the minimum radius
      /// </summary>
      ICurveRoadRadius MinRadiusCalc { get; }

      /// <summary>
      /// Get the minimum Radius List
      /// </summary>
      IRSCSuperevelationTableFactory MinLengthRSCCalc { get; }

      /// <summary>
      /// Get the minimum K-value
      /// </summary>
      IMinKLookup MinKProvider { get; }

      /// <summary>
      /// Vertical Grade
      /// </summary>
      IVertRoadGrade GradeProvider { get; }

        /// <summary>
        /// Default minimum roadway gradient
        /// </summary>
        double DefaultMinGrade { get; set; }

        /// <summary>
        /// Default roadway gradient
        /// </summary>
        double DefaultMaxGrade { get; set; }

        /// <summary>
        /// Compute default cross fall
        /// </summary>
        DALSARIO.Parameters.Road.SuperETableStandards SuperETableStandards { get; set; }

      /// <summary>
      /// Road and  shoulder width provider
      /// </summary>
      IRoadWidthProvider RoadWidthProvider { get; }
  }


}
