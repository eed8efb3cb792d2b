/*
 * Pairs one platform with slope information per LineD, both set once in the constructor and
 * exposed through get-only properties.
 */
using System.Collections.Generic;
using DALSARIO.Geometry;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.PointerLayers;
using DALSARIO.Utilities.DataStructures;
using EW2DPoint = DALSARIO.Geometry.PointD;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms {
    public class PlatformSlopeResult {

        public Platform Platform { get; }

        /// <summary>
        /// The dictionary reference is kept as passed, so later changes the caller makes to it show
        /// through here.
        /// </summary>
        public Dictionary<LineD, SlopePerPlatformLineInfo> LineSlopeInfo { get; }

        public PlatformSlopeResult(Platform platform, Dictionary<LineD, SlopePerPlatformLineInfo> lineSlopeInfo) {
            this.Platform = platform;
            this.LineSlopeInfo = lineSlopeInfo;
        }
    }
}
