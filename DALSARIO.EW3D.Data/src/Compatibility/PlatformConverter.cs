/*
 * Converts platforms both ways between the Entities.Platform model and the EW3D.Data.Platform
 * form, which holds its per-edge data as parallel lists. Going from the old form to Entities, the
 * point heights, the pavement thickness and the wall-height levels are multiplied by 1000. The
 * helper overloads reverse those factors where they convert back. If the old polygon is
 * counter-clockwise, every per-edge list is reversed and re-indexed so that each new edge reads
 * the matching old entry. The helpers translate wall heights, slope drains and platform types one
 * value at a time, and the main conversion calls them edge by edge.
 */
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.EWData;
using DALSARIO.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALSARIO.EW3D.Data.Compatibility
{
    public static partial class PlatformConverter
    {
        /// <summary>
        /// Only the points and the retaining-wall flags are carried over, and the points pass
        /// through unscaled. The loop runs over the flag list of the new object and reads the
        /// source edge with the same index, so the source needs at least that many edges.
        /// </summary>
        public static EW3D.Data.Platform Convert(Entities.Platform platform)
        {
            var result = new EW3D.Data.Platform
            {
                Points3D = platform.Points.ToList()
            };
            for (int i = 0; i < result.HasRetainingStructures.Count; i++)
            {
                result.HasRetainingStructures[i] = platform.Edges[i].HasRetainingWall;
            }
            return result;
        }

        public static Entities.Platform Convert(EW3D.Data.Platform platform)
        {
            // A counter-clockwise polygon means the per-edge lists below must be read reversed and
            // shifted by one.
            var resetClockwise = platform.Poly.Direction == PolyDirection.CounterClockwise;
            IList<Geometry.Point3D> platformPoints = platform.Points3D;
            var points = new List<Geometry.Point3D>();
            // A point listed in ValidPoint3D is kept as it is. A point with a numeric Z gets its
            // height re-read from the valid 3D polygon at its XY. A point whose Z is NaN gets Z
            // set to 0.
            foreach (var point in platformPoints)
            {
                if (platform.ValidPoint3D.Contains(point))
                {
                    points.Add(point);
                }
                else if (!double.IsNaN(point.Z))
                {
                    points.Add(new Point3D(point.ToPointD(), platform.GetValid3DPolygon().GetZ(point.ToPointD())));
                }
                else
                {
                    points.Add(new Point3D(point.X, point.Y, 0));
                }
            }
            // Heights are multiplied by 1000 as the polygon is built. SlopeProperties.None is only
            // a placeholder until each edge gets its own slope below.
            var result = new Entities.Platform(new Polygon3D(points.Select(p => new Point3D(p.X, p.Y, p.Z * 1000)).ToList()), SlopeProperties.None)
            {
                FixHeight = platform.FixHeight,
                Mark = platform.Mark,
                PavementThickness = platform.PavementThickness * 1000,
                Type = ConvertPlatformType(platform.PlatformType),
                DisplayProperties = new Entities.PlatformDisplay()
                {
                    ShowHeight = platform.ShowHeight,
                    ShowMark = platform.ShowMark
                }
            };
            var autoSlopes = (resetClockwise ? platform.AutoSlopes.AsEnumerable().Reverse() : platform.AutoSlopes).ToList();
            var cutSlopeRatios = (resetClockwise ? platform.CutSlopeRatios.AsEnumerable().Reverse() : platform.CutSlopeRatios).ToList();
            var fillSlopeRatios = (resetClockwise ? platform.FillSlopeRatios.AsEnumerable().Reverse() : platform.FillSlopeRatios).ToList();
            var slopeInRatios = (resetClockwise ? platform.SlopeInRatios.AsEnumerable().Reverse() : platform.SlopeInRatios).ToList();
            var directions = (resetClockwise ? platform.Directions.AsEnumerable().Reverse() : platform.Directions).ToList();
            var hasRetainingStructures = (resetClockwise ? platform.HasRetainingStructures.AsEnumerable().Reverse() : platform.HasRetainingStructures).ToList();
            var slopeDesign = (resetClockwise ? platform.SlopeDesign.AsEnumerable().Reverse() : platform.SlopeDesign).ToList();
            var wallHeights =  (resetClockwise ? platform.WallHeights.AsEnumerable().Reverse() : platform.WallHeights).ToList();
            // The edge count comes from the new polygon, so every per-edge list must have at least
            // that many entries, or indexing throws ArgumentOutOfRangeException.
            var edges = result.Edges.ToList();
            for (int i = 0; i < edges.Count; i++)
            {
                Entities.PlatformEdge edge = edges[i];
                // With four edges reversed to old order [e3, e2, e1, e0], new edge 0 reads index 1
                // (e2) and new edge 3 wraps to index 0 (e3).
                int oldEdgeIndex = resetClockwise ? ((i + 1) % edges.Count) : i;
                edge.HasRetainingWall = hasRetainingStructures[oldEdgeIndex];
                SlopeDirection direction;
                // Flat maps to In, and Crest and NoSlope map to Out. Any other value throws, even
                // when auto slope is off.
                switch (directions[oldEdgeIndex])
                {
                    case Direction.Flat:
                        direction = SlopeDirection.In;
                        break;
                    case Direction.Crest:
                    case Direction.NoSlope:
                        direction = SlopeDirection.Out;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                // Turning auto slope off or choosing NoSlope forces None, so NoSlope never ends as
                // Out.
                if (autoSlopes[oldEdgeIndex] == AutoSlope.No || directions[oldEdgeIndex] == Direction.NoSlope)
                {
                    direction = SlopeDirection.None;
                }
                // Wall heights are converted through the overloads below, which divide each level
                // by 1000.
                edge.WallHeight = WallHeightConverter(wallHeights[oldEdgeIndex]);
                edge.Slope = new SlopeProperties()
                {
                    Direction = direction,
                    CutRatio = cutSlopeRatios[oldEdgeIndex],
                    FillRatio = fillSlopeRatios[oldEdgeIndex],
                    SlopeInRatio = slopeInRatios[oldEdgeIndex],
                    CutMaxHeight = slopeDesign[oldEdgeIndex].CutMaxHeight,
                    FillMaxHeight = slopeDesign[oldEdgeIndex].FillMaxHeight,
                    SlopeInMaxHeight = slopeDesign[oldEdgeIndex].SlopeInMaxHeight,
                    BermLength = slopeDesign[oldEdgeIndex].BermLength,
                    SlopeOutCutDrain = SlopeDrainConverter(slopeDesign[oldEdgeIndex].SlopeOutCutDrain),
                    SlopeOutFillDrain = SlopeDrainConverter(slopeDesign[oldEdgeIndex].SlopeOutFillDrain),
                    SlopeInDrain = SlopeDrainConverter(slopeDesign[oldEdgeIndex].SlopeInDrain)
                };
            }

            return result;
        }

        /// <summary>
        /// The slope start height passes through unchanged, while the relative and absolute levels
        /// are each converted by the WallHeightInfo overload.
        /// </summary>
        public static Entities.WallHeight WallHeightConverter(StartEndWallHeight wallHeight)
        {
            var relative = WallHeightConverter(wallHeight.RelativeHeight);
            var abs = WallHeightConverter(wallHeight.AbsoluteHeight);
            return new Entities.WallHeight(wallHeight.SlopeStartHeight, relative, abs);
        }

        /// <summary>
        /// This is the reverse of the overload above; its levels are scaled back up by 1000.
        /// </summary>
        public static EWData.StartEndWallHeight WallHeightConverter(Entities.WallHeight wallHeight)
        {
            var relative = WallHeightConverter(wallHeight.RelativeHeight);
            var abs = WallHeightConverter(wallHeight.AbsHeight);
            return new EWData.StartEndWallHeight(wallHeight.SlopeStartConfig, relative, abs);
        }

        /// <summary>
        /// Divides both levels by 1000, the inverse of the multiplication in the overload below.
        /// </summary>
        public static Entities.WallHeightInfo WallHeightConverter(EWData.WallHeightInfo wallHeightInfo)
        {
            return new Entities.WallHeightInfo(wallHeightInfo.ZLevel1 / 1000, wallHeightInfo.ZLevel2 / 1000);
        }

        /// <summary>
        /// Multiplies both levels by 1000, so a round trip through both overloads restores the
        /// original values.
        /// </summary>
        public static EWData.WallHeightInfo WallHeightConverter(this Entities.WallHeightInfo wallHeightInfo)
        {
            return new EWData.WallHeightInfo(wallHeightInfo.ZLevel1 * 1000, wallHeightInfo.ZLevel2 * 1000);
        }

        /// <summary>
        /// Only NoneDrain and VSlopeDrain are mapped, and other types throw
        /// NotImplementedException. A null drain matches no pattern, so it reaches the default
        /// branch and throws NullReferenceException on GetType.
        /// </summary>
        public static EWData.ISlopeDrain SlopeDrainConverter(this Entities.ISlopeDrain newSlopeDrain)
        {
            switch (newSlopeDrain)
            {
                case Entities.NoneDrain noneDrain:
                    return new EWData.NoneDrain();
                case Entities.VSlopeDrain vSlopeDrain:
                    return new EWData.VSlopeDrain(vSlopeDrain.XLength1, vSlopeDrain.XLength2, vSlopeDrain.XYRatio1, vSlopeDrain.XYRatio2);
                default:
                    throw new NotImplementedException(newSlopeDrain.GetType().ToString() + " is not implemented");
            }
        }
        /// <summary>
        /// This mirrors the overload above in the other direction, with the same two supported
        /// types and the same behaviour on null.
        /// </summary>
        public static Entities.SlopeDrainBase SlopeDrainConverter(EWData.ISlopeDrain oldSlopeDrain)
        {
            switch (oldSlopeDrain)
            {
                case EWData.NoneDrain noneDrain:
                    return new Entities.NoneDrain();
                case EWData.VSlopeDrain vSlopeDrain:
                    return new Entities.VSlopeDrain(vSlopeDrain.XLength1, vSlopeDrain.XLength2, vSlopeDrain.XYRatio1, vSlopeDrain.XYRatio2);
                default:
                    throw new NotImplementedException(oldSlopeDrain.GetType().ToString() + " is not implemented");
            }
        }

        /// <summary>
        /// Other maps to Others, and any unlisted value also becomes Others.
        /// </summary>
        public static EWData.PlatformType ConvertPlatformType(EW3D.Data.Entities.PlatformType platformType)
        {
            switch (platformType)
            {
                case Entities.PlatformType.Pond:
                    return EWData.PlatformType.Pond;
                case Entities.PlatformType.Residential:
                    return EWData.PlatformType.Residential;
                case Entities.PlatformType.Road:
                    return EWData.PlatformType.Road;
                case Entities.PlatformType.Other:
                    return EWData.PlatformType.Others;
                default:
                    return EWData.PlatformType.Others;
            }
        }

        /// <summary>
        /// Others maps to Other, and any unlisted value also becomes Other.
        /// </summary>
        public static EW3D.Data.Entities.PlatformType ConvertPlatformType(EWData.PlatformType platformType)
        {
            switch (platformType)
            {
                case EWData.PlatformType.Road:
                    return EW3D.Data.Entities.PlatformType.Road;
                case EWData.PlatformType.Residential:
                    return EW3D.Data.Entities.PlatformType.Residential;
                case EWData.PlatformType.Pond:
                    return EW3D.Data.Entities.PlatformType.Pond;
                case EWData.PlatformType.Others:
                    return EW3D.Data.Entities.PlatformType.Other;
                default:
                    return EW3D.Data.Entities.PlatformType.Other;
            }
        }

    }
}
