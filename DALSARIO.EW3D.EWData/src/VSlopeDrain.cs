/*
 * Describes a drain by two legs, each given as a horizontal length and an X/Y ratio. The vertical
 * length is XLength divided by the ratio, and R is the leg's straight length by Pythagoras. The
 * defaults are 300 with ratio 1, so each YLength is 300 and each R about 424.26.
 */
using System;
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.EW3D.EWData
{
    public class VSlopeDrain : ISlopeDrain, IMESSerialize
    {
        public VSlopeDrain() : this (300, 300, 1, 1)
        {
        }


        public double XLength1 { get; set; }
        public double XYRatio1 { get; set; }

        /// <summary>
        /// A ratio of 0 makes this infinite under double division, and R then becomes infinite too.
        /// </summary>
        public double YLength1 => XLength1 / XYRatio1;
        
        public double R1 => Math.Sqrt(XLength1 * XLength1 + YLength1 * YLength1);

        public double XLength2 { get; set; }
        public double XYRatio2 { get; set; }

        public double YLength2 => XLength2 / XYRatio2;
        
        public double R2 => Math.Sqrt(XLength2 * XLength2 + YLength2 * YLength2);
        
        public VSlopeDrain(double xLength1, double xLength2, double xyRatio1, double xyRatio2)
        {
            XLength1 = xLength1;
            XLength2 = xLength2;
            XYRatio1 = xyRatio1;
            XYRatio2 = xyRatio2;
        }

        public double TotalXLength => XLength1 + XLength2;

        public void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);
            writer.Write(XLength1);
            writer.Write(XLength2);
            writer.Write(XYRatio1);
            writer.Write(XYRatio2);
        }

        /// <summary>
        /// The version number is read and not checked; the four values are read in the order
        /// Serialize writes them.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            reader.ReadInt32();
            XLength1 = reader.ReadDouble();
            XLength2 = reader.ReadDouble();
            XYRatio1 = reader.ReadDouble();
            XYRatio2 = reader.ReadDouble();
        }
    }
}
