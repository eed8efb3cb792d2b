using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.EW3D.EWData
{
    /// <summary>
    /// contains a list of coordinates of points created by intersect a check line with two separate EG and FG(Fg here is after applying transition slopes adjustment and platform and effective platforms adjustment),
    /// the number of coordinates in the list is determined by the number of LM mesh in the checklines.
    /// </summary>
    public class AreaOglpl : IEnumerable<PointOglpl>, IMESSerialize
    {

        public List<PointOglpl> PointList { get; private set; }

        public string AreaMark { set; get; }

        public AreaOglpl() : this(new List<PointOglpl>())
        {

        }

        public AreaOglpl(List<PointOglpl> ptList)
        {
            PointList = ptList;
            AreaMark = "";
        }

        public void Add(PointOglpl pt)
        {
            PointList.Add(pt);
        }

       
        /// <summary>
        /// area of the platform or platforms...etc
        /// </summary>
        public double Area
        {
            get
            {
                // Uses only the plan coordinates, in list order. The points must trace a simple
                // outline for this area to mean anything.
                PolygonD poly = new PolygonD(PointList.Select(pt => new PointD(pt.X , pt.Y)).ToList());
                return poly.Area;
            }
        }

        /// <summary>
        /// returns the cut volume of the oglpl
        /// </summary>
        public double BankCut => Math.Max( Area * PointList.Average(pt => pt.OglZ - pt.PlZ) , 0.0);

        /// <summary>
        /// return fill volume, most likely a negative value
        /// </summary>
        public double BankFill => Math.Min(Area * PointList.Average(pt => pt.OglZ - pt.PlZ), 0.0);

        public IEnumerator<PointOglpl> GetEnumerator()
        {
            return PointList.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);
            writer.Write(AreaMark);
            PointList.SerializeWithTypes(writer);
        }

        private void deserialize1(BinaryReader reader)
        {
            AreaMark = reader.ReadString();
            PointList = reader.DeserializeListWithTypes<PointOglpl>();
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            if (version == 1)
            {
                deserialize1(reader);
                return;
            }
            throw new Exception("Version not found");
        }
    }

    public struct PointOglpl : IMESSerialize
    {
        /// <summary>
        /// in original design, the main data consists of 
        /// X ordinate of a point
        /// Y ordinate of a point
        /// Z ordinate of the point calculated thru original ground
        /// Z ordinate of the point calculated thru platform
        /// </summary>
        public double X, Y, OglZ, PlZ;

        public PointOglpl(PointD pt, double oglZ, double plZ) : this(pt.X, pt.Y, oglZ, plZ)
        {
        }
        
        public PointOglpl(double x, double y, double oglZ, double plZ)
        {
            X = x;
            Y = y;
            OglZ = oglZ;
            PlZ = plZ;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is PointOglpl))
            {
                return false;
            }

            PointOglpl pt2 = (PointOglpl) obj;
            return (X == pt2.X) && (Y == pt2.Y) && (OglZ == pt2.OglZ) && (PlZ == pt2.PlZ);
        }

        public override int GetHashCode()
        {
            // Points with swapped coordinate values get the same hash. Equals still tells them
            // apart.
            return X.GetHashCode() ^ Y.GetHashCode() ^ OglZ.GetHashCode() ^ PlZ.GetHashCode();
        }
        
        public void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);
            writer.Write(X);
            writer.Write(Y);
            writer.Write(OglZ);
            writer.Write(PlZ);
        }

        private void deserialize1(BinaryReader reader)
        {
            X = reader.ReadDouble();
            Y = reader.ReadDouble();
            OglZ = reader.ReadDouble();
            PlZ = reader.ReadDouble();
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            if (version == 1)
            {
                deserialize1(reader);
                return;
            }

            throw new Exception("Serialize version not found");
        }
    }
}
