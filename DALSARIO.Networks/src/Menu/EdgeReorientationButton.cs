/*
 * Builds a large ribbon button labelled "Reorient Edge". The caller supplies its icon key and its
 * command.
 */
using DALSARIO.MiTS.Common.VM.Menu;
using DALSARIO.VectorDrawUtilities;
using DALSARIO.Library.Mvvm.Commands;

namespace DALSARIO.Networks.Menu
{
    public class
        EdgeReorientationButton : Button
    {
        public EdgeReorientationButton(ICommandToolTip command, string iconKey)
        {
            Label = "Reorient Edge";
            IconKey = iconKey;
            Command = command;
            ButtonSize = Size.Large;
        }
    }
}
