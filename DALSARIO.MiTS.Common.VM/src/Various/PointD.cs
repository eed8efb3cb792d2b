/*
 * Value types for a cursor position: a point plus a sequence of named values (Coordinate) attached
 * to it. Every constructor chains to the point-only one, so Coordinates starts empty and is
 * replaced when values are given. A default-constructed MousePosition skips the constructors and
 * has null Coordinates.
 */
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;

namespace DALSARIO.MiTS.Common.VM.Various
{
  public readonly struct Coordinate
  {
    public string Key { get; }
    public double Value { get; }

    public Coordinate(string key, double value)
    {
      Key = key;
      Value = value;
    }
  }

  public readonly struct MousePosition
  {
    public PointD Position { get; }
    public IEnumerable<Coordinate> Coordinates { get; }

    public MousePosition(PointD point)
    {
      Position = point;
      Coordinates = Enumerable.Empty<Coordinate>();
    }

    public MousePosition(PointD point, params Coordinate[] coordinates) : this(point, (IEnumerable<Coordinate>)coordinates) { }

    public MousePosition(PointD point, IEnumerable<Coordinate> coordinates) : this(point)
    {
      Coordinates = coordinates;
    }
  }
}
