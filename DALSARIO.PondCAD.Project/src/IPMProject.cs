/*
 * Defines the base contract for module projects: progress state, name, readiness and legacy flags,
 * and tooltip, with change notification through INotifyPropertyChanged.
 */
using System.ComponentModel;
using DALSARIO.Parameters;

namespace DALSARIO.PondCAD.Project
{
    public interface IPMProject : INotifyPropertyChanged
    {
        ProjectStateEnum ProjectProgress { get; set; }
        string Name { get; set; }
        bool CanProceedToCalculation { get; }
        bool IsLegacyProject { get; }
        string ToolTip { get; }
        
    }
}
