/*
 * Describes one stretch of road between two offsets, with a lane count and a per-lane width on
 * each side, and lets it be copied and written to or read from a binary stream. RoadWidths chains
 * these stretches end to end.
 */
using System;
using System.IO;
using DALSARIO.Geometry;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.RenviTra.Engine
{
    public class RoadWidth : IStraightLineSegment, IMESCopy<RoadWidth>, IMESSerialize
    {
        public int LeftLane { get; set; } = 1;

        public int RightLane { get; set; } = 1;

        public double LeftWidth { get; set; } = 3.6;

        public double RightWidth { get; set; } = 3.6;

        public double StartOffset { get; set; }

        public double EndOffset { get; set; }

        public double LeftTotalWidth
        {
            // Per-lane width times lane count; for example 2 lanes of 3.6 give 7.2.
            get { return LeftWidth * LeftLane; }
        }

        public double RightTotalWidth
        {
            get { return RightWidth * RightLane; }
        }

        public double Length
        {
            get
            {
                // Positive only while EndOffset lies beyond StartOffset; the setter throws because
                // the length always follows from the two offsets.
                return EndOffset - StartOffset;
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Returns a line from the StartOffset to the EndOffset
        /// </summary>
        public LineD ToLineD()
        {
            // The line runs along the x axis at y = 0, so its x coordinates are the offsets
            // themselves.
            return new LineD(StartOffset, 0, EndOffset, 0);
        }

        public void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);

            // Fields are written in a fixed order that Deserialize1 reads back exactly; changing
            // one side alone misaligns the stream.
            writer.Write(StartOffset);
            writer.Write(EndOffset);
            writer.Write(LeftLane);
            writer.Write(RightLane);
            writer.Write(LeftWidth);
            writer.Write(RightWidth);
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    break;
            }
        }

        private void Deserialize1(BinaryReader reader)
        {
            StartOffset = reader.ReadDouble();
            EndOffset = reader.ReadDouble();
            LeftLane = reader.ReadInt32();
            RightLane = reader.ReadInt32();
            LeftWidth = reader.ReadDouble();
            RightWidth = reader.ReadDouble();
        }

        public void CopyTo(RoadWidth target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(RoadWidth source)
        {
            Copy.CopyObject(source, this);
        }
    }
}
