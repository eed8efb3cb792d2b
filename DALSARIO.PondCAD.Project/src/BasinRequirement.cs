using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Project
{
    /// <summary>
    /// Required surface area and volumes of an MSMA 1 sediment basin (per catchment unit, the
    /// "…Area" members, and site totals), as entered or loaded; BasinSizing and OutletDesign read
    /// them. The MSMA 1 counterpart of BasinRequirement_MSMA2, with the construction periods and the
    /// Manning's n type index of the MSMA 1 input.
    /// </summary>
    public sealed class BasinRequirement : IMESSerialize
    {
        /// <summary>
        /// The field starts at 5 without passing through the TtotalBasinRequirement setter, so the
        /// zero fallback does not apply to this default.
        /// </summary>
        internal double tc = 5;
        internal string siteRunOffPotential = "Moderate to High";
        internal double designStorm = 50;

        public double LBasinRequirement { get; set; } = 400;
        public double SBasinRequirement { get; set; } = 2;
        public double NBasinRequirement { get; set; } = 0.015;
        public bool NBasinRequirementManualInput { get; set; }
        public int NBasinRequirementTypeIndex { get; set; }
        public double StormDuration { get; set; } = 10;

        /// <summary>A zero input falls back to StormDuration, as in the MSMA 2 requirement.</summary>
        public double TtotalBasinRequirement { get { return tc; } set { tc = value == 0 ? StormDuration : value; } }

        public string ConstructionPeriodBasinRequirement { get; set; } = string.Empty;
        public string ConstructionPeriodWetBasinRequirement { get; set; } = string.Empty;
        public string SiteRunOffPotential { get { return siteRunOffPotential; } set { siteRunOffPotential = value; } }
        public double DesignStorm { get { return designStorm; } set { designStorm = value; } }

        /// <summary>
        /// These stay NaN until set. BinaryWriter stores a double bit for bit, so NaN survives a
        /// save and load unchanged.
        /// </summary>
        public double RequiredSurfaceAreaArea { get; set; } = double.NaN;
        public double RequiredSurfaceArea { get; set; } = double.NaN;
        public double RequiredTotalBasinVolumeArea { get; set; } = double.NaN;
        public double RequiredTotalBasinVolume { get; set; } = double.NaN;
        public double RequiredSettlingZoneVolume { get; set; } = double.NaN;
        public double RequiredSedimentStorageZoneVolume { get; set; } = double.NaN;
        public double RequiredSurfaceAreaAreaWet { get; set; } = double.NaN;
        public double RequiredSurfaceAreaWet { get; set; } = double.NaN;
        public double RequiredSettlingZoneVolumeAreaWet { get; set; } = double.NaN;
        public double RequiredTotalBasinVolumeAreaWet { get; set; } = double.NaN;
        public double RequiredTotalBasinVolumeWet { get; set; } = double.NaN;
        public double RequiredSettlingZoneVolumeWet { get; set; } = double.NaN;
        public double RequiredSedimentStorageZoneVolumeWet { get; set; } = double.NaN;

        public void Serialize(BinaryWriter writer)
        {
            // This is a layout version. Deserialize reads it and discards it, so every stream is
            // parsed as this one layout.
            writer.Write(1);
            writer.Write(LBasinRequirement);
            writer.Write(SBasinRequirement);
            writer.Write(NBasinRequirement);
            writer.Write(NBasinRequirementManualInput);
            writer.Write(NBasinRequirementTypeIndex);
            writer.Write(StormDuration);
            writer.Write(TtotalBasinRequirement);
            // BinaryWriter throws on a null string, so none of these four strings may be null when
            // saving.
            writer.Write(ConstructionPeriodBasinRequirement);
            writer.Write(ConstructionPeriodWetBasinRequirement);
            writer.Write(SiteRunOffPotential);
            writer.Write(DesignStorm);
            writer.Write(RequiredSurfaceAreaArea);
            writer.Write(RequiredSurfaceArea);
            writer.Write(RequiredTotalBasinVolumeArea);
            writer.Write(RequiredTotalBasinVolume);
            writer.Write(RequiredSettlingZoneVolume);
            writer.Write(RequiredSedimentStorageZoneVolume);
            writer.Write(RequiredSurfaceAreaAreaWet);
            writer.Write(RequiredSurfaceAreaWet);
            writer.Write(RequiredSettlingZoneVolumeAreaWet);
            writer.Write(RequiredTotalBasinVolumeAreaWet);
            writer.Write(RequiredTotalBasinVolumeWet);
            writer.Write(RequiredSettlingZoneVolumeWet);
            writer.Write(RequiredSedimentStorageZoneVolumeWet);
        }

        /// <summary>
        /// Fields must be read in exactly the order Serialize writes them, because nothing in the
        /// stream marks where a field starts.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            reader.ReadInt32();
            LBasinRequirement = reader.ReadDouble();
            SBasinRequirement = reader.ReadDouble();
            NBasinRequirement = reader.ReadDouble();
            NBasinRequirementManualInput = reader.ReadBoolean();
            NBasinRequirementTypeIndex = reader.ReadInt32();
            // StormDuration has to be read before TtotalBasinRequirement. A stored 0 then falls
            // back to the loaded duration (for example 0 becomes 10) rather than the previous one.
            StormDuration = reader.ReadDouble();
            TtotalBasinRequirement = reader.ReadDouble();
            ConstructionPeriodBasinRequirement = reader.ReadString();
            ConstructionPeriodWetBasinRequirement = reader.ReadString();
            SiteRunOffPotential = reader.ReadString();
            DesignStorm = reader.ReadDouble();
            RequiredSurfaceAreaArea = reader.ReadDouble();
            RequiredSurfaceArea = reader.ReadDouble();
            RequiredTotalBasinVolumeArea = reader.ReadDouble();
            RequiredTotalBasinVolume = reader.ReadDouble();
            RequiredSettlingZoneVolume = reader.ReadDouble();
            RequiredSedimentStorageZoneVolume = reader.ReadDouble();
            RequiredSurfaceAreaAreaWet = reader.ReadDouble();
            RequiredSurfaceAreaWet = reader.ReadDouble();
            RequiredSettlingZoneVolumeAreaWet = reader.ReadDouble();
            RequiredTotalBasinVolumeAreaWet = reader.ReadDouble();
            RequiredTotalBasinVolumeWet = reader.ReadDouble();
            RequiredSettlingZoneVolumeWet = reader.ReadDouble();
            RequiredSedimentStorageZoneVolumeWet = reader.ReadDouble();
        }
    }
}
