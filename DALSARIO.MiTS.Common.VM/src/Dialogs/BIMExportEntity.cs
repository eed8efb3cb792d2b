/*
 * Observable entry in a BIM export list, with a fixed name, an export flag, a tooltip and an
 * enabled state that clears the export flag when turned off.
 */
using DALSARIO.Library.Mvvm;

namespace DALSARIO.MiTS.Common.VM.Dialogs
{
    public class BIMExportEntity : ObservableObject
    {
        public bool? ShouldExport { get => Get<bool>(); set => Set(value); }
        public object ToolTip { get => Get<object>(); set => Set(value); }

        public bool IsEnabled
        {
            get => Get<bool>();
            // Disabling forces ShouldExport to false; re-enabling leaves it false until it is set
            // again.
            set { Set(value);
                if (!IsEnabled)
                {
                    ShouldExport = false;
                }
            }
        }

        public string Name { get; }

        public BIMExportEntity(string name)
        {
            Name = name;
            ShouldExport = true;
            IsEnabled = true;
        }
    }
}
