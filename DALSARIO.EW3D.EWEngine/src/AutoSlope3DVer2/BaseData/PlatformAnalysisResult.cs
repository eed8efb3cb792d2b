using System.Collections.Generic;
using DALSARIO.EW3D.EWData;
using DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms;
using DALSARIO.Geometry;
using static DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.Algorithms.SlopeOutComputation.NewConfig;
using DALSARIO.Utilities.DataStructures;

namespace DALSARIO.EW3D.EWEngine.AutoSlope3DVer2.BaseData
{
	/// <summary>
	/// This contains the sumamry of available resource of a single platform.
	/// </summary>
	internal class PlatformAnalysisResult
	{
		/// <summary>
		/// Once we know the orientation of the Platform (only upwards and slopes, not landings), we can compute the coastal plane.
		/// and this can be planned. And this this type of plane, the CutSlopeLandIndexExtended makes a lot of sense.
		/// 
		/// key 1 -> Platform
		/// key2 -> additional information related to the platform.
		/// </summary>
		public List<Platform>										Platforms { get; set; }

		/// <summary>
		/// If it is ZeroCut slope. this will return null. If CutSlopeLandIndexExtended has more data than SlopeConfiguarion, this is not null.
		/// </summary>
		public Dictionary<LineD, AutoSlopeLimitingInfo>				AutoSlopeLimitingInfos { get; set; }

		/// <summary>
		/// key -> Line, the line indicates the edge of the platform
		/// value -> the Cut Fill ratio information of all (X, Y) within the min and max of the line. and all (X, Y) to enclose the line.
		/// </summary>
		public Dictionary<LineD, CutFillRatio>									PlatformEdgeCutFills { get; set; }

		/// <summary>
		/// Need to know all the lines which are involved when the auto slope generator has to move the horizontal position from top to bottom and left to right.
		/// Those points are represented by what type of lines.
		/// key -> The point
		/// value -> list of the lines.
		/// </summary>
		public Dictionary<PointD, List<LineD>>					PlatformPointLineMap { get; set; }

		/// <summary>
		/// Inside this Group, there is no two (x, y) groups that have the same (x y) value. The outside world should be able to know
		/// the Z value of arbitrary (x, y) pair, iff that (x, y) space encloses the area of the line.
		/// </summary>
		public Dictionary<LineD, PlatformZValuesFinder> PlatformEdgeLineZValues { get; set; }

		/// <summary>
		/// So, do platform analysis once. Dfferent types of wall calls this, but only the first result will be cached.
		/// So, now, we have many platfroms. which has several pahse but we do not know the relationship between the phase and wall.
		/// e.g, for the cutfill line which has 3 lines, the neighbor can be determined, but not for the line which has several phase.
		/// to acomplish this need LinePlatformReference
		/// </summary>
		public Dictionary<LineD, List<Platform>>						LinePlatformReference { get; set; }

		/// <summary>
		/// key is going to be used for the Index of the OuterLines. and this desighn of dictionary make it true that
		/// the same line does not exist, so return true if the line exists. 
		/// </summary>
		public BiDictionary<int, LineD>								DirectedOuterLines { get; set; }

		/// <summary>
		/// The platform consists of single on more rings, single on more curves, single ro more planar paths.
		/// Each can contain multiple directions.
		/// What we need to know is that the cut and fill lines. 
		/// for regular cut fills, the platformHeight info should be enough. But we need to put slope over there.
		/// The question is then, how do we know what is above, what is below so that we can apply slope computation.
		/// We can possibly attach n lists to n platform layers. It is oke, because we are at the middle of the entire computation and the first slope info
		/// are a bit ahead of cut fill line. so everything is well ordered knowing the inferface of the platform computation. 
		/// </summary>
		public PlatformAnalysisResult()
		{
		}
	}
}
