/*
 * Stores one terrain polygon with its platform plane and the cut and fill volumes between them,
 * and reads older binary formats into the current two-entry volume map. Serialize writes Version3;
 * Deserialize dispatches on the leading version int, and the two older readers rebuild typed
 * polyhedra by reflection and add each one's volume into its cut or fill total. Extension methods
 * sum cut or fill volumes over a list of meshes.
 */
using DALSARIO.Geometry;
using DALSARIO.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.EW3D.EWData
{
    public class MeshWithPlatForm : IMESSerialize, IMESCopy<MeshWithPlatForm>
    {
        public Polygon3D TerrainPoly { get; set; }
        public Plane3D Platform { get; set; }
        public IDictionary<PlatFormCondition, double> PolyHedraList { get; private set; }
        public MeshWithPlatForm()
        {
            TerrainPoly = new Polygon3D();
            Platform = new Plane3D();
            PolyHedraList = new CutFillVolumeDicionary();
        }

        /// <summary>
        /// Filters the two-entry map to the fill key, so the result equals the FillType value;
        /// TotalCutVolume does the same for cut.
        /// </summary>
        public double TotalFillVolume
        {
            get
            {
                return
                    PolyHedraList.Where(cutPoly => cutPoly.Key == PlatFormCondition.FillType)
                        .Select(cutPoly => cutPoly.Value).Sum(ph => ph);
            }
        }
        public double TotalCutVolume
        {
            get
            {
                return
                    PolyHedraList.Where(cutPoly => cutPoly.Key == PlatFormCondition.CutType)
                        .Select(cutPoly => cutPoly.Value).Sum(ph => ph);
            }
        }

        /// <summary>
        /// Writes version, polygon, plane, entry count and key/volume pairs in the order
        /// Deserialize3 reads them.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(SerializeVersion.Version3);
            TerrainPoly.Serialize(writer);
            Platform.Serialize(writer);
            writer.Write(PolyHedraList.Count);
            foreach (var pair in PolyHedraList)
            {
                writer.Write((int)pair.Key);
                writer.Write(pair.Value);
            }
        }
        /// <summary>
        /// Reads each entry as a type name, creates that type from CutPolyhedra's assembly, lets
        /// the object read its own data, then reads the volume. Every name must resolve to a
        /// CutPolyhedra subtype in that assembly, or the cast or creation fails.
        /// </summary>
        private static Dictionary<CutPolyhedra, double> DeserializeWithTypes(BinaryReader reader)
        {
            var assemlyName = typeof(CutPolyhedra).Assembly.FullName;
            int count = reader.ReadInt32();
            var ret = new Dictionary<CutPolyhedra, double>();
            for (int i = 0; i < count; i++)
            {
                var typeName = reader.ReadString();
                var t = (CutPolyhedra)Activator.CreateInstance(assemlyName, typeName).Unwrap();
                t.Deserialize(reader);
                var value = reader.ReadDouble();
                ret.Add(t, value);
            }
            return ret;
        }
        public void Deserialize(BinaryReader reader)
        {
            int ver = reader.ReadInt32();
            switch (ver)
            {
                case SerializeVersion.Version1:
                    deserialize1(reader);
                    break;
                case SerializeVersion.Version2:
                    Deserialize2(reader);
                    break;
                case SerializeVersion.Version3:
                    Deserialize3(reader);
                    break;
                default:
                    throw new SerializeVersionNotFound(ver);
            }
        }

        /// <summary>
        /// Fills the existing polygon and plane objects in place, then rebuilds the volume map from
        /// zero, with each pair overwriting its entry.
        /// </summary>
        private void Deserialize3(BinaryReader reader)
        {
            TerrainPoly.Deserialize(reader);
            Platform.Deserialize(reader);
            var count = reader.ReadInt32();
            PolyHedraList = new CutFillVolumeDicionary();
            for (int i = 0; i < count; i++)
            {
                var condition = (PlatFormCondition)reader.ReadInt32();
                var vol = reader.ReadDouble();
                PolyHedraList[condition] = vol;
            }
        }

        private void Deserialize2(BinaryReader reader)
        {
            TerrainPoly.Deserialize(reader);
            Platform.Deserialize(reader);
            var cutfillVolume = DeserializeWithTypes(reader);
            PolyHedraList = new CutFillVolumeDicionary();
            foreach (var pair in cutfillVolume)
            {
                // Volumes are accumulated by each polyhedron's CutOrFill: fill pieces of 2 and 3
                // and a cut piece of 4 give Fill 5 and Cut 4.
                PolyHedraList[pair.Key.CutOrFill] += pair.Value;
            }
        }

        /// <summary>
        /// In this format the first plane record holds the terrain outline, and its points become
        /// TerrainPoly once the rest has been read.
        /// </summary>
        private void deserialize1(BinaryReader reader)
        {
            var plat = new Plane3D();
            plat.Deserialize(reader);
            Platform.Deserialize(reader);
            var polyhedras = DeserializeWithTypes(reader);
            PolyHedraList = new CutFillVolumeDicionary();
            foreach (var pair in polyhedras)
            {
                PolyHedraList[pair.Key.CutOrFill] += pair.Value;
            }
            TerrainPoly = new Polygon3D(plat.PointList);

        }

        public void CopyTo(MeshWithPlatForm target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(MeshWithPlatForm source)
        {
            Copy.CopyObject(source, this);
        }
    }

    public static class MeshWithPlatFormExtension
    {
        public static double BankCut(this List<MeshWithPlatForm> meshWithPlatForms)
        {
            return BankCutOrFill(meshWithPlatForms, PlatFormCondition.CutType);
        }

        /// <summary>
        /// Adds the matching entries of every mesh: two meshes with cut 10 and 4 give a bank cut of
        /// 14.
        /// </summary>
        private static double BankCutOrFill(IEnumerable<MeshWithPlatForm> meshWithPlatForms, PlatFormCondition platFormCondition)
        {
            return meshWithPlatForms.Sum(mesh => mesh.PolyHedraList.Where(keyValue => keyValue.Key == platFormCondition).Sum(keyValue => keyValue.Value));
        }

        public static double BankFill(this List<MeshWithPlatForm> meshWithPlatForms)
        {
            return BankCutOrFill(meshWithPlatForms, PlatFormCondition.FillType);
        }
    }
}
