/*
 * Edits export settings: Load copies an ExportFormats record into observable properties, the user
 * changes them, and Save writes them back into a record. The 3D-to-2D flag is a bool in the record
 * but a Confirmation here, converted with ToYesNo and ToBoolean. SetToDefaults reuses Load on a
 * freshly constructed record, so the defaults are whatever that constructor sets.
 */
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Various;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public class ExportVM : PropertiesParameters
    {

        /// <summary>
        /// Each assignment goes through a property setter and thus Set, so bound controls are
        /// notified field by field. A null data throws on its first read.
        /// </summary>
        public void Load(DALSARIO.MiTS.Common.Data.Parameters.ExportFormats data)
        {
            this.DrawingFormat = data.DrawingFormat;
            this.EyeshotFormats = data.EyeshotFormats;
            this.DocumentFormat = data.DocumentFormat;
            this.ExcelFormat = data.ExcelFormat;
            this.DrawingExportUnit = data.DrawingExportUnit;
            this.ChartFormat = data.ChartFormat;
            this.Convert3DExportto2D = data.Convert3DExportto2D.ToYesNo();
        }

        public override void SetToDefaults()
        {
            Load(new DALSARIO.MiTS.Common.Data.Parameters.ExportFormats());
        }

        /// <summary>
        /// Writes into the given record instead of creating one, so the caller decides where the
        /// values end up.
        /// </summary>
        public void Save(DALSARIO.MiTS.Common.Data.Parameters.ExportFormats data)
        {
            data.DrawingFormat = this.DrawingFormat;
            data.DocumentFormat = this.DocumentFormat;
            data.ExcelFormat = this.ExcelFormat;
            data.EyeshotFormats = this.EyeshotFormats;
            data.DrawingExportUnit = this.DrawingExportUnit;
            data.ChartFormat = this.ChartFormat;
            data.Convert3DExportto2D = this.Convert3DExportto2D.ToBoolean();
        }

        public DrawingFormats DrawingFormat
        {
            get => Get<DrawingFormats>();
            set => Set(value);
        }

        public Utilities.Measurements.Unit DrawingExportUnit
        {
            get => Get<Utilities.Measurements.Unit>();
            set => Set(value);
        }

        public EyeshotImageFormats EyeshotFormats
        {
            get => Get<EyeshotImageFormats>();
            set => Set(value);
        }

        public ChartFormats ChartFormat
        {
            get => Get<ChartFormats>();
            set => Set(value);
        }

        public DocumentFormats DocumentFormat
        {
            get => Get<DocumentFormats>();
            set => Set(value);
        }

        public ExcelFormats ExcelFormat
        {
            get => Get<ExcelFormats>();
            set => Set(value);
        }

        /// <summary>
        /// Held as a yes/no choice for binding; Load and Save convert it to and from the record's
        /// bool.
        /// </summary>
        public Confirmation Convert3DExportto2D
        {
            get => Get<Confirmation>();
            set => Set(value);
        }
    }
}
