/*
 * Contract for a gradient map view over a drawing document: flags for 3D area and the category
 * breakdown, drawing coloured polygons with their gradient, drawing category tables of area per
 * gradient profile, clearing, and redrawing.
 */
namespace DALSARIO.EW3D.EWReport.Presenter
{
    using System.Drawing;

    using DALSARIO.Geometry;
    using DALSARIO.Parameters.EW3D;

    using VectorDraw.Professional.vdObjects;

    public interface IGradientMapView
    {
        vdDocument Document { get; }

        bool Show3DArea { get; }

        bool ShowGradientCategoryBreakdown { get; }

        void ShowElementLine(bool show);

        void DrawPolygon(Polygon3D polygon, Color color, double gradient);

        double DrawCategoryTable(GradientCategory category, System.Collections.Generic.Dictionary<GradientProfile, double> area, string tableTitle, double extraPadding);

        void Clear();

        void Redraw();
    }
}
