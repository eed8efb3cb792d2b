using System.ComponentModel;
using DALSARIO.Library.Serialization;

namespace DALSARIO.MiTS.Common.Data.Parameters;

/// <summary>
/// The root of a module's parameters, saved with the project and as the user's defaults.
/// </summary>
public interface IMasterParameter : IMESSerializable, INotifyPropertyChanged
{
    /// <summary>True while a set of parameters is being replaced.</summary>
    bool IsUpdating { get; set; }

    TracingSettings TracingSetting { get; }

    ExportFormats ExportFormats { get; }

    ProjectInfo ProjectInfo { get; }

    BackupSettings Backup { get; }

    CompatibilityOptions Compatibility { get; }

    TitleBlockInfo TitleBlock { get; }
}
