/*
 * Shows supplied geometry in a modal window for visual inspection. The constructor fills the form
 * with a VectorDraw control, callers then set the geometry properties, and on load each line,
 * point and polygon becomes an entity in that control's document before the view zooms to fit.
 */
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Convertor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.Control;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;

namespace DALSARIO.VectorDrawUtilities.WinForm.Debug
{
    /// <summary>
    /// Used for debugging
    /// </summary>
    public class QuickPlot : Form
    {
        public static void Show(IEnumerable<LineD> lines)
        {
            // ShowDialog blocks the caller until the user closes the window.
            new QuickPlot() { Lines = lines }.ShowDialog();
        }

        public QuickPlot()
        {
            var baseControl1 = new VectorDrawBaseControl() { Dock = DockStyle.Fill, AllowDrop = false };
            // This is the first control added, and OnLoad depends on that when it reads
            // Controls[0].
            Controls.Add(baseControl1);
        }

        public IEnumerable<LineD> Lines { get; set; }

        public IEnumerable<Arc> Arcs { get; set; }

        public IEnumerable<PointD> Points { get; set; }

        public IEnumerable<PolygonD> Polygons { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The cast relies on the constructor's VectorDraw control still being the first child.
            var vdDocument = ((VectorDrawBaseControl) this.Controls[0]).ActiveDocument;

            // A null collection is treated as empty, so any of these properties can be left unset.
            foreach (var line in Lines ?? Enumerable.Empty<LineD>())
            {
                vdDocument.Model.Entities.Add(new vdLine(vdDocument, new gPoint(line.StartPoint.X, line.StartPoint.Y),
                    new gPoint(line.EndPoint.X, line.EndPoint.Y)));
            }

            foreach (var point in Points ?? Enumerable.Empty<PointD>())
            {
                vdDocument.Model.Entities.Add(new vdPoint(vdDocument, new gPoint(point.X, point.Y)));
            }

            foreach (var polygon in Polygons ?? Enumerable.Empty<PolygonD>())
            {
                // Each vertex is converted to a gPoint, and the closed flag makes the last vertex
                // join back to the first.
                var plineObj = new vdPolyline(vdDocument, new gPoints(polygon.PointList.Select(pt => GeometryConvert.ToGPoint(pt)).ToArray()));
                plineObj.Flag = VdConstPlineFlag.PlFlagCLOSE;
                plineObj.PenColor.SystemColor = System.Drawing.Color.Pink;
                plineObj.HatchProperties = new vdHatchProperties(VdConstFill.VdFillModePattern);
                plineObj.HatchProperties.FillBkColor.SystemColor = System.Drawing.Color.Green;
                plineObj.HatchProperties.FillColor.SystemColor = System.Drawing.Color.Purple;
                vdDocument.Model.Entities.Add(plineObj);
            }

            // This runs after every entity is added, so the view frames the whole drawing.
            vdDocument.ZoomExtents();
        }
    }
}
