/*
 * Models a pipe segment as a DigitalRune cylinder from V1 to V2 and gives the EntityObjectCreation
 * base its shape, centre and rotation. Lines given in plan are placed at height zero. The cylinder
 * height is the segment length, and the rotation turns the Y axis onto the direction V1→V2.
 */
using DigitalRune.Geometry.Shapes;
using DigitalRune.Mathematics.Algebra;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;
using System;

namespace DALSARIO.MiTS.Data.Engine.ClashAnalysis.CollisionDetection
{
    public class CylinderObjectCreation : EntityObjectCreation<CylinderShape>
    {
        public Vector3F V1 { get; private set; }
        public Vector3F V2 { get; private set; }
        public double Radius { get; private set; }
        /// <summary>
        /// Midpoint of the two ends; for example V1 (0,0,0) and V2 (4,2,0) give (2,1,0).
        /// </summary>
        protected override Vector3F Center
        {
            get
            {
                var ct = (V1 + V2);
                return new Vector3F((float)(ct.X / 2), (float)(ct.Y / 2), (float)(ct.Z / 2));
            }
        }

        public CylinderObjectCreation(LineD line, double rad, ClashingEntity entityType, int lineSegIndex = -1) 
            : this(new Vector3F((float)line.StartPoint.X, (float)line.StartPoint.Y, 0), new Vector3F((float)line.EndPoint.X, (float)line.EndPoint.Y,0), rad, entityType, lineSegIndex)
        {
        }

        public CylinderObjectCreation(Vector3F v1, Vector3F v2, double rad, ClashingEntity entityType, int lineSegIndex = -1)
            : base(entityType, lineSegIndex)
        {
            V1 = v1;
            V2 = v2;
            Radius = rad;
        }
        #region Internals

        protected override CylinderShape CreateShape()
        {
            return new CylinderShape((float)Radius, (V2 - V1).Length);
        }

        protected override QuaternionF CreateQuaternion()
        {
            var normHorz = new Vector3F(0, 1, 0);
            var cylYAxis = V2 - V1;

            return CalQuarternion(normHorz, cylYAxis);
        }

        /// <summary>
        /// Shortest-arc rotation from v1 to v2: w = |v1||v2| + v1·v2 with axis v1×v2, once
        /// normalised, gives the half-angle form. For v1 (0,1,0) and v2 (2,0,0), w = 2 and v =
        /// (0,0,-2), a −90° turn about Z that maps Y onto X.
        /// </summary>
        private static QuaternionF CalQuarternion(Vector3F v1, Vector3F v2)
        {
            float a = (float)Math.Sqrt(Vector3F.Dot(v1, v1) * Vector3F.Dot(v2, v2));
            float w = a + Vector3F.Dot(v1, v2);

            Vector3F v;
            // For near-opposite vectors w is about zero and the cross product gives no usable
            // axis, so a 180° turn about an axis perpendicular to v1 is used; for v1 (0,1,0) that
            // axis is Z.
            if (w < (1.0E-6f * a))
            {
                w = 0.0f;
                v = (Math.Abs(v1.X) > Math.Abs(v1.Z)) ? new Vector3F(-v1.Y, v1.X, 0.0f) : new Vector3F(0.0f, -v1.Z, v1.Y);
            }
            else
            {
                v = Vector3F.Cross(v1, v2);
            }

            return new QuaternionF(w, v).Normalized;
        }
        #endregion
    }
}
