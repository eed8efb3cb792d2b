/*
 * Merges several terrain meshes that share a platform into one element/coordinate mesh with summed
 * cut and fill volumes, and writes and reads that result as a versioned binary record.
 * CutFillVolumeDicionary exposes two volume properties through IDictionary with a fixed key set of
 * cut and fill. CondensedMeshWithPlatForm triangulates each input terrain polygon, converts all
 * the triangles into one mesh, takes the platform from the first input and sums the inputs' cut
 * and fill totals. Serialize writes version, element node lists, coordinates, platform and volume
 * pairs, and deserialize1 reads them back in the same order.
 */
using DALSARIO.CGAPINet;
using DALSARIO.Geometry;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALSARIO.EW3D.EWData
{
    /// <summary>
    /// Two-entry map whose keys are CutType and FillType, backed by CutVolume and FillVolume. Add,
    /// Remove and Clear throw NotSupportedException, so values change only through the indexer
    /// setter or the two properties.
    /// </summary>
    public class CutFillVolumeDicionary : IDictionary<PlatFormCondition, double>
    {
        public double CutVolume { get; set; }
        public double FillVolume { get; set; }
        /// <summary>
        /// Both keys are treated as present already, so new entries are refused; set a volume
        /// through the indexer instead.
        /// </summary>
        public void Add(PlatFormCondition key, double value)
        {
            throw new NotSupportedException("Key already present.");
        }

        public bool ContainsKey(PlatFormCondition key)
        {
            return true;
        }

        public ICollection<PlatFormCondition> Keys
        {
            get { return new HashSet<PlatFormCondition>() { PlatFormCondition.CutType, PlatFormCondition.FillType}; }
        }

        public bool Remove(PlatFormCondition key)
        {
            throw new NotSupportedException("Cannot remove item from this dictionary.");
        }

        /// <summary>
        /// Delegates to the indexer, so for a key other than CutType or FillType the indexer's
        /// NotSupportedException propagates out of this call.
        /// </summary>
        public bool TryGetValue(PlatFormCondition key, out double value)
        {
            value = this[key];
            return true;
        }

        /// <summary>
        /// Values are listed cut then fill, the same order as the entries in Keys, because
        /// GetEnumerator pairs the two collections by position.
        /// </summary>
        public ICollection<double> Values
        {
            get { return new List<double>() { CutVolume, FillVolume }; }
        }

        /// <summary>
        /// Maps each key to its backing property; any other enum value throws in both the getter
        /// and the setter.
        /// </summary>
        public double this[PlatFormCondition key]
        {
            get
            {
                switch (key)
                {
                    case PlatFormCondition.CutType:
                        return CutVolume;
                    case PlatFormCondition.FillType:
                        return FillVolume;
                    default:
                        throw new NotSupportedException("Unknown platformcondition");
                }
            }
            set
            {
                switch (key)
                {
                    case PlatFormCondition.CutType:
                        CutVolume = value;
                        break;
                    case PlatFormCondition.FillType:
                        FillVolume = value;
                        break;
                    default:
                        throw new NotSupportedException("Unknown platformcondition");
                }
            }
        }

        public void Add(KeyValuePair<PlatFormCondition, double> item)
        {
            throw new NotSupportedException("Key already present.");
        }

        public void Clear()
        {
            throw new NotSupportedException("Cannot remove items from this dictionary.");
        }

        /// <summary>
        /// Uses exact double equality, so a volume that differs only by rounding does not count as
        /// contained.
        /// </summary>
        public bool Contains(KeyValuePair<PlatFormCondition, double> item)
        {
            return this[item.Key] == item.Value;
        }

        /// <summary>
        /// Copies the two entries into a temporary Dictionary built from this map's enumeration,
        /// and lets it do the array copy and bounds checks.
        /// </summary>
        public void CopyTo(KeyValuePair<PlatFormCondition, double>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<PlatFormCondition, double>>)new Dictionary<PlatFormCondition, double>(this)).CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return 2; }
        }

        public bool IsReadOnly { get { return false; } }
        
        public bool Remove(KeyValuePair<PlatFormCondition, double> item)
        {
            throw new NotSupportedException("Cannot remove item from this dictionary.");
        }

        /// <summary>
        /// Zips Keys with Values position by position to produce the cut and fill pairs.
        /// </summary>
        public IEnumerator<KeyValuePair<PlatFormCondition, double>> GetEnumerator()
        {
            return Keys.Zip(Values, (k, v) => new KeyValuePair<PlatFormCondition, double>(k, v)).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }


    public class CondensedMeshWithPlatForm : IMESSerialize
    {
        public ElementCoordinate3D TerrainMesh { get; private set; }
        public Plane3D Platform { get;}
        public IDictionary<PlatFormCondition, double> CutFillVolume { get; private set; }
        /// <summary>
        /// Starts with empty element and coordinate lists, a fresh plane and zero volumes, so
        /// serializing an unfilled instance writes zero counts.
        /// </summary>
        public CondensedMeshWithPlatForm()
        {
            this.TerrainMesh = new ElementCoordinate3D()
                {
                    Elements = new List<Element>(),
                    Coordinates =  new List<Point3D>()
                };
            Platform = new Plane3D();
            this.CutFillVolume = new CutFillVolumeDicionary();
        }

        /// <summary>
        /// The input is enumerated several times (Any, foreach, First, two Sums), so it must yield
        /// the same items on each pass; empty input keeps the default empty state.
        /// </summary>
        public CondensedMeshWithPlatForm(IEnumerable<MeshWithPlatForm> input)
            : this()
        {
            if (!input.Any())
                return;
            var planes = new List<Plane3D>();
            foreach (var meshWithPlatForm in input)
            {
                planes.AddRange(meshWithPlatForm.TerrainPoly.BreakIntoTriangles());
            }
            this.TerrainMesh = ElementCoordinate3D.ConvertToElemCoord(planes);
            // Only the first input's platform is kept; the platforms of the other inputs are
            // ignored.
            this.Platform = input.First().Platform;
            // Example: two inputs with cut 10 and 5 and fill 3 and 0 give CutVolume 15 and
            // FillVolume 3.
            this.CutFillVolume = new CutFillVolumeDicionary()
                               {
                                   CutVolume = input.Sum(m=>m.TotalCutVolume),
                                   FillVolume = input.Sum(m => m.TotalFillVolume),
                               };
        }


        /// <summary>
        /// The write order here must match deserialize1 exactly, since the reader has no field
        /// markers.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(SerializeVersion.Version1);
            writer.Write(TerrainMesh.Elements.Count);
            foreach (var element in TerrainMesh.Elements)
            {
                SerializeHelper.SerializeWithTypesInt(element.NodeList,writer);
            }
            writer.Write(TerrainMesh.Coordinates.Count);
            foreach (var point3D in TerrainMesh.Coordinates)
            {
                point3D.Serialize(writer);
            }
            Platform.Serialize(writer);
            // Count is 2 for the default map; each pair is written as the key's int value followed
            // by the volume double.
            writer.Write(CutFillVolume.Count);
            foreach (var pair in CutFillVolume)
            {
                writer.Write((int)pair.Key);
                writer.Write(pair.Value);
            }
        }

        /// <summary>
        /// The leading int selects the reader; only Version1 is accepted and any other value throws
        /// SerializeVersionNotFound.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            switch (version)
            {
                case SerializeVersion.Version1:
                    deserialize1(reader);
                    break;
                default:
                    throw new SerializeVersionNotFound(version);
            }
        }

        private void deserialize1(BinaryReader reader)
        {
            // Replaces the mesh instead of appending to the existing lists.
            TerrainMesh = new ElementCoordinate3D();
            var elementCount = reader.ReadInt32();
            TerrainMesh.Elements = new List<Element>(elementCount);
            for (int i = 0; i < elementCount; i++)
            {

                TerrainMesh.Elements.Add(new Element(SerializeHelper.DeserializeWithTypesInt(reader)));
            }
            elementCount = reader.ReadInt32();
            TerrainMesh.Coordinates = new List<Point3D>(elementCount);
            for (int i = 0; i < elementCount; i++)
            {
                var vertices = new Point3D();
                vertices.Deserialize(reader);
                TerrainMesh.Coordinates.Add(vertices);
            } 
            
            // Platform has no setter, so the existing plane object is filled in place.
            Platform.Deserialize(reader);
            elementCount = reader.ReadInt32();
            // A fresh map starts at zero and each pair read overwrites its entry; an unknown key
            // number throws from the indexer.
            CutFillVolume = new CutFillVolumeDicionary();
            for (int i = 0; i < elementCount; i++)
            {
                var condition = (PlatFormCondition)reader.ReadInt32();
                var vol = reader.ReadDouble();
                CutFillVolume[condition] = vol;
            }
        }
    }
}
