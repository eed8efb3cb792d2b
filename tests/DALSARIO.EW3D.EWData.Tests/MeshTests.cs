using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.CGAPINet;
using DALSARIO.EW3D.EWData.Parser;
using DALSARIO.Geometry;
using DALSARIO.Utilities;
using Xunit;

namespace DALSARIO.EW3D.EWData.Tests
{
    public class MeshTests
    {
        /// <summary>
        /// A 10 x 10 terrain square at level 1 under a flat platform at 1.5; the volumes are set by
        /// hand, so these tests check adding, not computing.
        /// </summary>
        private static MeshWithPlatForm Mesh(double x0, double cut, double fill)
        {
            var corners = new[] { (x0, 0.0), (x0 + 10, 0.0), (x0 + 10, 10.0), (x0, 10.0) };
            var mesh = new MeshWithPlatForm
            {
                TerrainPoly = new Polygon3D(corners.Select(c => new Point3D(c.Item1, c.Item2, 1)).ToList()),
                Platform = new Plane3D(new Point3D(0, 0, 1.5), new Point3D(1, 0, 1.5), new Point3D(0, 1, 1.5)),
            };
            mesh.PolyHedraList[PlatFormCondition.CutType] = cut;
            mesh.PolyHedraList[PlatFormCondition.FillType] = fill;
            return mesh;
        }

        [Fact]
        public void MeshesWithPlatformsAddUpTheirCutAndFill()
        {
            var meshes = new List<MeshWithPlatForm> { Mesh(0, 5, 1), Mesh(10, 2, 3) };

            Assert.Equal((5.0, 1.0), (meshes[0].TotalCutVolume, meshes[0].TotalFillVolume));
            // The bank totals are 5 + 2 = 7 cut and 1 + 3 = 4 fill.
            Assert.Equal((7.0, 4.0), (meshes.BankCut(), meshes.BankFill()));
        }

        [Fact]
        public void CondensedMeshJoinsTheTerrainTrianglesAndSumsTheVolumes()
        {
            var condensed = new CondensedMeshWithPlatForm(new[] { Mesh(0, 5, 1), Mesh(10, 2, 3) });

            // Two squares side by side: four triangles on six corners, the shared edge joined.
            Assert.Equal(4, condensed.TerrainMesh.Elements.Count);
            Assert.Equal(6, condensed.TerrainMesh.Coordinates.Count);
            // The joined platform keeps the flat level of 1.5.
            Assert.Equal(1.5, condensed.Platform.GetZ(new PointD(3, 3)), 9);
            Assert.Equal((7.0, 4.0), (condensed.BankCut(), condensed.BankFill()));

            // The mesh, elements and volumes all survive a save and load.
            var copy = Shapes.RoundTrip(condensed, new CondensedMeshWithPlatForm());
            Assert.Equal(condensed.TerrainMesh.Coordinates, copy.TerrainMesh.Coordinates);
            Assert.Equal(condensed.TerrainMesh.Elements, copy.TerrainMesh.Elements);
            Assert.Equal((7.0, 4.0), (copy.BankCut(), copy.BankFill()));
            // No meshes give an empty mesh rather than an exception.
            Assert.Empty(new CondensedMeshWithPlatForm(new MeshWithPlatForm[0]).TerrainMesh.Elements);
        }

        [Fact]
        public void MeshComesBackFromTheCurrentAndTheSolidListFormats()
        {
            var copy = Shapes.RoundTrip(Mesh(0, 5, 1), new MeshWithPlatForm());
            Assert.Equal((5.0, 1.0), (copy.TotalCutVolume, copy.TotalFillVolume));
            Assert.Equal(4, copy.TerrainPoly.PtList.Count);

            // Version 2 kept a list of solids, each with its volume: they fold into two totals.
            var old = Mesh(0, 0, 0);
            var solids = Shapes.Read(new MeshWithPlatForm(), w =>
            {
                // The version comes first; version 2 takes the older solid-list path.
                w.Write(2);
                old.TerrainPoly.Serialize(w);
                old.Platform.Serialize(w);
                // The number of solids that follow.
                w.Write(3);
                foreach (var (kind, volume) in new[] { (PlatFormCondition.CutType, 2.0), (PlatFormCondition.FillType, 1.0), (PlatFormCondition.CutType, 4.0) })
                {
                    // Each solid is written after its type's full name.
                    w.Write(typeof(CutPolyhedra).FullName);
                    new CutPolyhedra { CutOrFill = kind, PointList = new List<Point3D>(), PolyFace = new List<FaceIndex>() }.Serialize(w);
                    w.Write(volume);
                }
            });
            // The cut solids add up to 2 + 4 = 6 and the single fill to 1.
            Assert.Equal((6.0, 1.0), (solids.TotalCutVolume, solids.TotalFillVolume));
        }

        [Fact]
        public void CutFillMapKeepsItsTwoKeys()
        {
            var map = new CutFillVolumeDicionary { CutVolume = 3, FillVolume = 4 };

            // Enumeration always yields the cut entry and then the fill entry.
            Assert.Equal(new[] { "CutType=3", "FillType=4" }, map.Select(p => p.Key + "=" + p.Value));
            Assert.True(map.Contains(new KeyValuePair<PlatFormCondition, double>(PlatFormCondition.FillType, 4)));
            // The keys are fixed: adding, removing, clearing and reading a key outside the two all
            // throw NotSupportedException.
            Assert.Throws<NotSupportedException>(() => map.Add(PlatFormCondition.CutType, 1));
            Assert.Throws<NotSupportedException>(() => map.Remove(PlatFormCondition.CutType));
            Assert.Throws<NotSupportedException>(() => map.Clear());
            Assert.Throws<NotSupportedException>(() => map[(PlatFormCondition)5]);
        }

        [Fact]
        public void SolidFacesIndexTheSolidsPoints()
        {
            var solid = new CutPolyhedra
            {
                PointList = new List<Point3D> { new Point3D(0, 0, 0), new Point3D(1, 0, 0), new Point3D(0, 1, 0), new Point3D(0, 0, 1) },
                PolyFace = new List<FaceIndex> { new FaceIndex(0, 1, 2), new FaceIndex(0, 1, 3) },
            };

            // Face 1 is (0, 1, 3), so its third point is point 3, (0, 0, 1).
            Assert.Equal(new Point3D(0, 0, 1), solid.PolygonCoordinate[1].PtList[2]);
            Assert.Equal(new FaceIndex(0, 1, 2), new FaceIndex(0, 1, 2));
            // Index order counts, so a reversed face is a different face.
            Assert.NotEqual(new FaceIndex(0, 1, 2), new FaceIndex(2, 1, 0));
        }

        [Fact]
        public void MeshIsSavedToAndParsedFromElementAndCoordinateFiles()
        {
            string elements = Path.GetTempFileName(), coordinates = Path.GetTempFileName();
            try
            {
                var mesh = new ElementCoordinate3D
                {
                    Elements = new List<Element> { new Element(0, 1, 2), new Element(0, 2, 3) },
                    Coordinates = new List<Point3D> { new Point3D(0, 0, 1), new Point3D(1000, 0, 2.5), new Point3D(1000, 1000, 3), new Point3D(0, 1000, 4) },
                };
                var parser = new ElementCoordinate3DParse();

                parser.Save(elements, coordinates, mesh);
                var parsed = parser.Parse(elements, coordinates);

                // Each element is written as its three indices, separated by commas, on one line.
                Assert.Equal("0,1,2", File.ReadAllLines(elements)[0]);
                Assert.Equal(mesh.Elements, parsed.Elements);
                Assert.Equal(mesh.Coordinates, parsed.Coordinates);
                // An element line with only two indices makes Parse throw.
                File.WriteAllText(elements, "0,1\n");
                Assert.ThrowsAny<Exception>(() => parser.Parse(elements, coordinates));
            }
            finally
            {
                File.Delete(elements);
                File.Delete(coordinates);
            }
        }
    }
}
