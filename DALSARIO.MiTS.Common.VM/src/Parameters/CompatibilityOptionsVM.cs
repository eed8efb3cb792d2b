/*
 * Exposes the IFC schema setting of a CompatibilityOptions object as an editable property. Load
 * casts the stored XbimSchemaVersion to the wrapper enum and replaces anything that is neither
 * Ifc4 nor Ifc4x1 with Ifc4. Save casts it back, and SetToDefaults runs Load on a freshly
 * constructed options object.
 */
using System;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Utilities;
using Xbim.Common.Step21;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public class CompatibilityOptionsVM : PropertiesParameters
    {
        public override void SetToDefaults() => Load(new CompatibilityOptions());

        public void Load(CompatibilityOptions compatibility)
        {
            // The cast is purely numeric, so the wrapper values 1 and 2 must equal the numbers of
            // the matching XbimSchemaVersion members for the schema to survive a round trip.
            CompatibilityOptionsVM.IfcSchemaWrapper schema = (CompatibilityOptionsVM.IfcSchemaWrapper)compatibility.IFCSchema;
            this.IfcSchema = (schema == CompatibilityOptionsVM.IfcSchemaWrapper.Ifc4 || schema == CompatibilityOptionsVM.IfcSchemaWrapper.Ifc4x1) ? schema : CompatibilityOptionsVM.IfcSchemaWrapper.Ifc4;
        }

        public void Save(CompatibilityOptions compatibility)
        {
            // Writes the wrapper's numeric value straight back as an XbimSchemaVersion, with no
            // range check.
            compatibility.IFCSchema = (XbimSchemaVersion)this.IfcSchema;
        }

        [System.ComponentModel.DisplayName("Schema Version")]
        [PropertyOrder( 1)]
        [System.ComponentModel.Description("Only IFC 4 and IFC 4x1 are supported at the moment.")]
        [System.ComponentModel.Category("\tIFC")]
        public CompatibilityOptionsVM.IfcSchemaWrapper IfcSchema
        {
            get => Get<CompatibilityOptionsVM.IfcSchemaWrapper>("IfcSchema");
            set => Set<CompatibilityOptionsVM.IfcSchemaWrapper>(value, "IfcSchema");
        }

        /// <summary>
        /// These numbers, not the member names, are what Save stores.
        /// </summary>
        public enum IfcSchemaWrapper
        {
            Ifc4 = 1,
            Ifc4x1 = 2,
        }
    }
}
