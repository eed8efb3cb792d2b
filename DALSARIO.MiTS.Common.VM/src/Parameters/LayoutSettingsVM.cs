/*
 * Edits the colour and snap mode of a LayoutSettings object. Load copies the colour into the owned
 * ColorVM and wraps the snap flags in a new EnumFlags; Save reads both back. SnapMode stays null
 * until Load or SetToDefaults has run, so Save must come after one of them.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.DataStructures;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.MiTS.Common.VM.WpfUtilities;

namespace DALSARIO.MiTS.Common.VM.Parameters
{
    public class LayoutSettingsVM : ObservableObject, IParameterContent
    {
        private readonly ColorVM _colorVM;

        public LayoutSettingsVM() => _colorVM = new ColorVM();

        public ColorVM Color
        {
            get => _colorVM;
            // Assignments are ignored; the same ColorVM instance lasts for the object's lifetime.
            set
            {
            }
        }

        public bool PrepareCommit() => true;

        public void SetToDefaults() => Load(new LayoutSettings());

        public EnumFlags<OnSnapMode> SnapMode { get; private set; }

        public void Load(LayoutSettings settings)
        {
            Color.Color = settings.Color;
            SnapMode = new EnumFlags<OnSnapMode>(settings.SnapMode);
        }

        public void Save(LayoutSettings settings)
        {
            settings.Color = Color.Color;
            settings.SnapMode = SnapMode.Value;
        }
    }
}
