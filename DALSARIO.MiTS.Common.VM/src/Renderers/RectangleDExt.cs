/*
 * Computes the smallest rectangle enclosing a set of rectangles.
 */
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Common.VM.Renderers
{
  public static class RectangleDExt
  {
    public static RectangleD? Union(params RectangleD[] rects) => Union((IEnumerable<RectangleD?>)rects.ToArray());

    public static RectangleD? Union(IEnumerable<RectangleD?> rects)
    {
      RectangleD? union = null;
      foreach (var rect in rects)
      {
        if (rect is null) continue;
        // The first rectangle is rebuilt from its corners, so the result is a new object; example:
        // corners (0,0)-(2,2) and (1,-1)-(3,1) merge to (0,-1)-(3,2).
        if (union is null) union = new(rect.BotLeft, rect.TopRight);
        else union = new(new(Math.Min(rect.Left, union.Left), Math.Min(rect.Bottom, union.Bottom)),
          new(Math.Max(rect.Right, union.Right), Math.Max(rect.Top, union.Top)));
      }
      // Null when the input is empty or holds only nulls.
      return union;
    }
  }
}
