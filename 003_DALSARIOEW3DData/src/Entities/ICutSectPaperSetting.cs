using DALSARIO.EW3D.Data.Plotter;
using DALSARIO.Presentation.PaperSetting;

namespace DALSARIO.EW3D.Data.Entities
{
    /// <summary>
    /// Gives an entity access to its own plotter settings for cut sections.
    /// </summary>
    public interface ICutSectPaperSetting
    {
        CutSectPlotterSettings PlotterSettings { get; }
    }
}
