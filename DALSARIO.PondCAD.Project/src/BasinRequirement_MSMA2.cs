/*
 * Stores the inputs and computed sizing results for one sediment basin, worked out in two ways: a
 * dry case driven by time of concentration, and a wet case driven by design storm and site runoff
 * potential. Construction first derives the flow time from overland length, slope and roughness
 * through an engine calculator. The two calc methods then look up per-unit-catchment rates and
 * scale them by the parent's catchment area. Serialization writes a version tag followed by a
 * fixed field order, and copying delegates to a shared utility.
 */
using DALSARIO.Parameters.PondCAD;
using DALSARIO.PondCAD.Engine;
using System;
using System.IO;

namespace DALSARIO.PondCAD.Project
{
    public sealed class BasinRequirement_MSMA2 : BaseSedBasin_MSMA2, DALSARIO.Utilities.Interface.IMESSerialize, DALSARIO.Utilities.Interface.IMESCopy<BasinRequirement_MSMA2>
    {
        /// <summary>
        /// Initial duration only; the constructor's call to GetTimeConcentration replaces it before
        /// any caller can read it.
        /// </summary>
        internal double tc=5;
        internal double n = 0.015;
        internal bool nManual;
        /// <summary>
        /// The wet calc compares this text exactly, case included, against "Very High". Any other
        /// value, including this default, selects table row 0.
        /// </summary>
        internal string siteRunOffPotential = "Moderate to High";

        /// <summary>
        /// Fields named with an Area or AreaArea suffix hold per-unit-catchment rates, while those
        /// without are the rates multiplied by CatchmentArea. All of them stay NaN until the
        /// matching calc method runs.
        /// </summary>
        internal double areaAreaSurface = double.NaN;
        internal double areaAreaSurfaceWet = double.NaN;

        internal double areaSurface = double.NaN;
        internal double areaSurfaceWet = double.NaN;


        internal double SettlingZoneVolumeAreaWet = double.NaN;
        internal double TotalBasinVolumeArea = double.NaN;
        internal double TotalBasinVolumeAreaWet = double.NaN;


        internal double TotalBasinVolume = double.NaN;
        internal double TotalBasinVolumeWet = double.NaN;
        internal double SettlingZoneVolume = double.NaN;
        internal double SettlingZoneVolumeWet = double.NaN;
        internal double SedimentStorageZoneVolumeWet = double.NaN;
        internal double SedimentStorageZoneVolume = double.NaN;
        internal double designStorm;
        internal int index;

        /// <summary>
        /// These initializers run before the constructor body, so its flow-time calculation uses
        /// length 400 and slope 2 with the default roughness. Changing them later has no effect
        /// until GetTimeConcentration is called again.
        /// </summary>
        public double LBasinRequirement { get; set; } = 400;
        public double SBasinRequirement { get; set; } = 2;
        public double Percentage { get; set; } = 50;
        public double StormDuration { get; set; } = 10;

        /// <summary>
        /// GetTimeConcentration runs before designStorm is set, so the flow time never depends on
        /// the storm value.
        /// </summary>
        public BasinRequirement_MSMA2(ISedBasinProject_MSMA2 parent) : base(parent)
        {
            GetTimeConcentration();
            _parent.ProjectProgress = Parameters.ProjectStateEnum.Incomplete;
            designStorm = 50;
        }
        /// <summary>
        /// Read from the parent on every access, so each calc uses whatever area the parent holds
        /// at that moment.
        /// </summary>
        public double CatchmentArea { get { return _parent.CatchAreaBasinRequirement; } }
        public VolCalcMethod VolumeCalculationMethod { get; set; }
        public double NBasinRequirement { get { return n; } set { n = value; } }
        public bool NBasinRequirementManualInput { get { return nManual; } set { nManual = value; } }

        /// <summary>
        /// A zero restores the raw, unrounded StormDuration rather than the rounded suggestion. For
        /// example, with StormDuration 7.3, setting 0 stores 7.3, and IsDurationEdited then reports
        /// true because the suggestion is 10.
        /// </summary>
        public double TtotalBasinRequirement { get { return tc; } set { if (value == 0) { tc = StormDuration; } else { tc = value; } } }
        public double RequiredSurfaceAreaArea { get { return areaAreaSurface; } set { areaAreaSurface = value; } }
        public double RequiredSurfaceArea { get { return areaSurface; } set { areaSurface = value; } }
        public double RequiredTotalBasinVolumeArea { get { return TotalBasinVolumeArea; } set { TotalBasinVolumeArea = value; } }
        public double RequiredTotalBasinVolume { get { return TotalBasinVolume; } set { TotalBasinVolume = value; } }
        public double RequiredSettlingZoneVolume { get { return SettlingZoneVolume; } set { SettlingZoneVolume = value; } }
        public double RequiredSedimentStorageZoneVolume { get { return SedimentStorageZoneVolume; } set { SedimentStorageZoneVolume = value; } }
        public double RequiredSurfaceAreaWet { get { return areaSurfaceWet; } set { areaSurfaceWet = value; } }
        public double RequiredSurfaceAreaAreaWet { get { return areaAreaSurfaceWet; } set { areaAreaSurfaceWet = value; } }
        public string SiteRunOffPotential { get { return siteRunOffPotential; } set { siteRunOffPotential = value; } }
        public double DesignStorm { get { return designStorm; } set { designStorm = value; } }
        public double RequiredSettlingZoneVolumeAreaWet { get { return SettlingZoneVolumeAreaWet; } set { SettlingZoneVolumeAreaWet = value; } }
        public double RequiredTotalBasinVolumeAreaWet { get { return TotalBasinVolumeAreaWet; } set { TotalBasinVolumeAreaWet = value; } }
        public double RequiredTotalBasinVolumeWet { get { return TotalBasinVolumeWet; } set { TotalBasinVolumeWet = value; } }
        public double RequiredSettlingZoneVolumeWet { get { return SettlingZoneVolumeWet; } set { SettlingZoneVolumeWet = value; } }
        public double RequiredSedimentStorageZoneVolumeWet { get { return SedimentStorageZoneVolumeWet; } set { SedimentStorageZoneVolumeWet = value; } }

        public override void GetTimeConcentration()
        {
            // The calculator is configured through its L, S and n members before Calculate is
            // called, and its result is then read from Value.
            DALSARIO.PondCAD.Engine.IDF.OverlandFTC cal = new DALSARIO.PondCAD.Engine.IDF.OverlandFTC();
            cal.L = LBasinRequirement;
            cal.S = SBasinRequirement;
            cal.n = NBasinRequirement;
            cal.Calculate();
            StormDuration = cal.Value;

            // Overwrites any manual duration, so recalculating from L, S and n always discards an
            // edited tc and stores the flow time rounded up to the next multiple of 5.
            tc = RoundToFive.RoundUp(StormDuration, 5, 1000);
            _parent.ProjectProgress = Parameters.ProjectStateEnum.Incomplete;

        }

        /// <summary>
        /// Recomputes the suggestion from the current StormDuration on each read. An exact double
        /// comparison works here because an unedited tc came from the same RoundUp call.
        /// </summary>
        public bool IsDurationEdited
        {
            get
            {
                double durationSuggestion = RoundToFive.RoundUp(StormDuration, 5, 1000);
                return tc != durationSuggestion;
            }
        }

        /// <summary>
        /// Always uses table row 0, whatever SiteRunOffPotential holds. It splits the total volume
        /// evenly between the settling zone and the sediment storage zone.
        /// </summary>
        public override void BasinRequirementDryCalc()
        {
            DALSARIO.PondCAD.Engine.sedBasin.SedimentBasinSizingInterpolate eval = new DALSARIO.PondCAD.Engine.sedBasin.SedimentBasinSizingInterpolate();
            int idSite = 0;
            // This local shadows the field, so capping durations above 60 changes only the lookup.
            // For example, a tc of 75 is looked up as 60, and the stored 75 is kept.
            double tc = Math.Min(TtotalBasinRequirement, 60);

            RequiredSurfaceAreaArea = eval.GetDrySurfaceArea(idSite, tc);
            RequiredTotalBasinVolumeArea = eval.GetDryTotalVolume(idSite, tc);

            RequiredSurfaceArea = RequiredSurfaceAreaArea * CatchmentArea;
            RequiredTotalBasinVolume = RequiredTotalBasinVolumeArea * CatchmentArea;
            RequiredSettlingZoneVolume = RequiredTotalBasinVolume / 2;
            RequiredSedimentStorageZoneVolume = RequiredTotalBasinVolume / 2;
        }

        /// <summary>
        /// The surface area lookup here uses the selected site row and the uncapped duration,
        /// unlike the dry calc. The settling-zone rate read first survives only in the
        /// non-percentage branch.
        /// </summary>
        public override void BasinRequirementWetCalc()
        {
            DALSARIO.PondCAD.Engine.sedBasin.SedimentBasinSizingInterpolate eval = new DALSARIO.PondCAD.Engine.sedBasin.SedimentBasinSizingInterpolate();
            int idSite = 0;
            if(this.SiteRunOffPotential == "Very High")
            {
                idSite = 1;
            }

            RequiredSettlingZoneVolumeAreaWet = eval.GetWetSettlingZoneVolume(idSite, DesignStorm);
            RequiredTotalBasinVolumeAreaWet = eval.GetWetTotalVolume(idSite, DesignStorm);
            RequiredTotalBasinVolumeWet = RequiredTotalBasinVolumeAreaWet * CatchmentArea;
            if(VolumeCalculationMethod == VolCalcMethod.Percentage)
            {
                RequiredSurfaceAreaAreaWet = eval.GetDrySurfaceArea(idSite, TtotalBasinRequirement);
                RequiredSurfaceAreaWet = RequiredSurfaceAreaAreaWet * CatchmentArea;
                // Overwrites the table rate read above. For example, a total of 200 at 30 percent
                // gives 60 settling and 140 storage, and at 50 percent it gives 100 each.
                RequiredSettlingZoneVolumeAreaWet = RequiredTotalBasinVolumeAreaWet * Percentage / 100;
                RequiredSettlingZoneVolumeWet = RequiredTotalBasinVolumeWet * Percentage / 100;
                RequiredSedimentStorageZoneVolumeWet = RequiredTotalBasinVolumeWet *(100- Percentage) / 100;
            }
            else
            {
                RequiredSurfaceAreaAreaWet = eval.GetDrySurfaceArea(idSite, TtotalBasinRequirement);
                RequiredSurfaceAreaWet = RequiredSurfaceAreaAreaWet * CatchmentArea;
                // Two thirds goes to settling and the remainder to storage; a total of 300 gives
                // 200 and 100. Subtracting, rather than taking another third, keeps the two parts
                // summing exactly to the total.
                RequiredSettlingZoneVolumeWet = RequiredTotalBasinVolumeWet / 3 * 2;
                RequiredSedimentStorageZoneVolumeWet = RequiredTotalBasinVolumeWet - RequiredSettlingZoneVolumeWet;
            }
        }

        /// <summary>
        /// The reader must consume the fields in exactly this order. VolumeCalculationMethod,
        /// Percentage, the manual-roughness flag, index and both wet surface-area values are not
        /// written, so after loading they keep whatever the object already held.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            int version = 2;
            writer.Write(version);

            writer.Write(LBasinRequirement);
            writer.Write(SBasinRequirement);
            writer.Write(NBasinRequirement);
            writer.Write(TtotalBasinRequirement);
            writer.Write(StormDuration);

            writer.Write(RequiredSurfaceAreaArea);
            writer.Write(RequiredSurfaceArea);
            writer.Write(RequiredTotalBasinVolumeArea);
            writer.Write(RequiredTotalBasinVolume);
            writer.Write(RequiredSettlingZoneVolume);
            writer.Write(RequiredSedimentStorageZoneVolume);
            writer.Write(SiteRunOffPotential);
            writer.Write(DesignStorm);
            writer.Write(RequiredSettlingZoneVolumeAreaWet);
            writer.Write(RequiredTotalBasinVolumeAreaWet);
            writer.Write(RequiredTotalBasinVolumeWet);
            writer.Write(RequiredSettlingZoneVolumeWet);
            writer.Write(RequiredSedimentStorageZoneVolumeWet);

        }

        /// <summary>
        /// Reads the same field layout as version 2.
        /// </summary>
        private void deserializeV01(BinaryReader reader)
        {
            LBasinRequirement = reader.ReadDouble();
            SBasinRequirement = reader.ReadDouble();
            NBasinRequirement = reader.ReadDouble();
            // Goes through the property setter, so a stored zero becomes the StormDuration held
            // before the next line reads the saved one, not the saved value.
            TtotalBasinRequirement = reader.ReadDouble();
            StormDuration = reader.ReadDouble();

            RequiredSurfaceAreaArea = reader.ReadDouble();
            RequiredSurfaceArea = reader.ReadDouble();
            RequiredTotalBasinVolumeArea = reader.ReadDouble();
            RequiredTotalBasinVolume = reader.ReadDouble();
            RequiredSettlingZoneVolume = reader.ReadDouble();
            RequiredSedimentStorageZoneVolume = reader.ReadDouble();
            SiteRunOffPotential = reader.ReadString();
            DesignStorm = reader.ReadDouble();
            RequiredSettlingZoneVolumeAreaWet = reader.ReadDouble();
            RequiredTotalBasinVolumeAreaWet = reader.ReadDouble();
            RequiredTotalBasinVolumeWet = reader.ReadDouble();
            RequiredSettlingZoneVolumeWet = reader.ReadDouble();
            RequiredSedimentStorageZoneVolumeWet = reader.ReadDouble();

        }

        private void deserializeV02(BinaryReader reader)
        {
            LBasinRequirement = reader.ReadDouble();
            SBasinRequirement = reader.ReadDouble();
            NBasinRequirement = reader.ReadDouble();
            // The same setter behaviour as in version 1 applies here, so the read order matters
            // for a stored zero.
            TtotalBasinRequirement = reader.ReadDouble();
            StormDuration = reader.ReadDouble();

            RequiredSurfaceAreaArea = reader.ReadDouble();
            RequiredSurfaceArea = reader.ReadDouble();
            RequiredTotalBasinVolumeArea = reader.ReadDouble();
            RequiredTotalBasinVolume = reader.ReadDouble();
            RequiredSettlingZoneVolume = reader.ReadDouble();
            RequiredSedimentStorageZoneVolume = reader.ReadDouble();
            SiteRunOffPotential = reader.ReadString();
            DesignStorm = reader.ReadDouble();
            RequiredSettlingZoneVolumeAreaWet = reader.ReadDouble();
            RequiredTotalBasinVolumeAreaWet = reader.ReadDouble();
            RequiredTotalBasinVolumeWet = reader.ReadDouble();
            RequiredSettlingZoneVolumeWet = reader.ReadDouble();
            RequiredSedimentStorageZoneVolumeWet = reader.ReadDouble();
        }

        public void Deserialize(BinaryReader reader)
        {
            // An unrecognised version reads nothing past this tag, which leaves every field
            // unchanged and the stream positioned just after the version number.
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    deserializeV01(reader);
                    break;

                case 2:
                    deserializeV02(reader);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Copies from this instance into target. CopyFrom is the same utility call with the
        /// direction reversed.
        /// </summary>
        public void CopyTo(BasinRequirement_MSMA2 target)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject<BasinRequirement_MSMA2>(this, target);
        }

        public void CopyFrom(BasinRequirement_MSMA2 source)
        {
            DALSARIO.Utilities.Interface.Copy.CopyObject<BasinRequirement_MSMA2>(source, this);
        }
    }
}
