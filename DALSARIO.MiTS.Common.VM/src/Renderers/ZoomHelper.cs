/*
 * Computes the area to zoom to from the renderers' registered bounds, adding the tracing's zoom
 * region when tracing is shown and loaded. Set, Remove and Extents take the same lock on the
 * bounding-box union, whose Bounds getter also writes its cache. With nothing to measure, Extents
 * falls back to a fixed square from the origin.
 */
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.MiTS.Common.VM.Renderers
{
  public class ZoomHelper
  {
    private readonly BoundingBoxUnion _box = new();

    public RectangleD Extents
    {
      get
      {
        lock (_box)
        {
          if (Tracing is { ShowTracing: true, IsLoaded: true })
          {
            // Union skips a null side, so either region alone is enough.
            return RectangleDExt.Union(EntityRegion, TracingRegion)
              ?? new RectangleD(0, 0, 10000, 10000);
          }
          return EntityRegion ?? new RectangleD(0, 0, 10000, 10000);
        }
      }
    }

    public RectangleD? EntityRegion => _box.Bounds;
    private RectangleD? TracingRegion
    {
      get
      {
        var zoomRegion = Tracing?.ZoomRegion;
        if (zoomRegion is null) return null;
        int scaleFactor = 1;
        return new RectangleD(
          zoomRegion.Left * scaleFactor,
          zoomRegion.Bottom * scaleFactor,
          zoomRegion.Width * scaleFactor,
          zoomRegion.Height * scaleFactor);
      }
    }
    public TracingData? Tracing { get; set; }

    public void Set(object renderer, RectangleD bounds)
    {
      lock (_box)
      {
        _box.Set(renderer, bounds);
      }
    }

    public void Remove(object renderer)
    {
      lock (_box)
      {
        _box.Remove(renderer);
      }
    }
  }
}
