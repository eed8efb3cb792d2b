/*
 * Draws a gradient map and its category legend into a VectorDraw document. The Display calls are
 * handed to a GradientMapPresenter that receives this view as its IGradientMapView. Gradient
 * polygons go on a map layer, and legend tables go on a separate table layer. DrawCategoryTable
 * places each table below the bounding box of the map layer, so map polygons must already exist
 * for the table to land under them. Clear removes the figures on both layers, and Redraw refits
 * the view.
 */
using System;
using System.Collections.Generic;
using DALSARIO.EW3D.EWReport.Presenter;
using DALSARIO.VectorDrawUtilities.Entity;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.EW3D.EWReport.View
{
    using System.Drawing;
    using Geometry;
    using CGAPINet;
    using EW3D.Data;
    using Parameters.EW3D;

    public class GradientMapView : IGradientMapView
    {
        private readonly GradientMapPresenter presenter;

        /// <summary>
        /// Serves as text height, colour swatch size and right cell padding in the legend table,
        /// all in drawing units.
        /// </summary>
        private const double TXTHEIGHT = 10000;
        private const string GradientTableLayerName = "EW3D_GradientMap_Table";
        private const string GradientMapLayerName = "EW3D_GradientMap";

        public GradientMapView(vdDocument document, bool show3DArea, bool showGradientBreakdown)
        {
            Document = document;
            Show3DArea = show3DArea;
            ShowGradientCategoryBreakdown = showGradientBreakdown;
            this.presenter = new GradientMapPresenter(this);
        }

        /// <summary>
        /// Chooses the header of the area column in the legend table.
        /// </summary>
        public bool Show3DArea { get; }
        public bool ShowGradientCategoryBreakdown { get; }

        public void DisplayOgl(ElementCoordinate3D ogl, List<Tuple<PolygonD, string>> boundaries, GradientCategory gradientCategory)
        {
            this.presenter.DisplayOgl(ogl, boundaries, gradientCategory);
        }

        public void DisplayPl(Project project, List<Tuple<PolygonD, string>> boundaries, GradientCategory gradientCategory)
        {
            this.presenter.DisplayPl(project, boundaries, gradientCategory);
        }

        public void DisplayPl(Dictionary<EWData.Platform, List<EWData.SubPlatform2>> platformsWithSubplatforms, List<Tuple<PolygonD, string>> boundaries, GradientCategory gradientCategory)
        {
            this.presenter.DisplayPl(platformsWithSubplatforms, boundaries, gradientCategory);
        }

        public vdDocument Document { get; }

        /// <summary>
        /// Changes only the line type of an existing map layer. Polygons use ByLayer, so this shows
        /// or hides their outlines, and nothing changes besides the redraw if no polygon has been
        /// drawn yet.
        /// </summary>
        public void ShowElementLine(bool show)
        {
            var topSoilLayer = Document.Layers.FindName(GradientMapLayerName);
            if (topSoilLayer != null)
                topSoilLayer.LineType = show ? Document.LineTypes.Solid : Document.LineTypes.Invisible;
            Document.Redraw(true);
        }

        public void DrawPolygon(Polygon3D polygon, Color color, double gradient)
        {
            var layer = Document.Layers.FindName(GradientMapLayerName);
            // The layer is created on first use with invisible lines, so outlines stay hidden
            // until ShowElementLine(true).
            if (layer == null)
            {
                layer = Document.Layers.Add(GradientMapLayerName);
                layer.LineType = Document.LineTypes.Invisible;
            }

            var polyline = new vdPolyline(Document);

            polyline.Layer = layer;
            polyline.LineType = Document.LineTypes.ByLayer;
            // Formats with three decimals, e.g. 12.3456 becomes "12.346°".
            polyline.ToolTip = gradient.ToString("N3") + "°";

            foreach (var p in polygon)
                polyline.VertexList.Add(p.X, p.Y, p.Z, 0);

            // A transparent polygon is built but never added to the model, so nothing is drawn for
            // it.
            if (color == Color.Transparent)
                return;

            polyline.HatchProperties = new vdHatchProperties
            {
                FillMode = VdConstFill.VdFillModeSolid,
                FillColor = new vdColor(color)
            };

            Document.Model.Entities.AddItem(polyline);
        }

        /// <summary>
        /// Returns the vertical space taken: table height plus title height plus the 30000 gap. A
        /// caller can add this to extraPadding so that the next table lands below this one.
        /// </summary>
        public double DrawCategoryTable(GradientCategory category, Dictionary<GradientProfile, double> area, string tableTitle, double extraPadding)
        {
            var layer = Document.Layers.FindName(GradientTableLayerName) ?? Document.Layers.Add(GradientTableLayerName);

            // Only the map layer is measured, so earlier tables do not move the anchor; stacking
            // relies on extraPadding.
            var gradientProfileFigurePoint = GetDrawingBoundingBox(GradientMapLayerName);

            var table = new Table
            {
                CellPadding =
                {
                    Bottom = 5000,
                    Right = TXTHEIGHT
                }
            };

            table.AddColumn("Gradient Category", typeof(vdText));
            table.AddColumn("Colour", typeof(vdRect));
            table.AddColumn(Show3DArea ? "3D Surface Area (m2)" : "Projected Plan Area (m2)", typeof(vdText));
            table.AddColumn("Comment", typeof(vdText));

            // Adds one row per category item, in the category's enumeration order.
            foreach (var categoryItem in category)
            {
                var gradientTextFigure = new vdText(Document)
                {
                    TextString = $"{Math.Round(categoryItem.DegreeFrom, 3)}° to {Math.Round(categoryItem.DegreeTo, 3)}°",
                    Height = TXTHEIGHT,
                    Layer = layer
                };

                var borderFigure = new vdRect(Document)
                {
                    Width = TXTHEIGHT,
                    Height = TXTHEIGHT,
                    Layer = layer,
                    PenColor = new vdColor(Color.White),
                    HatchProperties = new vdHatchProperties
                    {
                        FillMode = VdConstFill.VdFillModeSolid,
                        FillColor = new vdColor(categoryItem.Color)
                    }
                };

                // Divides by 1,000,000 to turn square millimetres into the m2 shown in the header,
                // e.g. 12345678 becomes "12.35". A category missing from the dictionary shows "0".
                var areaText = area.ContainsKey(categoryItem) ? (area[categoryItem] / 1000000.0).ToString("#.##") : "0";
                var areaFigure = new vdText(Document)
                {
                    TextString = areaText,
                    Height = TXTHEIGHT,
                    Layer = layer
                };

                var commentFigure = new vdText(Document)
                {
                    TextString = categoryItem.Comment,
                    Height = TXTHEIGHT,
                    Layer = layer
                };

                table.AddRow(gradientTextFigure, borderFigure, areaFigure, commentFigure);
            }

            // Gap between the bottom of the map and the table, also counted in the return value.
            const double extraE = 30000;

            // Anchors the table at the map's left edge, lowered by extraPadding plus the gap.
            var figures = table.Insert(new gPoint(gradientProfileFigurePoint.Left, gradientProfileFigurePoint.Bottom - extraPadding - extraE), Document, layer);
            var floorPlanTitleBBox = new vdEntities(figures.ToArray()).GetBoundingBox(true, true);

            // The title's baseline sits on the lower-left corner of the inserted table's bounding
            // box.
            var title = new vdText(Document)
            {
                VerJustify = VdConstVerJust.VdTextVerBaseLine,
                InsertionPoint = new gPoint(floorPlanTitleBBox.Left, floorPlanTitleBBox.Bottom),
                TextString = tableTitle,
                Height = TXTHEIGHT,
                Layer = layer
            };

            Document.Model.Entities.Add(title);

            return floorPlanTitleBBox.Height + title.Height + extraE;
        }

        /// <summary>
        /// Selects every entity on the named layer through a filter and returns their combined
        /// bounding box.
        /// </summary>
        private Box GetDrawingBoundingBox(string layerName)
        {
            var filter = new vdFilterObject();
            filter.Layers.AddItem(layerName);
            var selection = new vdSelection();
            selection.SetUnRegisterDocument(Document);
            selection.FilterSelect(filter);
            return selection.GetBoundingBox();
        }

        /// <summary>
        /// Removes the figures but keeps both layers, and does not redraw; call Redraw afterwards.
        /// </summary>
        public void Clear()
        {
            var filter = new vdFilterObject();
            filter.Layers.AddItem(GradientMapLayerName);
            filter.Layers.AddItem(GradientTableLayerName);
            vdSelection selection = new vdSelection();
            selection.SetUnRegisterDocument(Document);
            selection.FilterSelect(filter);

            foreach (vdFigure figure in selection)
            {
                Document.Model.Entities.RemoveItem(figure);
            }
        }

        public void Redraw()
        {
            Document.ZoomExtents();
            Document.Redraw(true);
        }
    }
}
