/*
 * Edits two tracing switches, saving the tracing file and using the native font, each shown as a
 * Yes/No Confirmation. Load converts each stored boolean with ToYesNo and Save converts it back
 * with ToBoolean. SetToDefaults loads a freshly constructed TracingSettings, so the defaults are
 * whatever that type initialises.
 */
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Utilities;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public class TracingSettingsVM : PropertiesParameters
    {
        public void Load(TracingSettings data)
        {
            this.SaveTracing = data.SaveTracingFile.ToYesNo();
            this.UseNativeFont = data.UseNativeFont.ToYesNo();
        }

        public void Save(TracingSettings data)
        {
            data.SaveTracingFile = this.SaveTracing.ToBoolean();
            data.UseNativeFont = this.UseNativeFont.ToBoolean();
        }

        public override void SetToDefaults() => this.Load(new TracingSettings());

        /// <summary>
        /// The property is named SaveTracing while the stored field is SaveTracingFile, so Load and
        /// Save pair them by hand.
        /// </summary>
        [System.ComponentModel.DisplayName("Save Tracing options")]
        [PropertyOrder( 1)]
        [System.ComponentModel.Category("\tGeneral")]
        [System.ComponentModel.Description("True to save the tracing option to the underlying tracing file when the project is saved. It should be No unless you want to take the tracing file and share it separately with other machines")]
        public Confirmation SaveTracing
        {
            get => Get<Confirmation>("SaveTracing");
            set => Set<Confirmation>(value, "SaveTracing");
        }

        [System.ComponentModel.DisplayName("Use Native Font")]
        [PropertyOrder( 2)]
        [System.ComponentModel.Category("\tGeneral")]
        [System.ComponentModel.Description("Use native font for smoother panning and zooming of tracing drawing")]
        public Confirmation UseNativeFont
        {
            get => Get<Confirmation>("UseNativeFont");
            set => Set<Confirmation>(value, "UseNativeFont");
        }
    }
}
