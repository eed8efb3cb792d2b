using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Volume
{
    /// <summary>
    /// Collection of PointOglplEx used to group areas and then display them on a graph 
    /// </summary>
    public class AreaOglpl : IEnumerable<PointOglplEx>, IMESSerializable
    {
        public AreaOglpl(): this(new List<PointOglplEx>())
        {

        }

        public AreaOglpl(List<PointOglplEx> pointList)
        {
            PointList = pointList;
        }

        public void Add(PointOglplEx pt)
        {
            PointList.Add(pt);
        }

        /// <summary>
        /// The smallest layer count across all points limits how many layers are totalled, so every
        /// point has a depth for each index used. Throws when the list is empty.
        /// </summary>
        public int DepthLayerCount => PointList.Min(plist => plist.DepthPerLayer.Count());

        public double Area
        {
            get
            {
                // The points are taken in list order as polygon vertices, so the list order must
                // trace the boundary.
                var polyArea = new PolygonD(PointList.Select(pt => new PointD(pt.X, pt.Y)).ToList());
                return polyArea.Area;
            }
        }

        public double TopSoilVolume
        {
            get
            {
                // Topsoil volume is the plan area times the mean topsoil depth; for example 100
                // area with depths 0.2 and 0.4 gives 30.
                var avgTops = PointList.Average(pt => pt.TopSoil);
                return Area * avgTops;
            }
        }

        /// <summary>
        /// For each individually defined layer, does a mean of all the defined points' value for the 
        /// layer, then totals them all together.
        /// </summary>
        public List<(string layerName, double cutVolume)> BankCutVolume
        {
            get
            {
                var totals = new List<(string, double)>();
                // Default to first, no worries if the count is different as the user will intentionally
                // want to exclude the ones different the majority of the time
                for (int layerIndex = 0; layerIndex < DepthLayerCount; layerIndex++)
                {
                    var avgCut = 0d; // Average the layers of all the areapoints
                    foreach (var currPt in PointList)
                    {
                        var pt = currPt;
                        var depths = pt.DepthPerLayer.ToList();
                        avgCut += depths.ElementAt(layerIndex).depth;
                    }
                    // Dividing by the point count gives the mean depth for this layer; an empty
                    // list yields NaN, which IsNaN reports.
                    avgCut /= PointList.Count;

                    // The layer name comes from the first point, so all points are expected to
                    // list their layers in the same order.
                    var layerName = PointList.First().DepthPerLayer.ToList().ElementAt(layerIndex).mark;
                    totals.Add((layerName, Area * avgCut));
                }
                return totals;
            }
        }

        /// <summary>
        /// Fill = min(Area * average difference between stripped ground level and plan level, 0)
        /// </summary>
        public double BankFillVolume
        {
            get
            {
                var avgDepth = PointList.Average(pt => pt.StrippedGL - pt.PlZ); // (ft) Difference in Last Lift Thickness
                // Only negative products are kept, so a positive average depth gives 0 fill.
                return Math.Min(Area * avgDepth, 0); // Ignore values that are above the OGL
            }
        }

        public bool IsNaN
        {
            get
            {
                if (Double.IsNaN(BankFillVolume))
                    return true;

                if (BankCutVolume.Any(bc => Double.IsNaN(bc.cutVolume)))
                    return true;

                return false;
            }
        }

        public List<PointOglplEx> PointList { get; }

        private string _areaMark;
        public string AreaMark
        {
            get
            {
                return _areaMark;
            }
            set
            {
                _areaMark = value;
            }
        }

        public IEnumerator<PointOglplEx> GetEnumerator()
        {
            return PointList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public uint Version => 1;
        public void Serialize(IMESSerializer writer)
        {
            // AreaMark is written before the points, and Deserialize must read them in the same
            // order.
            writer.Write(AreaMark);
            writer.Write(PointList);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            AreaMark = reader.ReadString();
            // Points are appended to the existing list, so a reused instance keeps any points it
            // already held.
            reader.ReadListIntoCollection(PointList);
        }
    }
}
