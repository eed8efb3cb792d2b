/*
 * Converts dock states in both directions between the application's own DockState enum and
 * Syncfusion's DockState. Four values map by matching meaning, and the application's Unknown pairs
 * with Syncfusion's AutoHidden in both directions, so a round trip returns the starting value for
 * each of the five mapped values.
 */
using DALSARIO.MiTS.Common.VM.WpfUtilities.Docking;
using System;

namespace DALSARIO.MiTS.Common.UI.SF.Extensions
{
    public static class DockStateExtension
    {
        /// <summary>
        /// Gives the Syncfusion state to apply for an application dock state.
        /// </summary>
        public static Syncfusion.Windows.Tools.Controls.DockState ConvertState(this DockState state)
        {
            switch (state)
            {
                // Unknown has no direct Syncfusion counterpart and is shown as AutoHidden; the
                // reverse method maps AutoHidden back to Unknown.
                case DockState.Unknown:
                    return Syncfusion.Windows.Tools.Controls.DockState.AutoHidden;
                case DockState.Document:
                    return Syncfusion.Windows.Tools.Controls.DockState.Document;
                case DockState.Floating:
                    return Syncfusion.Windows.Tools.Controls.DockState.Float;
                case DockState.Hidden:
                    return Syncfusion.Windows.Tools.Controls.DockState.Hidden;
                case DockState.Docked:
                    return Syncfusion.Windows.Tools.Controls.DockState.Dock;
                default:
                    // Any value outside the five handled cases, such as an undefined numeric cast,
                    // throws ArgumentException.
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Reads a Syncfusion state back into the application's enum, mirroring the mapping above.
        /// </summary>
        public static DockState ConvertState(this Syncfusion.Windows.Tools.Controls.DockState state)
        {
            switch (state)
            {
                case Syncfusion.Windows.Tools.Controls.DockState.AutoHidden:
                    return DockState.Unknown;
                case Syncfusion.Windows.Tools.Controls.DockState.Document:
                    return DockState.Document;
                case Syncfusion.Windows.Tools.Controls.DockState.Float:
                    return DockState.Floating;
                case Syncfusion.Windows.Tools.Controls.DockState.Hidden:
                    return DockState.Hidden;
                case Syncfusion.Windows.Tools.Controls.DockState.Dock:
                    return DockState.Docked;
                default:
                    // Syncfusion states other than the five listed throw here rather than being
                    // guessed.
                    throw new ArgumentException();
            }
        }
    }
}
