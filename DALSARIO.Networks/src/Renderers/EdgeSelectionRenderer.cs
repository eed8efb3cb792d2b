/*
 * Highlights the selected edges by outlining each straight segment of an edge with a closed
 * rectangle. The offset of six pixels on each side and the pen width of three pixels are both
 * derived from the render's pixel size, so the highlight keeps the same screen size at any zoom.
 */
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using DALSARIO.MiTS.Common.UI.SF.Rendering;
using DALSARIO.MiTS.Common.VM.Renderers;
using DALSARIO.Networks.Data;
using DALSARIO.Geometry;
using VectorDraw.Render;
using DALSARIO.VectorDrawUtilities.Convertor;
using System.Collections;

namespace DALSARIO.Networks.Renderers
{
  public class EdgeSelectionRenderer<T> : SelectionRendererBase<T>
      where T : IEdge
  {
    public EdgeSelectionRenderer(SelectionRendererVMBase<T> vm) :
        base(vm)
    {
    }

    protected override IEnumerable<vdFigure> Draw(vdRender render)
    {
      foreach (var edge in ViewModel.Items)
      {
        foreach (var profile in Profile(edge, render.PixelSize * 6))
        {
          var plyl = Create<vdPolyline>();
          plyl.VertexList = GeometryConvert.ToVertex(profile.PointList);
          plyl.Flag = VdConstPlineFlag.PlFlagCLOSE;
          plyl.PenWidth = render.PixelSize * 3;

          yield return plyl;
        }
      }
    }

    /// <summary>
    /// Consecutive points are paired, so n points give n - 1 rectangles and an edge with fewer than
    /// two points gives none; points (0,0), (10,0), (10,5) yield two.
    /// </summary>
    static IEnumerable<PolygonD> Profile(T d, double size)
    {
      var lines = d.Points.Zip(d.Points.Skip(1), (p1, p2) => new LineD(p1, p2)).ToList();
      for (int i = 0; i < lines.Count; i++)
      {
        var line = lines[i];
        var p1 = line.ParallelLine(-size);
        var p2 = line.ParallelLine(size);
        var pl = new PolygonD();
        // Corners run start to end on one side and end back to start on the other, so the closed
        // outline doesn't cross itself.
        pl.Add(p1.StartPoint);
        pl.Add(p1.EndPoint);
        pl.Add(p2.EndPoint);
        pl.Add(p2.StartPoint);
        yield return pl;
      }
    }
  }
}
