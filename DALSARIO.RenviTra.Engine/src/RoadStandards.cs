/*
 * Wraps an IStandardsDefinition. The standards, radius, RSC length, K, grade and road-width
 * providers are read through to it on every access, while superelevation defaults, grade limits
 * and the table standard are local settable values. The constructor sets rural and urban maximum
 * superelevation rates of 0.1 and 0.06 and the SixPercent table. DefaultMinGrade and
 * DefaultMaxGrade stay 0 until assigned.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using DALSARIO.Geometry;
using DALSARIO.RenviTra.Engine.Standards;
using DALSARIO.RenviTra.Engine;
using DALSARIO.Parameters.Road;

namespace DALSARIO.RenviTra.Engine
{
    public class RoadStandards : IRoadStandards
    {
        private DALSARIO.RenviTra.Engine.Standards.IStandardsDefinition _standards;
        
        /// <summary>
        /// Handlers are neither stored nor raised, so subscribing has no effect.
        /// </summary>
        public event EventHandler LocationChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        public ITerrainTypeProvider TerrainList
        {
            get; private set;
        } = new BasicTerrainTypeProvider();

        /// <summary>
        /// The argument is not checked; with null, every pass-through getter throws
        /// NullReferenceException when read.
        /// </summary>
        public RoadStandards(Standards.IStandardsDefinition standards)
        {
            _standards = standards;
            loadDefault();
        }

        private void loadDefault()
        {
            DefaultRuralMaxSuperelevationRate = 0.1;
            DefaultUrbanMaxSuperelevationRate = 0.06;
            SuperETableStandards = SuperETableStandards.SixPercent;
        }

        public DALSARIO.RenviTra.Engine.Standards.IDesignStandards StandardsProvider
        {
            get { return _standards.StandardsProvider; }
        }
        /// <summary>
        /// Only Rural gets the rural rate; every other location type gets the urban rate.
        /// </summary>
        public double DefaultMaxSuperelevationRate(TypeOfLocation locationType)
        {
            if (locationType == TypeOfLocation.Rural)
                return DefaultRuralMaxSuperelevationRate;
            return DefaultUrbanMaxSuperelevationRate;
        }

        public double DefaultRuralMaxSuperelevationRate
        {
            get;
            set;
        }
        public double DefaultUrbanMaxSuperelevationRate
        {
            get;
            set;
        }

        public SuperETableStandards SuperETableStandards
        {
            get;
            set;
        }

        public ICurveRoadRadius MinRadiusCalc
        {
            get{ return _standards.MinRadiusCalc; }
        }

        public IRSCSuperevelationTableFactory MinLengthRSCCalc
        {
            get { return _standards.MinLengthRSCCalc; }
        }

        public IMinKLookup MinKProvider
        {
            get { return _standards.MinKProvider; }
        }

        public IVertRoadGrade GradeProvider
        {
            get { return _standards.GradeProvider; }
        }

        public double DefaultMinGrade
        {
            get;
            set;
        }
        public double DefaultMaxGrade
        {
            get;
            set;
        }

        public IRoadWidthProvider RoadWidthProvider
        {
            get { return _standards.RoadWidthProvider; }
        }
    }
}
