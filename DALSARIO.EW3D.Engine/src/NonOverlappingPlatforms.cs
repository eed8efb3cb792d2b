/*
 * Resolves overlaps between platforms by handing their shapes to the shared NonOverlappingPolygons
 * logic. Each platform is wrapped in a face that keeps its position in the input list as its
 * index, and the pairwise function below tells the base class which of two faces to pick.
 */
using DALSARIO.EW3D.Data.Entities;
using DALSARIO.EW3D.EWEngine.Calc;
using DALSARIO.Geometry;
using System;
using System.Linq;
using System.Collections.Generic;

namespace DALSARIO.EW3D.Engine
{
    public class NonOverlappingPlatforms:NonOverlappingPolygons
    {
        private static PolygonFace[] CreatePolygonFaces(IEnumerable<Platform> inputs) =>
            inputs.Select((plt, i) => new PlatformFace(plt, i)).ToArray();

        public NonOverlappingPlatforms(List<Platform> input)
            : base(CreatePolygonFaces(input), OrderingFunc)
        {
        }


        /// <summary>
        /// Picks one of two faces. A perforate face is picked over a non-perforate one; between two
        /// of the same kind, the larger area is picked. Equal areas pick pf2, since the comparison
        /// is strict, e.g. areas 10 and 10 return pf2.
        /// </summary>
        private static Func<PolygonFace, PolygonFace, PolygonFace> OrderingFunc
        {
            get
            {
                return (pf1, pf2) =>
                {
                    var platformFace1 = (PlatformFace)pf1;
                    var platformFace2 = (PlatformFace)pf2;
                    if (platformFace2.Platform.Type == PlatformType.Perforate &&
                        platformFace1.Platform.Type == PlatformType.Perforate)
                    {
                        return platformFace1.Polygon.Area > platformFace2.Polygon.Area ? platformFace1 : platformFace2;
                    }
                    else if (platformFace2.Platform.Type == PlatformType.Perforate &&
                             platformFace1.Platform.Type != PlatformType.Perforate)
                    {
                        return platformFace2;
                    }
                    else if (platformFace2.Platform.Type != PlatformType.Perforate &&
                             platformFace1.Platform.Type == PlatformType.Perforate)
                    {
                        return platformFace1;
                    }
                    return platformFace1.Polygon.Area > platformFace2.Polygon.Area ? platformFace1 : platformFace2;
                };
            }
        }

        /// <summary>
        /// Keeps the platform next to its shape so the ordering function can read its type.
        /// </summary>
        private class PlatformFace : PolygonFace
        {
            public Platform Platform { get; }

            public PlatformFace(Platform platform, int index)
                : base(platform.Shape, index)
            {
                Platform = platform;
            }
        }
    }
}
