/*
 * Warns when the corner areas of two T junctions overlap. Each junction side, left or right, is
 * approximated by a triangle built from its last geometry element. Every pair of junctions is
 * tested in all four side combinations through CGAPIInteropWrapper.OverlappedPolygons.
 * JunctionOrRoadChanged carries Delegator attributes for each junction's radii and its roads'
 * horizontal updating flag. When its change arrives, all outputs are cleared and one warning is
 * added per overlapping pair.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.Verification;
using DALSARIO.Road.Data.Entities;
using DALSARIO.Road.Data.Entities.Junctions;
using DALSARIO.Road.Engine.EntityEngines.Junctions;
using DALSARIO.Road.Engine.Geometry;
using DALSARIO.Road.Engine.Ranges;

namespace DALSARIO.Road.Engine.Verification
{
    public class JunctionsOverlapVerification:VerificationBase
    {
       public ReadOnlyObservableCollection<JunctionTEngine> Junctions { get; }

       private readonly IEntityDisplayFactory<IEnumerable<JunctionT>> _displayFac;
       
       /// <summary>
       /// Selects which of a junction's two corners, and so which set of geometries, is tested.
       /// </summary>
       public enum Dir{Left,Right}
       
       /// <summary>
       /// Holds no value; it exists only so that its change notification can trigger the overlap
       /// check.
       /// </summary>
       [Delegator(nameof(Junctions),"**items**",nameof(JunctionT.LeftRadius))]
       [Delegator(nameof(Junctions),"**items**",nameof(JunctionT.RightRadius))]
       [Delegator(nameof(Junctions),"**items**",nameof(JunctionT.MajorRoad),nameof(EntityEngines.RoadStringEngine.IsHorizontalUpdating))]
       [Delegator(nameof(Junctions),"**items**",nameof(JunctionT.MinorRoad),nameof(EntityEngines.RoadStringEngine.IsHorizontalUpdating))]
       public object JunctionOrRoadChanged => null;

       /// <summary>
       /// Computed anew on each read; each element names both junctions and the side of each that
       /// overlaps.
       /// </summary>
       public List<((Dir dir,JunctionT junc) junctionTuple1, (Dir,JunctionT) junctionTuple2)> OverlappedEntities
       {
           get => GetOverlapEntities();
       }

       private List<((Dir dir,JunctionT junc) junctionTuple1, (Dir,JunctionT) junctionTuple2)> GetOverlapEntities()
       {
           var overlapEntities = new List<((Dir dir,JunctionT junc) junctionTuple1, (Dir,JunctionT) junctionTuple2)>();
           // Visits each unordered pair once, with i before j. With 3 junctions that is 3 pairs
           // and 12 side checks; with fewer than 2 junctions the loops do not run and the list is
           // empty.
           for (int i = 0; i < Junctions.Count - 1; i++)
           {
               var junc1 = Junctions[i];
                for (int j = i+1; j < Junctions.Count; j++)
                {
                    var junc2 = Junctions[j];

                    CheckOverlap(junc1,Dir.Left,junc2,Dir.Left,overlapEntities);
                    CheckOverlap(junc1,Dir.Left,junc2,Dir.Right,overlapEntities);
                    CheckOverlap(junc1,Dir.Right,junc2,Dir.Left,overlapEntities);
                    CheckOverlap(junc1,Dir.Right,junc2,Dir.Right,overlapEntities);
                }
           }
           return overlapEntities;
       }


       private void CheckOverlap(JunctionTEngine junc1, Dir dir1, JunctionTEngine junc2, Dir dir2, List<((Dir dir,JunctionT junc) junctionTuple1, (Dir,JunctionT) junctionTuple2)> overlapEntities)
       {
           // Only the last geometry element on each side is tested; a side without geometries is
           // skipped.
           var geometry1 = dir1== Dir.Left ? junc1.GetLeftGeometries().LastOrDefault() : junc1.GetRightGeometries().LastOrDefault();
           var geometry2 = dir2== Dir.Left ? junc2.GetLeftGeometries().LastOrDefault() : junc2.GetRightGeometries().LastOrDefault();

           if (geometry1 == null || geometry2 == null)
               return;


           // The triangle runs from the outer point on the major road to the outer point on the
           // minor road, then to the outer intersection point.
           var poly1 = new PolygonD()
           {
               geometry1.Outer.PointOnMajor.ToPointD(),
               geometry1.Outer.PointOnMinor.ToPointD(),
               geometry1.Outer.IntersectionPoint.ToPointD()
           };

           var poly2 = new PolygonD()
           {
               geometry2.Outer.PointOnMajor.ToPointD(),
               geometry2.Outer.PointOnMinor.ToPointD(),
               geometry2.Outer.IntersectionPoint.ToPointD()
           };
           
           
           ExtendLine(geometry1,poly1,junc1);
           ExtendLine(geometry2,poly2,junc2);
           

           // A degenerate triangle, such as one with collinear points, has zero area and is not
           // tested.
           if (poly1.Area == 0 || poly2.Area == 0)
               return;

           // Both polygons are put in counter-clockwise order before the overlap call; any
           // returned region records the pair.
           var overlapped = CGAPIInteropWrapper.OverlappedPolygons(new[]{poly1.ReturnCounterClockWise(),poly2.ReturnCounterClockWise()});
           if (overlapped.Any())
               overlapEntities.Add(((dir1,junc1.Junction),(dir2,junc2.Junction)));
       }

       private void ExtendLine(JunctionGeometryElement geo, PolygonD poly, JunctionTEngine junc)
       {
           // Runs only when the major chainage range is reversed (To below From) and a major item
           // exists. In that case the first vertex, the point on the major road, is replaced by
           // the first point of the major item's outer geometry constrained at the inner chainage
           // on the major road.
           if (geo.MajorChainageRange.To < geo.MajorChainageRange.From && geo.MajorItem != null)
           {
               var majorItemGeo = new ConstrainedGeometryProvider(junc.MajorRoad.Geometries);

               // Both range ends are the same chainage, so the constraint is a single-point range.
               var out2 = majorItemGeo
                   .GetConstrainedOutsideGeometry(geo.MajorItem.Outer,
                       MakeRange(geo.Inner.ChainageOnMajor, geo.Inner.ChainageOnMajor));

               var p3D = out2.Points.First();
               poly.PointList[0] = p3D.ToPointD();
           }
       }

       private DoubleRange MakeRange(double one, double other)
       {
           // Orders the ends so that From is never above To; MakeRange(5, 2) gives 2 to 5.
           return new DoubleRange(Math.Min(one, other),Math.Max(one, other));
       }

       public JunctionsOverlapVerification(ReadOnlyObservableCollection<JunctionTEngine> junctions,IEntityDisplayFactory<IEnumerable<JunctionT>> displayFac)
        {
            Junctions = junctions;
            _displayFac = displayFac;
            RaisePropertyChanged(nameof(Junctions));
        }

       protected override void OnMyPropertyChanged(object sender, PropertyChangedEventArgs e)
       {
           base.OnMyPropertyChanged(sender, e);
           if (e.PropertyName == nameof(JunctionOrRoadChanged))
           {
               ClearOutputs();
               // OverlappedEntities is read twice here, so the pair scan runs twice.
               if (OverlappedEntities.Any())
                   OverlappedEntities.ForEach(o => AddOutput(new Verification($"The {o.junctionTuple1.dir} radius of {o.junctionTuple1.junc.Mark} is overlapping with the {o.junctionTuple2.Item1} radius of {o.junctionTuple2.Item2.Mark}",_displayFac.Create((new[] {o.junctionTuple1.junc,o.junctionTuple2.Item2}))),true));
           }
       }

       internal class Verification : VerificationOutput
       {
           /// <summary>
           /// Fixed at warning level with a fixed suggestion; only the message and display vary.
           /// </summary>
           public Verification(string msg,IEntityDisplay display) : base(msg,Level.Warning,display,"Ensure that the junctions are not too close or adjust the radius so that the junctions do not overlap")
           {
           }
       }
    }
}
