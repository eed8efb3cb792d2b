/*
 * Models a circular storage whose radius shrinks linearly with distance below TopRadius. It checks
 * that the radius stays non-negative down to Depth, and turns a water level into stored volume as
 * a frustum between the bottom area and the area at that level.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Data.Engines.VolProvider;
using System;

namespace DALSARIO.PondCAD.Data.Entities.Storage
{
    public class CircularStorage : StorageBase, IMESSerializable
    {
        public double TopRadius
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        public double SideSlope
        {
            get { return Get<double>(); }
            set { Set(value); }
        }

        /// <summary>
        /// The defaults give a top radius of 10, no slope, an invert level of 0 and a depth of 1,
        /// so top and bottom radius are both 10.
        /// </summary>
        public CircularStorage()
            : this(10d, 0d, 0d, 1d)
        {
        }

        public CircularStorage(double topRadius, double sideSlope, double il, double depth)
            : base(il, depth)
        {
            TopRadius = topRadius;
            SideSlope = sideSlope;
        }

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(TopRadius);
            writer.Write(SideSlope);
        }

        /// <summary>
        /// Reads the two doubles in the same order Serialize writes them, so the two methods must
        /// change together.
        /// </summary>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            TopRadius = reader.ReadDouble();
            SideSlope = reader.ReadDouble();
        }

        /// <summary>
        /// Example: TopRadius 10, SideSlope 3 and Depth 2 give a bottom radius of 10 − 12 = −2, so
        /// the second check fails.
        /// </summary>
        public override bool SanityCheck()
        {
            if (TopRadius < 0)
            {
                ErrorMessage = "The radius cannot be negative";
                return false;
            }

            if (TopRadius - 2 * SideSlope * Depth < 0)
            {
                ErrorMessage = "The slope is so too much that the bottom radius is now negative";
                return false;
            }

            ErrorMessage = string.Empty;
            return true;
        }

        double radius(double depth)
        {
            return TopRadius - 2 * SideSlope * depth;
        }

        public double BottomRadius => radius(Depth);

        /// <summary>
        /// depth is the water height above the invert, and radius(Depth − depth) is the radius at
        /// the water surface. Example: TopRadius 10, SideSlope 1, Depth 2 and water 1 above the
        /// invert give a surface radius of 8 and a bottom radius of 6.
        /// </summary>
        public override double Volume(double currIL)
        {
            var depth = currIL - InvertLevel;
            var bottomRadius = BottomRadius;
            var top = XMath.AreaOfDiameter(2 * radius(Depth - depth));
            var bottom = XMath.AreaOfDiameter(2 * bottomRadius);
            return VolumeCalHelper.PyramidFrustrum(top, bottom, depth);
        }
    }
}
