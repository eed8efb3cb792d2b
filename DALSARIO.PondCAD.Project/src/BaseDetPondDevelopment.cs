using DALSARIO.DraNet.Data;
using DALSARIO.Parameters;
using DALSARIO.PondCAD.Engine;
using DALSARIO.PondCAD.Engine.DetPond;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALSARIO.PondCAD.Project
{
    /// <summary>
    /// Detention pond development approach
    /// </summary>
    public abstract class BaseDetPondDevelopment : IOutputResettable, IMESSerialize
    {
        protected IDetPondProject _parent;
        protected InflowHydrograph _graphMinor;
        protected InflowHydrograph _graphMajor;

        public double MinorPeakFlow { get; set; }

        public double MajorPeakFlow { get; set; }

        public SubcatchmentAreaProvider SubAreaProvider { get; set; }


        public InflowHydrograph GetHydrographForMinorDesign()
        {
            return _graphMinor;
        }

        public InflowHydrograph GetHydrographForMajorDesign()
        {
            return _graphMajor;
        }
        /// <summary>
        /// rounded Tc for minor and major design
        /// </summary>
        public double _roundedTc = 5d;


        protected BaseDetPondDevelopment(IDetPondProject parent, bool setAllPerviousToZero)
        {
            _parent = parent;
            SubAreaProvider = new SubcatchmentAreaProvider(setAllPerviousToZero);
        }

        private double[] GetIDFCoefficient(StormDesignType stormDesignType)
        {
            double[] coeff;
            switch (stormDesignType)
            {
                case StormDesignType.Minor:
                    coeff = new double[]
                    {
                        _parent.Coeff_aMinor ,
                        _parent.Coeff_bMinor,
                        _parent.Coeff_cMinor,
                        _parent.Coeff_dMinor
                    };
                    break;
                case StormDesignType.Major:
                    coeff = new double[]
                    {
                     _parent.Coeff_aMajor,_parent.Coeff_bMajor,_parent.Coeff_cMajor,_parent.Coeff_dMajor
                    };
                    break;
                // Custom storms get all-zero coefficients here; only Minor and Major take them
                // from the parent, and any other type throws.
                case StormDesignType.Secondary:
                    coeff = new double[]
                    {
                        0,0,0,0
                    };
                    break;
                default:
                    throw new NotImplementedException();
            }
            return coeff;
        }

        protected InflowHydrograph InflowHydrographCreation(StormDesignType stormDesignType)
        {
            // ARI and coefficients come from the same storm type, so a hydrograph never mixes
            // minor and major parameters.
            ARIValues ari = _parent.GetARI(stormDesignType);
            double[] coeff = GetIDFCoefficient(stormDesignType);

            var graph = new InflowHydrograph(
                   RoundedTc,
                   _parent.Fd,
                   ari,
                   _parent.RainfallDepth,
                   _parent.State,
                   _parent.Location,
                   SubAreaProvider.GetPervious().ToArray(),
                   SubAreaProvider.GetImpervious().ToArray(),
                   _parent.ARI_FCProvider,
                   _parent.IDFParam.IncludeArealReductor)
            {
                Coefficients = coeff
            };
            return graph;
        }

        /// <summary>
        /// Get or set the same rounded Tc for minor and major design
        /// </summary>
        public double RoundedTc
        {
            get { return _roundedTc; }
            set
            {
                // Zero means "use the computed Tc": it falls back to TcComputed, which the derived
                // development supplies.
                if (value == 0)
                {
                    _roundedTc = InflowHydrograph.ApproxDuration(TcComputed);
                }
                else
                {
                    _roundedTc = InflowHydrograph.ApproxDuration(value);
                }
                // The area provider is updated with the rounded duration every time, so areas stay
                // in step with the Tc used to build both hydrographs.
                SubAreaProvider.Update(_roundedTc);
            }
        }


        /// <summary>
        /// is tC edited from the default approach, eg recognized in filesystem
        /// is used only for the EStormDetpondApproach.Single where the from the file system computed tc is used, and works as a trigger to check the processes in the upper approaches
        /// </summary>
        public virtual bool IsTcEdited => RoundedTc != InflowHydrograph.ApproxDuration(TcComputed);

        public abstract double TcComputed { get; }

        /// <summary>
        /// Uses .Value on a nullable, so this throws if no critical result exists for RoundedTc.
        /// </summary>
        public double InflowHydrographMajorTime => CriticalInflowResultMajor.Value.Time;

        public InflowHydrograph.MaxTcInflowMap? CriticalInflowResultMinor =>
            GetCriticalInflowResult2(_graphMinor, RoundedTc);

        public InflowHydrograph.MaxTcInflowMap? CriticalInflowResultMajor =>
            GetCriticalInflowResult2(_graphMajor, RoundedTc);




        /// <summary>
        /// depends on computation method see further SingleDetPondDevelpment and CAD57DetPondDevelopment
        /// compute Tc for storm event
        /// </summary>
        public virtual void ComputeTc()
        {

        }

        public virtual void ResetOutput()
        {
            // Graphs are nulled and peaks zeroed, but rounded Tc and the area provider are kept.
            _graphMinor = null;
            _graphMajor = null;
            MinorPeakFlow = 0;
            MajorPeakFlow = 0;
        }

        /// <summary>
        /// get the soil loss provider for detention pond development procedure
        /// </summary>
        public virtual ISoilLoss GetSoilLossProvider()
        {
            // Default soil loss for every development type unless a derived class overrides this.
            return new SimpleSoilLoss();
        }

        protected virtual void findMinorCriticalInflowResult()
        {
            // Throws if CriticalInflowResultMinor has no value; it must run after the minor graph
            // has been calculated.
            MinorPeakFlow = CriticalInflowResultMinor.Value.Inflow;
        }

        protected void findMajorCriticalInflowResult()
        {
            MajorPeakFlow = CriticalInflowResultMajor.Value.Inflow;
        }


        /// <summary>
        /// for special case synthetic storms can be overridden
        /// </summary>
        protected virtual void postInflowgraphCreationProcess()
        {
        }

        /// <summary>
        /// returns the key value paire for minor and major detention pond designs ascending ordered by duration locally maximum not overall mayimum
        /// </summary>
        public static KeyValuePair<double, InflowResult> GetCriticalInflowResult(InflowHydrograph infgraph,
            double tc)
        {
            // The boolean argument to the indexer is passed as true; a null result returns a
            // default pair with key 0 and a default InflowResult.
            var res = infgraph[tc, true];
            if (res == null)
            {
                return new KeyValuePair<double, InflowResult>();
            }
            // When several entries share the maximum inflow, the first one in the sequence's order
            // is taken.
            var inflowResult = res.Where(c => c.Inflow == res.Max(o => o.Inflow)).First();
            return new KeyValuePair<double, InflowResult>(tc, inflowResult);
        }

        /// <summary>
        /// returns the key value paire for the rounded tc the location critial inflow event.
        /// </summary>
        public static InflowHydrograph.MaxTcInflowMap GetCriticalInflowResult2(InflowHydrograph infgraph,
            double tc)
        {
            // A null map returns an empty MaxTcInflowMap; otherwise it is looked up by the exact
            // rounded tc, so tc must be a key of the map.
            var res = infgraph.GetCriticalInflows2();
            if (res == null)
            {
                return new InflowHydrograph.MaxTcInflowMap();
            }
            return res[tc];
        }

        /// <summary>
        /// batch calculation process, computes inflow for minor and major dessigns
        /// </summary>
        public void CalcInflowHydrograph()
        {
            // Minor is built and calculated before major, and both must be calculated before the
            // post-process hook and the peak searches, which read the calculated graphs.
            _graphMinor = InflowHydrographCreation(StormDesignType.Minor);
            _graphMinor.Calculate();

            _graphMajor = InflowHydrographCreation(StormDesignType.Major);
            _graphMajor.Calculate();

            postInflowgraphCreationProcess();

            findMinorCriticalInflowResult();
            findMajorCriticalInflowResult();
            // Marks the project progress after both peak flows are set, as the last step of the
            // batch run.
            _parent.ProjectProgress = ProjectStateEnum.InputChanged;
        }


        public bool IsCatchmentAreaTally()
        {
            return SubAreaProvider.Validate();
        }
        public virtual void Serialize(BinaryWriter writer)
        {
            // Format version written first; Deserialize switches on it, so any change to the field
            // order below needs a new version number and a matching reader.
            int version = 100;
            writer.Write(version);

            writer.Write(_roundedTc);

            //subAreaProvider must be serialized else you would need a _graphMinor._areaProvider serialization, graphics must be regenerated and it is more safe to serialize first subAreaProvider
            PondSerializerHelper.Serialize(writer, SubAreaProvider);

            writer.Write(MinorPeakFlow);
            writer.Write(MajorPeakFlow);
            IMESSerializeHelper.Write(writer, _graphMinor);
            IMESSerializeHelper.Write(writer, _graphMajor);

        }

        private void DeserializeVer100(BinaryReader reader)
        {
            // Assigned to the field, not through RoundedTc, so the stored value is not re-rounded
            // and SubAreaProvider.Update is not called during loading.
            _roundedTc = reader.ReadDouble();

            //subAreaProvider must be serialized else you would need a _graphMinor._areaProvider serialization, graphics must be regenerated and it is more safe to serialize first subAreaProvider
            SubAreaProvider = PondSerializerHelper.DeserializeSubCatchmentAreaProvider1(reader, _parent.State);

            MinorPeakFlow=reader.ReadDouble();
            MajorPeakFlow=reader.ReadDouble();
            _graphMinor=IMESSerializeHelper.Read<InflowHydrograph>(reader);
            _graphMajor=IMESSerializeHelper.Read<InflowHydrograph>(reader);
        }

        public virtual void Deserialize(BinaryReader reader)
        {
            // Only version 100 is read. Any other version restores nothing and only clears the
            // outputs, leaving Tc and the area provider at their current values.
            var version=reader.ReadInt32();
            switch (version)
            {
                case 100:
                    DeserializeVer100(reader);
                    break;
                default:
                    ResetOutput();
                    break;
            }
        }
    }
}
