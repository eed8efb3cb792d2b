using System.Windows;
using DALSARIO.MiTS.Common.VM.PropertyGrid;
using Syncfusion.Windows.PropertyGrid;

namespace DALSARIO.MiTS.Common.UI.SF.Tabs.PropertyEditors;

/// <summary>
/// Base editor for the ShapeView Property editors.
/// </summary>
public class ModalEditor : ButtonEditor
{
    /// <summary>
    /// Binds the button editor to the item value itself.
    /// </summary>
    protected override string BindingPath(PropertyItem info)
    {
        return "Value";
    }
}
