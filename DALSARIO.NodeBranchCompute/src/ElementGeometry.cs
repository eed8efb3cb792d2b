/*
 * Holds one network element as a polyline from StartPoint through IntermediatePoints to EndPoint.
 * It also carries ground and invert levels at the two ends, a diameter, a mark, a type, six extra
 * values and a drain type string. AllPoints assembles the polyline, and SkeletonLine turns it into
 * segments for the branch intersection code. GetLevels interpolates a level at any vertex by
 * distance along the polyline. Serialize always writes version 3, whose layout nests versions 2
 * and 1, while Deserialize reads any of the three according to the leading version number.
 */
using DALSARIO.Geometry;
using DALSARIO.NodeBranchCompute.Data;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.IO;

namespace DALSARIO.NodeBranchCompute
{
    public class ElementGeometry : IMESSerialize, IBranchLine
    {
        /// <summary>
        /// The defaults are empty points, zero levels and diameter, an empty mark and Drain, so
        /// Mark is not null when Serialize writes it.
        /// </summary>
        public ElementGeometry()
            : this(PointD.Empty, PointD.Empty, 0, 0, 0, 0, 0, "", ElementType.Drain)
        {
        }

        public ElementGeometry(PointD startPt, PointD endPt, double startGl, double endGl, double startil, double endil, double diam, string mark, ElementType elementType)
        {
            ElemType = elementType;
            StartPoint = startPt;
            EndPoint = endPt;
            StartGL = startGl;
            EndGL = endGl;
            StartIL = startil;
            EndIL = endil;
            Diameter = diam;
            Mark = mark;
            IntermediatePoints = new List<PointD>();
        }

        /// <summary>
        /// Same as the nine-argument constructor, plus the six extra values and DrainType that only
        /// the version 3 layout carries.
        /// </summary>
        public ElementGeometry(PointD startPt, PointD endPt, double startGl, double endGl, double startil, double endil, double diam, string mark, ElementType elementType, double d1, double d2, double d3, double d4, double d5, double d6, string drainType)
        {
            ElemType = elementType;
            StartPoint = startPt;
            EndPoint = endPt;
            StartGL = startGl;
            EndGL = endGl;
            StartIL = startil;
            EndIL = endil;
            Diameter = diam;
            Mark = mark;
            IntermediatePoints = new List<PointD>();
            D1 = d1;
            D2 = d2;
            D3 = d3;
            D4 = d4;
            D5 = d5;
            D6 = d6;
            DrainType = drainType;
        }



        /// <summary>
        /// Serialize writes this number first and switches on it. Raising it needs a matching
        /// SerializeVerN and a new case in both switches. Deserialize still has to accept 1 and 2
        /// for older records.
        /// </summary>
        internal int Version => 3;

        public ElementType ElemType { get; set; }

        public PointD StartPoint { get; set; }

        public PointD EndPoint { get; set; }

        public double StartGL { get; set; }

        public double EndGL { get; set; }

        public double StartIL { get; set; }

        public double EndIL { get; set; }

        public double Diameter { get; set; }

        public string Mark { get; set; }

        /// <summary>
        /// Interior vertices, in order from start to end. No serialized layout includes them, so
        /// Deserialize leaves whatever list the object already has.
        /// </summary>
        public List<PointD> IntermediatePoints { get; set; }

        public double D1 { get; set; }

        public double D2 { get; set; }

        public double D3 { get; set; }

        public double D4 { get; set; }

        public double D5 { get; set; }

        public double D6 { get; set; }

        public string DrainType { get; set; }

        /// <summary>
        /// The list is built fresh on each access, so it always has at least two points. Index 0 is
        /// StartPoint and the last index is EndPoint.
        /// </summary>
        public List<PointD> AllPoints
        {
            get
            {
                var points = new List<PointD> { StartPoint };
                points.AddRange(IntermediatePoints);
                points.Add(EndPoint);
                return points;
            }
        }

        /// <summary>
        /// ptIndex indexes AllPoints. GetLevels takes the end value before the start value.
        /// </summary>
        public double GetInvertLevels(int ptIndex)
        {
            return GetLevels(ptIndex, EndIL, StartIL);
        }

        public double GetGroundLevels(int ptIndex)
        {
            return GetLevels(ptIndex, EndGL, StartGL);
        }

        /// <summary>
        /// Builds cumulative distances from the start to every vertex, then interpolates linearly
        /// between the start and end values by that distance over the total length. Example:
        /// vertices at 0, 3 and 10 along, start 5 and end 2 give, at index 1, 5 + (2 − 5) × 3 / 10
        /// = 4.1.
        /// </summary>
        public double GetLevels(int ptIndex, double endPtGround, double startPtGround)
        {
            var distanceList = new double[AllPoints.Count];
            var totalDist = 0.0;
            distanceList[0] = 0;

            for (int i = 0; i < AllPoints.Count - 1; i++)
            {
                // Each entry is the previous entry plus the straight-line length of the segment
                // ending at this vertex.
                distanceList[i + 1] = distanceList[i] + PointD.Distance(AllPoints[i], AllPoints[i + 1]);
            }
            totalDist = distanceList[distanceList.Length - 1];
            // Returns the absolute level: with start 10, end 8 and the point halfway, it gives 9.
            var levels = startPtGround + (endPtGround - startPtGround) * distanceList[ptIndex] / totalDist;
            return levels;
        }
        /// <summary>
        /// This class List<LineD> as return, this allows flexibility to build additional
        /// properties in the future
        /// </summary>
        public List<LineD> SkeletonLine()
        {
            // Makes one LineD per consecutive pair of AllPoints, so n points give n − 1 segments
            // in order. ComputeDiffElementConnection relies on this order when it sums lengths.
            List<LineD> tmpResult = new List<LineD>();
            for (var i = 0; i < AllPoints.Count - 1; i++)
            {
                tmpResult.Add(new LineD(AllPoints[i], AllPoints[i + 1]));
            }
            return tmpResult;
        }

        /// <summary>
        /// Version returns 3, so only the version 3 case runs here.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(Version);
            switch (Version)
            {
                case 1:
                    SerializeVer1(writer);
                    break;
                case 2:
                    SerializeVer2(writer);
                    break;
                case 3:
                    SerializeVer3(writer);
                    break;
                default:
                    throw new SerializeVersionNotFound(Version);
            }
        }

        /// <summary>
        /// Added Drain Details
        /// </summary>
        private void SerializeVer3(BinaryWriter writer)
        {
            // Writes the version 2 layout first, so a version 3 record is version 2 followed by
            // six doubles and a string. DeserializeVer3 must read in this same order.
            SerializeVer2(writer);
            writer.Write(D1);
            writer.Write(D2);
            writer.Write(D3);
            writer.Write(D4);
            writer.Write(D5);
            writer.Write(D6);
            // BinaryWriter.Write(string) throws on null, so a null DrainType is written as empty.
            writer.Write(DrainType ?? "");
        }

        private void SerializeVer2(BinaryWriter writer)
        {
            // Version 2 is the version 1 layout followed by ElemType as an int.
            SerializeVer1(writer);
            writer.Write((int)ElemType);
        }

        /// <summary>
        /// The order of writes here is the stored format. Mark goes through
        /// BinaryWriter.Write(string), which throws on null.
        /// </summary>
        private void SerializeVer1(BinaryWriter writer)
        {
            StartPoint.Serialize(writer);
            EndPoint.Serialize(writer);
            writer.Write(StartGL);
            writer.Write(EndGL);
            writer.Write(StartIL);
            writer.Write(EndIL);
            writer.Write(Diameter);
            writer.Write(Mark);
        }

        /// <summary>
        /// Reads the version that Serialize wrote and picks the matching layout, and an unknown
        /// number throws SerializeVersionNotFound. Fields missing from an older layout keep their
        /// current values; for example, a version 1 record leaves ElemType, D1 to D6 and DrainType
        /// untouched.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            var version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    DeserializeVer1(reader);
                    break;
                case 2:
                    DeserializeVer2(reader);
                    break;
                case 3:
                    DeserializeVer3(reader);
                    break;
                default:
                    throw new SerializeVersionNotFound(version);
            }

        }

        /// <summary>
        /// Added Drain Details
        /// </summary>
        private void DeserializeVer3(BinaryReader reader)
        {
            DeserializeVer2(reader);
            D1 = reader.ReadDouble();
            D2 = reader.ReadDouble();
            D3 = reader.ReadDouble();
            D4 = reader.ReadDouble();
            D5 =reader.ReadDouble();
            D6 = reader.ReadDouble();
            DrainType = reader.ReadString();
        }
        private void DeserializeVer2(BinaryReader reader)
        {
            DeserializeVer1(reader);

            // The type is stored as the enum's underlying int, so reordering or inserting
            // ElementType members changes how saved records are read back.
            var drainType = (ElementType)reader.ReadInt32();
            ElemType = drainType;
        }

        private void DeserializeVer1(BinaryReader reader)
        {
            var sP = PointD.Empty;
            var eP = PointD.Empty;
            sP.Deserialize(reader);
            eP.Deserialize(reader);
            StartPoint = sP;
            EndPoint = eP;
            StartGL = reader.ReadDouble();
            EndGL = reader.ReadDouble();
            StartIL = reader.ReadDouble();
            EndIL = reader.ReadDouble();
            Diameter = reader.ReadDouble();
            Mark = reader.ReadString();
        }
        /// <summary>
        /// The members have the implicit values 0, 1 and 2, which is what SerializeVer2 writes.
        /// </summary>
        public enum ElementType
        {
            WaterRect,
            Drain,
            Sewerage
        }
    }
}
