using System;
using DALSARIO.Library.Serialization;
using DALSARIO.PondCAD.Data.Engines.VolProvider;
namespace DALSARIO.PondCAD.Data.Entities.Storage
{
    /// <summary>
    /// The storage using a rectangular cross sectional area
    /// </summary>
    public class RectStorage : StorageBase, IMESSerializable
    {
        /// <summary>
        /// Length of the face in meter
        /// </summary>
        public double TopLength { get { return Get<double>(); } set { Set(value); } }
        /// <summary>
        /// Width of the face in meter
        /// </summary>
        public double TopWidth { get { return Get<double>(); } set { Set(value); } }

        /// <summary>
        /// Horizontal run per unit of depth on each side; each side takes off 2 * SideSlope * depth
        /// from a top dimension.
        /// </summary>
        public double SideSlope { get { return Get<double>(); } set { Set(value); } }


        /// <summary>
        /// 20 by 20 with vertical walls, invert level 0 and depth 1.
        /// </summary>
        public RectStorage() : this(20, 20, 0, 0, 1) { }

        public RectStorage(double tLength, double tWidth, double sideSlope, double il, double depth)
            : base(il, depth)
        {
            TopLength = tLength;
            TopWidth = tWidth;
            SideSlope = sideSlope;
        }

        uint IMESSerializable.Version => 1;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(TopLength);
            writer.Write(TopWidth);
            writer.Write(SideSlope);
        }
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            TopLength = reader.ReadDouble();
            TopWidth = reader.ReadDouble();
            SideSlope = reader.ReadDouble();
        }

        public override bool SanityCheck()
        {
            if(TopLength < 0)
            {
                this.ErrorMessage = "The length cannot be negative";
                return false;
            }
            if (TopWidth < 0)
            {
                this.ErrorMessage = "The width cannot be negative";
                return false;
            }
            // Bottom sizes use the full Depth, so a slope of 2 on a 20 m top with depth 6 gives 20
            // - 24 = -4 and fails.
            if (BottomLength < 0)
            {
                this.ErrorMessage = "The slope is so too much that the bottom Length is now negative";
                return false;
            }
            if (BottomWidth < 0)
            {
                this.ErrorMessage = "The slope is so too much that the bottom width is now negative";
                return false;
            }
            this.ErrorMessage = string.Empty;
            return true;
        }

        public double BottomLength => Length(Depth);

        public double BottomWidth => Width(Depth);
        /// <summary>
        /// Length of the pond at height depth
        /// </summary>
        /// <param name="depth"></param>
        /// <returns></returns>
        public double Length(double depth)
        {
            // Measured down from the top face, so depth 0 gives TopLength.
            return TopLength - 2 * SideSlope * depth;
        }
        /// <summary>
        /// Width of the pond at height depth
        /// </summary>
        /// <param name="depth"></param>
        /// <returns></returns>
        public double Width(double depth)
        {
            return TopWidth - 2 * SideSlope * depth;
        }
        /// <summary>
        /// Return the Volume of the pond given the level (IL)
        /// </summary>
        public override double Volume(double currIL)
        {
            // Height is taken from the invert, while Length and Width measure depth from the top
            // face, so the area at the level is found Depth - height below the top.
            var height = currIL - InvertLevel;
            var bottomLength = BottomLength;
            var bottomWidth = BottomWidth;
            var topArea = Length(Depth - height) * Width(Depth - height);
            var bottomArea = bottomLength * bottomWidth;

            // A negative area can only come from the product of two sizes with opposite signs;
            // when both are negative the product is positive and goes through.
            if (topArea < 0 || bottomArea < 0)
            {
                return double.NaN;
            }

            return VolumeCalHelper.PyramidFrustrum(topArea, bottomArea, height);
        }
    }
}
