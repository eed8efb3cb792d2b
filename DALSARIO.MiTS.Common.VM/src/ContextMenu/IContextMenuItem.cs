/*
 * Describes one context menu entry for binding: its label, tooltip, icon key, visibility, enabled
 * state, command and nested child entries.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace DALSARIO.MiTS.Common.VM.ContextMenu
{
    public interface IContextMenuItem
    {
        object ToolTip { get; }
        string Label { get; }
        string IconKey { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        ICommand Command { get; }
        IEnumerable<IContextMenuItem> Children { get; }
    }
}
