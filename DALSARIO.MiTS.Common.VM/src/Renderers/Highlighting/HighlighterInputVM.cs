/*
 * Specializes the highlighter view model for InputVM documents, so a new highlight shape activates
 * the single open InputVM document.
 */
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Tabs;

namespace DALSARIO.MiTS.Common.VM.Renderers.Highlighting
{
    public class HighlighterInputVM : HighlighterVM<InputVM>
    {
        public HighlighterInputVM(EntityHighlighting data, DockingVMContainer container)
            : base(data, container)
        {
        }
    }
}
