namespace DALSARIO.MiTS.Common.Data.DataStructures;

/// <summary>
/// Object snap kinds, combinable as flags, with the values of the drawing engine's snap modes, so
/// that a stored snap mode casts to this type.
/// </summary>
[Flags]
public enum OnSnapMode
{
    END = (int)VectorDraw.Geometry.OsnapMode.END,
    NEA = (int)VectorDraw.Geometry.OsnapMode.NEA,
    INTERS = (int)VectorDraw.Geometry.OsnapMode.INTERS,
}
