/*
 * Wraps a VectorDraw 3D face, passing its edge visibility and vertex list straight through and
 * giving it a center taken from the midpoint of its bounding box.
 */
using DALSARIO.Geometry;
using DALSARIO.VectorDrawUtilities.Convertor;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;

namespace DALSARIO.VectorDrawUtilities.Entity
{
    public sealed class V3DFace : VGeometry
    {
        public new vd3DFace Me => primary as vd3DFace;
        public override Point3D Center
        {
            get => GeometryConvert.FromValue(Me.BoundingBox.MidPoint);
            // Moving the face by the difference between the target and the current bounding-box
            // midpoint puts that midpoint on the target. For example, midpoint (1,1,0) and target
            // (4,5,0) translate by (3,4,0).
            set
            {
                var target = GeometryConvert.ToGPoint(value);
                var center = Me.BoundingBox.MidPoint;
                var translate = new Matrix();
                translate.TranslateMatrix(target.x - center.x, target.y - center.y, target.z - center.z);
                Me.Transformby(translate);
            }
        }



        public V3DFace(vd3DFace m) : base(m) { }
        public int EdgeVisibility { get => Me.EdgeVisibility; set => Me.EdgeVisibility = value; }
       public gPoints VertexList => Me.VertexList;
    }
}
