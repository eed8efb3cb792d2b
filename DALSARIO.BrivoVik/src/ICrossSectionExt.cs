/*
 * Extension helpers give a cross-section a label and a line across a road string. A plain
 * cross-section type and a comparer order and match sections by chainage alone.
 */
using System.Collections.Generic;
using DALSARIO.RenviTra.Engine;
using DALSARIO.Geometry;

namespace DALSARIO.BrivoVik;

public static class ICrossSectionExt
{
 public static string GetMark(this ICrossSection xsect, RoadString rs, ChainageFormatter format)
 {
  // An explicit Mark takes precedence. Otherwise the offset chainage is formatted with up to three
  // optional decimals.
  return xsect.Mark ?? format.Format(rs.GetOffsetChainage(xsect.Chainage), 3, true);
 }

 public static LineD GetLine(this ICrossSection xsect, RoadString rs)
 {
  // The left length is negated, so the line runs from the left offset to the right offset across
  // the road at that chainage.
  var l = rs.GetPointOnAdjustedLine(xsect.Chainage, -xsect.LeftLength) * 1000; // in mm
  var r = rs.GetPointOnAdjustedLine(xsect.Chainage, xsect.RightLength) * 1000; // in mm
  return new LineD(l, r);

 }

}

sealed class CrossSectionAppGen : ICrossSection
{
 public CrossSectionAppGen(double chainage)
 {
  this.Chainage = chainage;
 }

 public CrossSectionAppGen(double chainage, string mark)
 {
  this.Chainage = chainage;
  this.Mark = mark;
 }

 public string Mark { get; set; }
 public double Chainage { get; set; }
 public double LeftLength { get; set; }
 public double RightLength { get; set; }

}

sealed class ICrossSectionComparer : IComparer<ICrossSection>, IEqualityComparer<ICrossSection>
{
 public int Compare(ICrossSection x, ICrossSection y)
 {
  return x.Chainage.CompareTo(y.Chainage);
 }

 public bool Equals(ICrossSection x, ICrossSection y)
 {
  if (ReferenceEquals(x, y))
   return true;
  if (x is null || y is null)
   return false;
  // Sections at the same chainage count as equal even if their marks differ, so a hash set keeps
  // only one of them.
  return x.Chainage == y.Chainage;
 }

 public int GetHashCode(ICrossSection obj)
 {
  if (obj is null)
   return 0;
  return obj.Chainage.GetHashCode();
 }
}
