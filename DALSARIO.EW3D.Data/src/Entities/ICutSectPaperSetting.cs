/*
 * Gives read-only access to an implementer's cut-section plotter settings.
 */
using DALSARIO.EW3D.Data.Plotter;

namespace DALSARIO.EW3D.Data.Entities
{
    public interface ICutSectPaperSetting
    {
        CutSectPlotterSettings PlotterSettings { get; }
    }
}
