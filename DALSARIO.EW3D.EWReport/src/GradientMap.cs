/*
 * Pairs 3D polygons with their slope in degrees, taken from terrain mesh faces, from platform
 * point sets, or from platforms with their sub-platforms; each angle comes from GetGradientAngle.
 */
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;
using DALSARIO.EW3D.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.EWReport
{
  public class GradientMap
  {
    public IEnumerable<Tuple<Polygon3D, double>> Generate(ElementCoordinate3D terrainMesh)
    {
      return terrainMesh.SurfaceList().Select(
        (surface) => Tuple.Create(surface, GetGradientAngle(surface)));
    }

    public IEnumerable<Tuple<Polygon3D, double>> Generate(Platforms platforms)
    {
      var gradientAngle = platforms.List.Select(platform => new Polygon3D(platform.ValidPoint3D));

      return from poly in gradientAngle
             select Tuple.Create(poly, GetGradientAngle(poly));
    }

    /// <summary>
    /// Yields lazily, giving each platform's boundary polygon followed by its sub-platforms; a
    /// platform with an empty boundary is skipped together with all its sub-platforms.
    /// </summary>
    public IEnumerable<Tuple<Polygon3D, double>> Generate(Dictionary<EW3D.EWData.Platform, List<EW3D.EWData.SubPlatform2>> platformsWithSubplatforms)
    {
      foreach (var platformsWithSubplatform in platformsWithSubplatforms)
      {
        var basePolygon = platformsWithSubplatform.Key.PolyBound3D();

        if (basePolygon.Count() != 0)
        {
          yield return Tuple.Create(basePolygon, GetGradientAngle(basePolygon));

          foreach (var subplatform in platformsWithSubplatform.Value)
          {
            var subPolygon = new Polygon3D(subplatform.PtList);
            yield return Tuple.Create(subPolygon, GetGradientAngle(subPolygon));
          }
        }
      }
    }

    /// <summary>
    /// Converts the Angle of the polygon's plane from radians to degrees.
    /// </summary>
    public static double GetGradientAngle(Polygon3D face)
    {
      return XMath.Rad2Deg(face.Plane().Angle);
    }
  }
}
