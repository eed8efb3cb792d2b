/*
 * A vdFigure holding one slope layer's polygon and its arcs. Its bounding rectangle is recomputed
 * from SlopeArea on every read.
 */
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Convertor;

using VectorDraw.Geometry;
using VectorDraw.Professional.vdPrimaries;

namespace DALSARIO.EW3D.EWReport.VDrawCompositeObject
{
    public class ArcSingleLayerObject : vdFigure
    {
        public Polygon3D SlopeArea { get; set; }
        public System.Collections.Generic.List<Arc3D> Arcs { get; set; }

        public RectangleD BoundingBoxRect { get { return ((PolygonD)this.SlopeArea).RectBound(); } }

        public ArcSingleLayerObject()
        {
        }

        public ArcSingleLayerObject(Polygon3D slopeArea, System.Collections.Generic.List<Arc3D> arcs, vdLayer layer)
        {
            this.SlopeArea = slopeArea;
            this.Arcs = arcs;
            this.Layer = layer;
        }

        /// <summary>
        /// This box is unscaled, whereas ArcHatchCustomObjects.BoundingBox multiplies the same
        /// rectangle by its scale factor.
        /// </summary>
        public override Box BoundingBox
        {
            get { return new Box(this.BoundingBoxRect.BotLeft.ToGPoint(), this.BoundingBoxRect.TopRight.ToGPoint()); }
        }
    }
}
