/*
 * Maps keyboard keys to commands and states whether the mapping applies to every area or only to
 * the CAD area.
 */
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.VM.Hotkeys
{
    public enum HotKeyApplicability
    {
        AllArea,
        CADOnly
    }
    public interface IHotkeyMapping
    {
        ICommand GetCommand(Key key);
        HotKeyApplicability Applicability { get; }
    }
}
