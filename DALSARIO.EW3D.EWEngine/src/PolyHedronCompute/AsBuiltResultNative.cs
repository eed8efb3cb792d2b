/*
 * Holds the polyhedra between two surfaces and derives cut and fill from them. Resolve turns each
 * polyhedron with nonzero volume into a staged polygon that pairs heights from both surfaces, and
 * splits these by volume sign. ComputeVolumes sums absolute volumes into a cut class and a fill
 * class. Serialization writes a version tag followed by the polyhedron list.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Geometry;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using DALSARIO.EW3D.EWData;

namespace DALSARIO.EW3D.EWEngine.PolyHedronCompute
{
    public class AsBuiltResultNative: IMESSerialize
    {
        public List<PolyHedron> PolyHedrons { get; private set; }

        /// <summary>
        /// 建立一个新的实例
        /// </summary>
        public AsBuiltResultNative() :this(new List<PolyHedron>())
        {
        }

        /// <summary>
        /// 建立一个新的实例
        /// </summary>
        /// <param name="polyHedrons">PolyHedron 列表</param>
        public AsBuiltResultNative(List<PolyHedron> polyHedrons)
        {
            PolyHedrons = polyHedrons;
        }

        #region ConstructPolygon3DStage

        /// <summary>
        /// Takes the first surfacePointCount points of PtList as one surface and the next
        /// surfacePointCount as the other, pairing points by position. For a triangular face with 3
        /// nodes, points 0–2 supply X, Y and the last Z argument, and points 3–5 supply the third
        /// argument.
        /// </summary>
        private Polygon3DStage ConstructPolygon3DStage(PolyHedron polyHedron, int surfacePointCount)
        {
            List<Point3D> surface1 = polyHedron.PtList.Take(surfacePointCount).ToList();
            List<Point3D> surface2 = polyHedron.PtList.Skip(surfacePointCount).Take(surfacePointCount).ToList();
            List<Point3DStage> points = new List<Point3DStage>();

            for (int i = 0; i < surface1.Count; i++)
            {
                points.Add(new Point3DStage(surface1[i].X, surface1[i].Y, surface2[i].Z, surface1[i].Z));
            }

            return new Polygon3DStage(points);
        }
        #endregion

        public PolyHedronResolver Resolve()
        {
            List<Polygon3DStage> positiveHedron = new List<Polygon3DStage>();
            List<Polygon3DStage> negativeHedron = new List<Polygon3DStage>();

            foreach (var polyHedron in PolyHedrons)
            {
                var volume = polyHedron.Volume();

                if (Epsilon.IsValueZero(volume)) continue;

                // The node count of the first face decides how many points each surface
                // contributes in ConstructPolygon3DStage.
                FaceIndex faceIndex = polyHedron.FaceList[0];

                var polygon3D = ConstructPolygon3DStage(polyHedron, faceIndex.NodeIndex.Count);

                // A negative signed volume goes into the first list passed to PolyHedronResolver
                // and a positive one into the second. Volumes near zero were already skipped
                // above.
                if (volume < 0)
                {
                    positiveHedron.Add(polygon3D);
                }
                else
                {
                    negativeHedron.Add(polygon3D);
                }
            }

            return new PolyHedronResolver(positiveHedron, negativeHedron);
        }

        public void Serialize(BinaryWriter writer)
        {
            int version = 2;
            writer.Write(version);

            SerializeHelper.SerializeWithTypes(PolyHedrons, writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            // Version 1 streams store an extra polygon list before the polyhedra. It is read and
            // discarded so the reader lands on the polyhedron list.
            if (version == 1)
            {
                SerializeHelper.DeserializeListWithTypes<PolygonD>(reader);
                PolyHedrons = SerializeHelper.DeserializeListWithTypes<PolyHedron>(reader);
            }
            else
            {
                PolyHedrons = SerializeHelper.DeserializeListWithTypes<PolyHedron>(reader);
            }
        }

        public IDictionary<PlatFormCondition, double> ComputeVolumes()
        {
            Dictionary<PlatFormCondition, double> dictionary = new Dictionary<PlatFormCondition, double>();
            // Both keys are seeded so the result always reports fill and cut, with 0.0 each when
            // the list is empty.
            dictionary.Add(PlatFormCondition.FillType, 0.0);
            dictionary.Add(PlatFormCondition.CutType, 0.0);



            foreach (PolyHedron polyHedron in PolyHedrons)
            {
                double volume = polyHedron.Volume();
                // A positive volume counts as cut, and a zero or negative volume counts as fill.
                // Only the magnitude is added, so a polyhedron of volume -2.5 adds 2.5 to fill.
                PlatFormCondition key = (volume > 0.0) ? PlatFormCondition.CutType : PlatFormCondition.FillType;
                if (!dictionary.ContainsKey(key))
                {
                    dictionary.Add(key, 0.0);
                }
                dictionary[key] += Math.Abs(volume);
            }

            return dictionary;
        }
    }
}
