using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.DetPond_MSMA2;
using DALSARIO.Utilities.Interface;
using static DALSARIO.PondCAD.Engine.DetPond_MSMA2.InflowHydrograph;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALSARIO.PondCAD.Project
{
    /// <summary>
    /// Contains infomation about Detention Pond, containing Inflow Hydrograph result, Peak flows, raintfall depths etc
    /// </summary>
    public abstract class BaseDetPondDevelopment_MSMA2_TimeArea: IOutputResettable, IMESSerialize
    {
        /// <summary>
        /// Computed Tc value (output from engine)
        /// </summary>
        public abstract double TcComputed { get; }

        /// <summary>
        /// Peak flow for the minor storm event
        /// </summary>
        public double MinorPeakFlow { get; set; }
        /// <summary>
        /// Peak flow for the major storm event
        /// </summary>
        public double MajorPeakFlow { get; set; }

        /// <summary>
        /// Contains subcatchment area for Pervious and Impervious
        /// </summary>
        public SubcatchmentAreaProvider SubAreaProvider { get; set; }

        public InflowHydrograph GetHydrographForMinorDesign() { return _graphMinor; }
        public InflowHydrograph GetHydrographForMajorDesign() { return _graphMajor; }
        public InflowHydrograph GetHydrographForSecondaryDesign() { return _graphSecondary; }

        protected IDetPondProject_MSMA2_TimeArea _parent;
        protected InflowHydrograph _graphMinor;

        protected InflowHydrograph _graphMajor;

        protected InflowHydrograph _graphSecondary;
        /// <summary>
        /// Returns a <see cref="StdDuration"/> instance
        /// This contains the finer duration values which is used to select/index
        /// the time/area values of the Subcatchments
        /// </summary>
        protected StdDuration StdDurationGet => StdDuration.StdDurationComputer(_parent.State);

        /// <summary>
        /// Tc round-upped value
        /// </summary>
        public double _roundedTc = 5.0;

        /// <summary>
        /// Detention Pond Development
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="setPerviousAllZero">Used by non catchment area service</param>
        public BaseDetPondDevelopment_MSMA2_TimeArea(IDetPondProject_MSMA2_TimeArea parent, bool setPerviousAllZero)
        {
            _parent = parent;
            // The provider is built from the parent's state duration table, so _parent must be
            // assigned before this line.
            SubAreaProvider = new SubcatchmentAreaProvider(StdDurationGet, setPerviousAllZero);
            // CCF is applied to every storm only when the project applies it to all study areas;
            // the flag is fixed at construction unless set later.
            IncludeCCF = parent.CCFApplicability == CCFApplicabilityEnum.ApplyToPrePost;
        }

        private double RainfallIntensity(ARIValues ariValues, Engine.IDF_MSMA2.IDFCoefficient coeff, double duration)
        {
            return DALSARIO.PondCAD.Engine.DetPond_MSMA2.InflowHydrograph.CalcRainfallIntensity(ariValues,
                coeff, _parent.CatchmentAreaKm2, _parent.State, _parent.Location, duration, _parent.IDFParam, IncludeCCF).EffectiveRainfallIntensity;
        }

        /// <summary>
        /// Derived from the project's CCF applicability setting
        /// </summary>
        public bool IncludeCCF { get; set; }

        protected double MinorRainfallItensity(double duration) => RainfallIntensity(_parent.ARIMinor, _parent.MinorIDFCoeff, duration);
        protected double MajorRainfallItensity(double duration) => RainfallIntensity(_parent.ARIMajor, _parent.MajorIDFCoeff, duration);
        
        public double SecondaryRainfallItensity(double duration) => RainfallIntensity(_parent.ARISecondary, _parent.SecondaryIDFCoeff, duration);

        protected InflowHydrograph InflowHydrographCreation(StormDesignType stormDesignType)
        {
            // ARI and IDF coefficients come from the parent for the given storm type, so changing
            // the parent's storm inputs requires recalculating.
            ARIValues ari = _parent.GetARI(stormDesignType);
            var idfCoeff = _parent.GetIDFCoefficient(stormDesignType);
            var graph = new InflowHydrograph(
                RoundedTc, ari, _parent.State, _parent.Location,
                SubAreaProvider.GetPervious().ToArray(), 
                SubAreaProvider.GetImpervious().ToArray(),
                _parent.region, _parent.IDFParam, IncludeCCF)
            {
                Coefficients = idfCoeff
            };
            return graph;
        }

        /// <summary>
        /// Round-Up computation based on the nearest 5-minute value.
        /// But if this value is set forcibly, it will use the value
        /// as the round-up value and do not round it. 
        /// i.e. The value if zero, it is rounded up automatically.
        /// <para>Computation and Rounding done by the Engine</para>
        /// </summary>
        public double RoundedTc
        {
            get
            {
                return _roundedTc;
            }
            set
            {
                // Zero means "not set by the user": the engine-computed Tc is snapped to a
                // standard duration instead. Any other value is also snapped, so a forced value
                // still lands on a standard duration.
                if (value == 0)
                {
                    _roundedTc = InflowHydrograph.ApproxDuration(StdDurationGet, TcComputed, false);
                    // The sub-area provider indexes time/area values by duration, so it must be
                    // refreshed whenever the rounded Tc changes or hydrographs would use stale
                    // areas.
                    SubAreaProvider.Update(StdDurationGet, _roundedTc);
                }
                else
                {
                    _roundedTc = InflowHydrograph.ApproxDuration(StdDurationGet, value, false);
                    SubAreaProvider.Update(StdDurationGet, _roundedTc);
                }
                    
            }
        }

        /// <summary>
        /// Is Tc value edited/overide by the user
        /// </summary>
        public virtual bool IsTcEdited
        {
            get
            {
                var approxTime = InflowHydrograph.ApproxDuration(StdDurationGet, TcComputed, false);

                // Compares the stored value against what the computed Tc would round to; a user
                // value that rounds to the same duration reads as not edited.
                return _roundedTc != approxTime;
            }
        }

        /// <summary>
        /// Inflow Hdrograph instance for the major desing
        /// </summary>
        public double InflowHydrographMajorTime
        {
            // Dereferences the graph through GetCriticalInflowResult2, so this throws if
            // CalcInflowHydrograph has not run or output was reset.
            get{ return CriticalInflowResultMajor.Value.Time; }
        }

        /// <summary>
        /// Inflow Hdrograph instance for the secondary desing
        /// </summary>
        public double InflowHydrographSecondaryTime
        {
            get { return CriticalInflowResultSecondary.Value.Time; }
        }

        /// <summary>
        /// Secondary Rainfall Depth
        /// </summary>
        public double SecondaryRainfallDepth
        {
            // Null until CalcInflowHydrograph runs or a version 101 file is loaded.
            get{ return _graphSecondary.IDFOutput.EffectiveRainfallDepth; }
        }

        /// <summary>
        /// Minor Rainfall Depth
        /// </summary>
        public double MinorRainfallDepth
        {
            get { return _graphMinor.IDFOutput.EffectiveRainfallDepth; }
        }

        /// <summary>
        /// Major Rainfall Depth
        /// </summary>
        public double MajorRainfallDepth
        {
            get { return _graphMajor.IDFOutput.EffectiveRainfallDepth; }
        }

        /// <summary>
        /// Peak flow (Critical Inflow Result) for minor stom at RoundedTc
        /// </summary>
        public MaxTcInflowMap? CriticalInflowResultMinor
        {
            get
            {
                return GetCriticalInflowResult2(_graphMinor, RoundedTc);
            }
        }
        /// <summary>
        /// Peak flow (Critical Inflowresult) for major stom at RoundedTc 
        /// </summary>
        public MaxTcInflowMap? CriticalInflowResultMajor
        {
            get { return GetCriticalInflowResult2(_graphMajor, RoundedTc); }
        }

        /// <summary>
        /// Peak flow (Critical Inflowresult) for secondary stom at RoundedTc 
        /// </summary>
        public MaxTcInflowMap? CriticalInflowResultSecondary
        {
            get { return GetCriticalInflowResult2(_graphSecondary, RoundedTc); }
        }



        /// <summary>
        /// Computes/recomputes time of concentration
        /// </summary>
        public virtual void ComputeTc()
        {
        }

        /// <summary>
        /// Clear output result
        /// </summary>
        public virtual void ResetOutput()
        {
            // The secondary graph is not cleared here, so it keeps the previous result after a
            // reset.
            _graphMinor = null;
            _graphMajor = null;
            MinorPeakFlow = 0;
            MajorPeakFlow = 0;
        }

        /// <summary>
        /// Provides Inflow Hydrograph for soil loss calculation
        /// </summary>
        /// <returns></returns>
        public virtual ISoilLoss GetSoilLossProvider()
        {
            return new SimpleSoilLoss();
        }        

        protected void findMinorCriticalInflowResult()
        {
            MinorPeakFlow = CriticalInflowResultMinor.Value.Inflow;
        }

        protected void findMajorCriticalInflowResult()
        {
            MajorPeakFlow = CriticalInflowResultMajor.Value.Inflow;
        }

        /// <summary>
        /// For adjustments after inflowgraph creations
        /// </summary>
        protected virtual void postInflowgraphCreationProcess()
        {
        }

        #region STATIC METHODS


        /// <summary>
        /// Get the critical inflow result based on the specific tc.
        /// This method uses the Tc as the key for the inflowgraph
        /// to get the critical inflow result.
        /// Usage: GetCriticalInflowResult(_inflowGraphMinor, DevelopTc);
        /// </summary>
        /// <param name="infgraph"></param>
        /// <param name="tc"></param>
        public static KeyValuePair<double, InflowResult> GetCriticalInflowResult(InflowHydrograph infgraph, double tc)
        {
            var result = infgraph[tc, true];
            if (result == null)
                return new KeyValuePair<double, InflowResult>();


            // Takes the first entry with the largest inflow, so ties resolve to the earliest in
            // the sequence. An empty non-null result throws here.
            var i = result.Where(c => c.Inflow == result.Max(o => o.Inflow)).First();

            return new KeyValuePair<double, InflowResult>(tc, i);
        }

        /// <summary>
        /// This method uses the Tc as the key for the inflowgraph
        /// to get the critical inflow result, using GetCriticalInflows2
        /// function.
        /// Usage: GetCriticalInflowResult2(_inflowGraphMinor, DevelopTc);
        /// </summary>
        /// <param name="infgraph"></param>
        /// <param name="tc"></param>
        /// <returns></returns>
        public static MaxTcInflowMap GetCriticalInflowResult2(InflowHydrograph infgraph, double tc)
        {
            var dict = infgraph.GetCriticalInflows2();
            if (dict == null)
                return new MaxTcInflowMap();

            // Tc is used as an exact double key; it must match a duration the graph holds, which
            // the rounding in RoundedTc is meant to ensure, or the indexer throws.
            return dict[tc];
        }
        #endregion
        /// <summary>
        /// Calculate the inflow hydrograph information
        /// </summary>
        public void CalcInflowHydrograph()
        {
            // Each graph is built from the current RoundedTc and sub-areas, so RoundedTc must be
            // set before this call.
            _graphMinor = InflowHydrographCreation(StormDesignType.Minor);
            _graphMinor.Calculate_TimeArea();
            _graphMajor = InflowHydrographCreation(StormDesignType.Major);
            _graphMajor.Calculate_TimeArea();
            _graphSecondary = InflowHydrographCreation(StormDesignType.Secondary);
            _graphSecondary.Calculate_TimeArea();

            // Runs after all three graphs exist and before peak flows are read, so subclass
            // adjustments are reflected in MinorPeakFlow and MajorPeakFlow.
            postInflowgraphCreationProcess();


            // Only minor and major peaks are cached in properties; the secondary peak is read on
            // demand through CriticalInflowResultSecondary.
            findMinorCriticalInflowResult();
            findMajorCriticalInflowResult();

        }

        /// <summary>
        /// Check whether the total catchment area if tally
        /// </summary>
        /// <returns></returns>
        public bool IsCatchmentAreaTally()
        {
            return SubAreaProvider.Validate();
        }

        /// <summary>
        /// Serialize to Binary
        /// 
        /// Version 1.0.1.0
        /// </summary>
        /// <param name="writer"></param>
        public virtual void Serialize(BinaryWriter writer)
        {
            // Bump this tag and add a matching DeserializeVerNNN case whenever the field order
            // below changes; the reader relies on the exact sequence.
            var ver = 101;
            writer.Write(ver);

            // Write order must match DeserializeVer100 followed by DeserializeVer101: Tc,
            // sub-areas, minor and major peak flows, then minor, major and secondary graphs.
            writer.Write(_roundedTc);
            PondSerializerHelper.Serialize(writer, SubAreaProvider);
            writer.Write(MinorPeakFlow);
            writer.Write(MajorPeakFlow);
            IMESSerializeHelper.Write(writer, _graphMinor);
            IMESSerializeHelper.Write(writer, _graphMajor);
            IMESSerializeHelper.Write(writer, _graphSecondary);
        }



        private void DeserializeVer100(BinaryReader reader)
        {
            // Assigns the backing field directly so the setter does not round again or push an
            // update into SubAreaProvider before that provider is itself read on the next line.
            _roundedTc = reader.ReadDouble();
            SubAreaProvider = PondSerializerHelper.DeserializeSubCatchmentAreaProvider2(reader, _parent.State);
            MinorPeakFlow = reader.ReadDouble();
            MajorPeakFlow = reader.ReadDouble();
            _graphMinor = IMESSerializeHelper.Read<InflowHydrograph>(reader);
            _graphMajor = IMESSerializeHelper.Read<InflowHydrograph>(reader);
        }

        /// <summary>
        /// New in version 1.0.1.0
        /// </summary>
        /// <param name="reader"></param>
        private void DeserializeVer101(BinaryReader reader)
        {
            // Version 101 is the version 100 layout followed by one extra graph, so the shared
            // prefix must be read first and in the same order.
            DeserializeVer100(reader);
            _graphSecondary = IMESSerializeHelper.Read<InflowHydrograph>(reader);
        }

        /// <summary>
        /// Deserialize from Binary
        /// Version 1.0.1.0: Add secondary graph
        /// </summary>
        /// <param name="reader"></param>
        public virtual void Deserialize(BinaryReader reader)
        {
            // Format version tag written by Serialize; 100 predates the secondary graph, 101 adds
            // it. Any other value leaves the stream unread past the tag and clears only the minor
            // and major results.
            var ver = reader.ReadInt32();
            switch(ver)
            {
                case 100:
                    DeserializeVer100(reader);
                    break;
                case 101:
                    DeserializeVer101(reader);
                    break;

                default:
                    ResetOutput();
                    break;
            }
  
        }          
    }
}
