/*
 * Base for slope symbol drawers that put marks on a platform area in a VectorDraw document. A
 * static factory picks the subclass by symbol type. The public draw methods ask the subclass for
 * figures through DrawCut or DrawFill, then DrawFigures adds them to the model along with a closed
 * outline of the platform boundary. Subclasses share helpers that clip a line or a polygon to the
 * platform boundary and that create figures tied to the shared document.
 */
namespace DALSARIO.EW3D.EWReport.AutoslopeDraw.SlopeSymbols
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using DALSARIO.CGAPINet;
    using DALSARIO.Geometry;
    using DALSARIO.Parameters;
    using DALSARIO.VectorDrawUtilities.Convertor;

    using VectorDraw.Professional.vdFigures;
    using VectorDraw.Professional.vdObjects;
    using VectorDraw.Professional.vdPrimaries;

    public abstract class SlopeSymbol
    {
        /// <summary>
        /// Document that every figure is created for and added to.
        /// </summary>
        protected vdDocument document;

        /// <summary>
        /// The slope height reaches only ArcSymbol and the tadpole interval reaches only
        /// TadpoleSymbol; any other type throws.
        /// </summary>
        public static SlopeSymbol Get(vdDocument document, SlopeSymbolType type, double slopeHeight, int tadpoleInterval)
        {
            switch (type)
            {
                case SlopeSymbolType.Arc:
                    return new ArcSymbol(document, slopeHeight);
                case SlopeSymbolType.StandardLine:
                    return new StandardLineSymbol(document);
                case SlopeSymbolType.Tadpole:
                    return new TadpoleSymbol(document, tadpoleInterval);
                default: throw new ArgumentOutOfRangeException("Symbol type is not defined");
            }
        }

        protected SlopeSymbol(vdDocument document)
        {
            this.document = document;
        }

        protected abstract List<vdFigure> DrawCut(DrawingArea drawingBound, Polygon3D currentPlatformBound3D, vdLayer layer);

        protected abstract List<vdFigure> DrawFill(DrawingArea drawingBound, Polygon3D currentPlatformBound3D, vdLayer layer);

        /// <summary>
        /// Sets each figure's layer and adds it to the model, then adds the platform boundary as a
        /// closed polyline on the same layer, so each draw call also outlines the platform.
        /// </summary>
        private void DrawFigures(List<vdFigure> entities, Polygon3D platformBound, vdLayer vlayer)
        {
            foreach (var entity in entities)
            {
                entity.Layer = vlayer;
                this.document.Model.Entities.AddItem(entity);
            }

            var vdPlineFigure = this.GetEntity<vdPolyline>();
            vdPlineFigure.Layer = vlayer;
            vdPlineFigure.Flag = VectorDraw.Professional.Constants.VdConstPlineFlag.PlFlagCLOSE;
            vdPlineFigure.VertexList.AddRange(GeometryConvert.ToGPoint(platformBound.PtList));
            this.document.Model.Entities.AddItem(vdPlineFigure);
        }

        public void DrawPlatformFill(Polygon3D platformBound, DrawingArea drawingBound, vdLayer layer)
        {
            var entities = this.DrawFill(drawingBound, platformBound, layer);
            this.DrawFigures(entities, platformBound, layer);
        }

        /// <summary>
        /// Slope-in drawing uses the same DrawCut output as DrawPlatformCut.
        /// </summary>
        public void DrawPlatformSlopeIn(Polygon3D platformBound, DrawingArea drawingBound, vdLayer layer)
        {
            var entities = this.DrawCut(drawingBound, platformBound, layer);
            this.DrawFigures(entities, platformBound, layer);
        }

        public void DrawPlatformCut(Polygon3D platformBound, DrawingArea drawingBound, vdLayer layer)
        {
            var entities = this.DrawCut(drawingBound, platformBound, layer);
            this.DrawFigures(entities, platformBound, layer);
        }

        /// <summary>
        /// Clips the start-end segment to the platform boundary: with two or more crossings the
        /// first two become the new segment, otherwise the segment is returned unclipped.
        /// </summary>
        protected LineD GetLine(Polygon3D currPlatformBound3D, PointD startPoint, PointD endPoint)
        {
            LineD startEndLine = new LineD(startPoint, endPoint);
            List<PointD> possibleIntersections = ((PolygonD)currPlatformBound3D).Intersect2(startEndLine);
            if (possibleIntersections.Count < 2)
            {
                return startEndLine;
            }

            return new LineD(possibleIntersections[0], possibleIntersections[1]);
        }

        /// <summary>
        /// Subtracts the counter-clockwise form of the given points from the platform boundary and
        /// returns the first interior ring of the first result, or null when the difference is
        /// empty or has no interior ring.
        /// </summary>
        protected PolygonD GetPolyLine(Polygon3D currentPlatformBound3D, List<PointD> points)
        {
            var poly = new PolyHoles(new PolygonD(points).ReturnCounterClockWise(), System.Array.Empty<PolygonD>());
            var result = CGAPIInteropWrapper.PolygonBoolean(
                new PolyHoles((PolygonD)currentPlatformBound3D, System.Array.Empty<PolygonD>()), poly,
                PolyOp.Difference);
            PolygonD allowRegion = null;
            if (result.Count != 0)
            {
                var holes = result.First();
                if (holes.Interiors.Count != 0)
                {
                    allowRegion = holes.Interiors.First();
                }
            }

            return allowRegion;
        }

        /// <summary>
        /// Same difference as the 2D overload, but every point of the returned ring gets the
        /// average Z of the input points.
        /// </summary>
        protected Polygon3D GetPolyLine(
            Polygon3D currentPlatformBound3D,
            List<Point3D> points)
        {
            var poly = new PolyHoles((PolygonD)new Polygon3D(points).ReturnCounterClockWise(), System.Array.Empty<PolygonD>());
            var result = CGAPIInteropWrapper.PolygonBoolean(
                new PolyHoles((PolygonD)currentPlatformBound3D, System.Array.Empty<PolygonD>()), poly,
                PolyOp.Difference);
            Polygon3D allowRegion = null;

            // An empty point list makes Average throw before any geometry is used.
            var avgZ = points.Average(p => p.Z);
            if (result.Count != 0)
            {
                var holes = result.First();

                if (holes.Interiors.Count != 0)
                {
                    allowRegion = (Polygon3D)holes.Interiors.First();

                    for (var i = 0; i < allowRegion.PtList.Count; i++)
                    {
                        allowRegion.PtList[i] = new Point3D(allowRegion.PtList[i].X, allowRegion.PtList[i].Y, avgZ);
                    }
                }
            }

            return allowRegion;
        }

        /// <summary>
        /// Creates a figure bound to the document with its defaults applied, but not added to the
        /// model; callers add it themselves, as DrawFigures does.
        /// </summary>
        protected T GetEntity<T>()
            where T : vdFigure, new()
        {
            var entity = new T();
            entity.SetUnRegisterDocument(this.document);
            entity.setDocumentDefaults();

            return entity;
        }
    }
}
