/*
 * Turns a linked chain of cut sections into one CutLine polyline; only the head of a chain, the
 * section with no Prev, is converted, and every other section returns null, so each chain yields a
 * single line.
 */
using System;
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.EW3D.Data.Compatibility
{
    public class CutLineConverter
    {
        public Entities.CutLine Convert(EW3D.Data.CutSection cutSection)
        {
            if (cutSection.Prev != null)
            {
                return null;
            }
            else
            {
                List<PointD> points = new List<PointD>();
                points.Add(cutSection.Line.StartPoint);
                points.Add(cutSection.Line.EndPoint);
                EW3D.Data.CutSection current = cutSection;
                // Follows the Next links and adds each section's end point, e.g. sections A→B,
                // B→C, C→D give A, B, C, D; the start points of later sections are not read.
                while (current.Next != null)
                {
                    current = current.Next;
                    points.Add(current.Line.EndPoint);
                }
                return new Entities.CutLine(points, cutSection.Mark, new Plotter.CutSectPlotterSettings());
            }
        }
    }
}
