/*
 * Draws slope symbols for a sub-platform into a layer through the SlopeSymbol it holds. Only
 * SubPlatform2 is handled. Its outline is passed counter-clockwise, together with a DrawingArea
 * built from the minimum-area bounding box of its plan, and the platform's slope direction and
 * condition pick slope-in, cut or fill drawing.
 */
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWReport.AutoslopeDraw.SlopeSymbols;
using DALSARIO.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.EW3D.EWReport.AutoslopeDraw
{
    public class SlopeSymbolGenerator
    {
        /// <summary>
        /// The constructor always sets this. When it is false, inward slopes fall through to cut or
        /// fill drawing.
        /// </summary>
        public bool SlopeInOwnLayer { get; set; } = true;

        public SlopeSymbolGenerator(SlopeSymbol symbol, bool slopeInOwnLayer)
        {
            this.SlopeInOwnLayer = slopeInOwnLayer;
            Symbol = symbol;
        }

        public SlopeSymbol Symbol { get; set; }

        /// <summary>
        /// 產生邊坡
        /// </summary>
        public void Generate(ISubPlatform subPlatform, vdLayer layer)
        {
            if (!(subPlatform is SubPlatform2))
            {
                return;
            }

            var newPlatform = subPlatform as SubPlatform2;

            var allArcPoly = new PolygonD(subPlatform.PtList.ConvertTo2D()).ReturnCounterClockWise();

            var polygon = new Polygon3D(subPlatform.PtList);

            // The bounding box edges give DrawingArea the top and bottom sides it picks between.
            var area = new DrawingArea(allArcPoly.MinimumAreaBoundingBox().GetPolyLines(), newPlatform);

            // The slope-in case is checked first, so an inward slope in its own layer is never
            // drawn as cut or fill.
            if (newPlatform.SlopeOutOrIn == Direction.In && this.SlopeInOwnLayer)
            {
                Symbol.DrawPlatformSlopeIn(polygon.ReturnCounterClockWise(), area, layer);
            }
            else if (newPlatform.PlatformCondition == PlatFormCondition.原始地型)
            {
                Symbol.DrawPlatformCut(polygon.ReturnCounterClockWise(), area, layer);
            }
            else
            {
                Symbol.DrawPlatformFill(polygon.ReturnCounterClockWise(), area, layer);
            }
        }
    }
}
