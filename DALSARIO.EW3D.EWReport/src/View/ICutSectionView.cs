/*
 * Contract for a cut-section view. It holds settings for section boundaries, the centre line,
 * offset, back colour, drawing mode and decimal places, along with a queue of centre points, label
 * texts, the drawing surface and the detail layers. It can also generate cuts from inputs and
 * refresh its layers.
 */
namespace DALSARIO.EW3D.EWReport.View
{
    using System.Collections.Generic;
    using System.Drawing;

    using DALSARIO.EW3D.EWReport.Presenter;
    using DALSARIO.Geometry;
    using DALSARIO.Parameters;
    using DALSARIO.Parameters.EW3D;
    using DALSARIO.VectorDrawUtilities.WinForm;

    /// <summary>
    /// Cut Section Grid (EW3D.Common页面)
    /// </summary>
    public interface ICutSectionView
    {
        bool DrawAllSectionBoundary { get; set; }

        bool DrawCenterLine { get; set; }

        double OffsetDistance { get; }

        Color BackColor { get; set; }

        DrawingMode DrawMode { get; set; }

        Queue<PointD> CenterPoints { get; set; }

        Dictionary<CutSectionLabel, string> CutSectionLabelText { get; }

        VDraw VDraw { get; }

        ICutSectionParameter DetailLayers { get; set; }

        int DecimalPlaces { get; }

        void GenCut(IEnumerable<CutSectionPresenter.CutViewGenerationInput> infos);

        void RefreshLayers();
    }
}
