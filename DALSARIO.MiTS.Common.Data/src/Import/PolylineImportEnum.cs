namespace DALSARIO.MiTS.Common.Data.Import;

/// <summary>
/// How drawing figures become polygons: each polyline as one polygon, or lines joined into the
/// areas they enclose.
/// </summary>
public enum PolylineImportEnum
{
    AsPolyline,
    AsLine,
}
