/*
 * Edits the coordinate units and area limits used when importing. Both units and the minimum area
 * are copied across unchanged. The maximum area is divided by 1000² on Load and multiplied by
 * 1000² on Save, which is the factor between the km² in its label and the m² in the minimum's
 * label. SetToDefaults loads a freshly constructed settings object.
 */
using System;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Measurements;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public class ImportUnitSettingsVM : PropertiesParameters
    {
        public override void SetToDefaults() => Load(new ImportUnitSettings());

        public void Load(ImportUnitSettings data)
        {
            this.XYPlan = data.XYPlan;
            this.Z = data.Z;
            // Example: a stored maximum of 2,000,000 is shown as 2 km².
            this.MaxAreaChecking = data.MaxAreaChecking / Math.Pow(1000.0, 2.0);
            this.MinAreaChecking = data.MinAreaChecking;
        }

        public void Save(ImportUnitSettings data)
        {
            data.XYPlan = this.XYPlan;
            data.Z = this.Z;
            // This reverses the Load conversion, so entering 2 stores 2,000,000. Other values may
            // differ in their last floating-point digits after a round trip.
            data.MaxAreaChecking = this.MaxAreaChecking * Math.Pow(1000.0, 2.0);
            data.MinAreaChecking = this.MinAreaChecking;
        }

        [System.ComponentModel.DisplayName("XY Plan")]
        [PropertyOrder( 1)]
        [System.ComponentModel.Category("Units")]
        public Unit XYPlan
        {
            get => Get<Unit>("XYPlan");
            set => Set<Unit>(value, "XYPlan");
        }

        [System.ComponentModel.DisplayName("Z")]
        [PropertyOrder( 1)]
        [System.ComponentModel.Category("Units")]
        public Unit Z
        {
            get => Get<Unit>("Z");
            set => Set<Unit>(value, "Z");
        }

        /// <summary>
        /// Only this limit is converted; Min. Area is stored exactly as it is entered.
        /// </summary>
        [System.ComponentModel.DisplayName("Max. Area (km^2)")]
        [PropertyOrder( 1)]
        [System.ComponentModel.Category("Limits")]
        [System.ComponentModel.Description("Warning will be prompted during import if the effective area of import is larger than this, as this is most likely due to wrong scaling chosen")]
        public double MaxAreaChecking
        {
            get => Get<double>("MaxAreaChecking");
            set => Set<double>(value, "MaxAreaChecking");
        }

        [System.ComponentModel.DisplayName("Min. Area (m^2)")]
        [PropertyOrder( 1)]
        [System.ComponentModel.Category("Limits")]
        [System.ComponentModel.Description("Warning will be prompted during import if the effective area of import is less than this, as this is most likely due to wrong scaling chosen")]
        public double MinAreaChecking
        {
            get => Get<double>("MinAreaChecking");
            set => Set<double>(value, "MinAreaChecking");
        }
    }
}
