/*
 * Edits the cell alignment used for Excel reports by copying it between an ExcelReportOptions
 * object and a property-grid property. PrepareCommit always accepts, and SetToDefaults loads a
 * freshly constructed options object, so the default is whatever that type initialises.
 */
using System.Windows;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Utilities;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public class ExcelOptionsVM : PropertiesParameters
    {
        public override bool PrepareCommit() => true;

        public override void SetToDefaults() => Load(new ExcelReportOptions());

        [System.ComponentModel.DisplayName("Cell Alignment")]
        [PropertyOrder( 1)]
        [System.ComponentModel.Category("Format")]
        [System.ComponentModel.Description("The cell alignment for excel report")]
        public HorizontalAlignment CellAlignment
        {
            get => Get<HorizontalAlignment>("CellAlignment");
            set => Set<HorizontalAlignment>(value, "CellAlignment");
        }

        public void Load(ExcelReportOptions excelOption)
        {
            this.CellAlignment = excelOption.CellAlignmentOption;
        }

        public void Save(ExcelReportOptions excelOption)
        {
            excelOption.CellAlignmentOption = this.CellAlignment;
        }
    }
}
