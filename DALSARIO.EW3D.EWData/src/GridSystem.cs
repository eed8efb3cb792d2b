/*
 * Stores earthwork solids as one shared point list plus faces that refer to those points by index,
 * with a flag for cut or fill. PolygonCoordinate turns each face into a Polygon3D by looking its
 * indices up in PointList, so PointList must be filled before the polygons are read. Both classes
 * write a version number first and then their fields in a fixed order, and Deserialize reads the
 * version back to choose the matching reader.
 */
using DALSARIO.Geometry;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALSARIO.EW3D.EWData
{

    /// <summary>
    /// One face of a polyhedron, given as indices into the owning point list.
    /// </summary>
    public class FaceIndex : IMESSerialize, IMESCopy<FaceIndex>
    {
        public List<int> NodeIndex { get; set; }

        /// <summary>
        /// The params array becomes a list so both forms of the constructor store the indices the
        /// same way.
        /// </summary>
        public FaceIndex(params int[] nodeIndex) : this(nodeIndex.ToList())
        {
        }

        public FaceIndex(List<int> nodeIndex)
        {
            // The caller's list is kept by reference, so later changes to that list change this
            // face.
            this.NodeIndex = nodeIndex;
        }

        public FaceIndex()
            : this(new List<int>())
        {
        }

        /// <summary>
        /// Order matters here: the same indices in another order are a different face.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Equals expects a FaceIndex; any other type fails at this cast.
            var other = (FaceIndex)obj;
            if (NodeIndex.Count != other.NodeIndex.Count)
                return false;
            for (int i = 0; i < NodeIndex.Count; i++)
            {
                if (NodeIndex[i] != other.NodeIndex[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// For indices [1,2,3] the hash is 1^2^3 = 0, the same as for an empty face.
        /// </summary>
        public override int GetHashCode()
        {
            // XOR of the indices, so faces that differ only in order share a hash; Equals still
            // tells them apart.
            return NodeIndex.Aggregate(0, (x, y) => x ^ y);
        }

        public void Serialize(BinaryWriter writer)
        {
            var version = SerializeVersion.Version1;
            // The version comes first so Deserialize can pick the reader that matches the layout
            // that follows.
            writer.Write(version);
            SerializeHelper.SerializeWithTypesInt(NodeIndex, writer);

        }

        public void Deserialize(BinaryReader reader)
        {
            var ver = reader.ReadInt32();
            if (ver == SerializeVersion.Version1)
            {
                deserialize1(reader);
            }
            else
            {
                // An unknown version throws instead of reading bytes in a layout that may not
                // match.
                throw new SerializeVersionNotFound(ver);
            }
        }

        private void deserialize1(BinaryReader reader)
        {
            this.NodeIndex = SerializeHelper.DeserializeWithTypesInt(reader);
        }

        public void CopyTo(FaceIndex target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(FaceIndex source)
        {
            Copy.CopyObject(source, this);
        }
    }

    /// <summary>
    /// 多面体，用于土方计算的图形
    /// </summary>
    public class CutPolyhedra : IMESSerialize, IMESCopy<CutPolyhedra>
    {
        public PlatFormCondition CutOrFill { get; set; }
        public List<Point3D> PointList { get; set; }
        public List<FaceIndex> PolyFace { get; set; }
        public List<Polygon3D> PolygonCoordinate
        {
            get
            {
                // The list is built anew on each read, so adding or removing polygons in it does
                // not change PolyFace.
                var ret=new List<Polygon3D>();
                foreach (var faceIndex in PolyFace)
                {
                    // An index outside PointList throws when the polygons are read.
                    var polyPoints = faceIndex.NodeIndex.Select(nodeIndex => PointList[nodeIndex]).ToList();
                    ret.Add(new Polygon3D(polyPoints));
                }
                return ret;
            }
        }

        public void Serialize(BinaryWriter writer)
        {
            var version = SerializeVersion.Version1;
            writer.Write(version);
            // The enum is stored as its number and cast back on read, so None and 原始地型 are saved
            // as 2 and 3.
            writer.Write((int)CutOrFill);
            // Points are written before faces, the same order deserialize1 reads them in.
            PointList.SerializeWithTypes(writer);
            PolyFace.SerializeWithTypes(writer);

        }

        public void Deserialize(BinaryReader reader)
        {
            var ver = reader.ReadInt32();
            if (ver == SerializeVersion.Version1)
            {
                deserialize1(reader);
            }
            else
            {
                throw new SerializeVersionNotFound(ver);
            }
        }

        public void deserialize1(BinaryReader reader)
        {
            CutOrFill = (PlatFormCondition)reader.ReadInt32();
            PointList = SerializeHelper.DeserializeListWithTypes<Point3D>(reader);
            // The face indices are read as stored and are not checked against PointList here.
            PolyFace = SerializeHelper.DeserializeListWithTypes<FaceIndex>(reader);
        }

        public void CopyTo(CutPolyhedra target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(CutPolyhedra source)
        {
            Copy.CopyObject(source, this);
        }

    }
}
