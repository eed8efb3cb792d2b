/*
 * Builds arrowhead outlines along a line. The three-dimensional overload yields two triangles of
 * three vertices each, placed around a point at a chosen ratio of the line's length. The
 * two-dimensional overload casts its line and delegates.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Geometry;
using VectorDraw.Geometry;

namespace DALSARIO.MiTS.Common.UI.SF.Rendering.Utils
{
    public static class RendererHelper
    {
        /// <summary>
        /// Legacy, generate arrow that is pointing to midpoint of refLine
        /// </summary>
        /// <param name="refLine">the reference line</param>
        /// <returns>Vertices for the arrow</returns>
        public static IEnumerable<Vertexes> GenerateArrowVertices(Line3D refLine, double arrowSize, double insertionR = 0.5, bool reverse = false)
        {
            // Reversing the line and mirroring the ratio keeps the same insertion point but turns
            // the arrows toward the original start.
            if (reverse)
            {
                refLine = refLine.Reverse();
                insertionR = 1.0 - insertionR;
            }
            var halfLength = refLine.Length * insertionR;
            var offset = arrowSize;
            Vertexes res = new Vertexes();
            // Vertices 0-2 form the first triangle and 3-5 the second; the middle vertex of each
            // has zero cross offset and the outer two ±arrowSize. For length 1000, ratio 0.5 and
            // arrowSize 40, the along-line distances are 400,450,400 and 550,600,550, so both tips
            // face the end with a 100-unit gap around the midpoint.
            for (int i = 0; i < 6; i++)
            {
                if (i == 3) 
                {
                    yield return res;
                    res = new Vertexes();
                }

                double o = 0;
                switch (i)
                {
                    case 0: o = offset; break;
                    case 2: o = -offset; break;
                    case 3: o = offset; break;
                    case 5: o = -offset; break;
                }

                double l = 0;
                switch (i)
                {
                    case 0: case 2:
                        l = halfLength - 50.0 - offset / 0.8;
                        break;
                    case 3: case 5:
                        l = halfLength + 50.0;
                        break;
                    case 1: l = halfLength - 50; break;
                    case 4: l = halfLength + 50.0 + offset / 0.8; break;
                }

                // Z is interpolated linearly between the line's end heights by the distance l.
                var zt = refLine.StartPoint.Z + (refLine.EndPoint.Z - refLine.StartPoint.Z) * l / refLine.Length;
                var pt = ((LineD) refLine).PerpendicularPoint_Abs(o, l);
                res.Add(new gPoint(pt.X, pt.Y, zt)); 
            }
            yield return res;
        }

        public static IEnumerable<Vertexes> GenerateArrowVertices(LineD refLine, double arrowSize, double insertionR = 0.5, bool reverse = false)
        {
            return GenerateArrowVertices((Line3D) refLine, arrowSize, insertionR, reverse);
        }
    }
}
