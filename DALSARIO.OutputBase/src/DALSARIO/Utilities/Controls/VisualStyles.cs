/*
 * Six visual style choices, numbered zero (Mozilla) through five (FastHelp) by default.
 */
namespace DALSARIO.Utilities.Controls
{
    public enum VisualStyles
    {
        Mozilla, XP, Win9x, DoubleDots, Lines, FastHelp
    }
}
