/*
 * Edge input view model. AddEdge takes start, intermediate and end points with a tolerance and
 * returns a bool; an offset text box sits beside it.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.VM.Renderers;
using System.Collections.Generic;

namespace DALSARIO.Networks.InputModes
{
    public interface IEdgeInputVM
    {
        OffsetTextBoxVM TextBox { get; }

        bool AddEdge(PointD startPoint, List<PointD> intermediates, PointD endPoint, double tolerance);
    }
}
