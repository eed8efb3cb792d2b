/*
 * Indexes each line endpoint to the lines that touch it. The constructor only stores the list, and
 * Generate must run to fill the map. Points are matched by PointD equality.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms;

public class PointLineMap
{
    public Dictionary<PointD, List<LineD>> PointLineConnection { get; private set; }

    public List<LineD> Lines { get; private set; }

    public PointLineMap(List<LineD> lines)
    {
        Lines = lines;
        PointLineConnection = new Dictionary<PointD, List<LineD>>();
    }

    public void Generate()
    {
        for (int i = 0; i < Lines.Count; i++)
        {
            AddLine(i, Lines[i].StartPoint);
            AddLine(i, Lines[i].EndPoint);
        }
    }

    private void AddLine(int i, PointD sp)
    {
        if (!PointLineConnection.ContainsKey(sp))
        {
            PointLineConnection[sp] = new List<LineD>();
        }
        // A line whose start equals its end is listed twice under that point.
        PointLineConnection[sp].Add(Lines[i]);
    }
}
