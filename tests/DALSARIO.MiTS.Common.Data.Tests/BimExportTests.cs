using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.BIM;
using DALSARIO.MiTS.Common.Data.Entities;
using DALSARIO.Utilities.Measurements;
using Xbim.Common.Step21;
using Xbim.Ifc;
using Xbim.Ifc4.GeometryResource;
using Xbim.Ifc4.Kernel;
using Xbim.Ifc4.ProductExtension;
using Xbim.Ifc4.RepresentationResource;
using Xunit;

namespace DALSARIO.MiTS.Common.Data.Tests
{
    public class BimExportTests
    {
        /// <summary>Exports one pond outline as a module's creator would.</summary>
        private class PondCreator : InfrastructureElementCreatorBase
        {
            public PondCreator(IfcStore model) : base(model) { }

            /// <summary>
            /// Makes the protected GetExactNormalVector reachable from the theory below.
            /// </summary>
            public static Point3D Normal(Point3D direction) => GetExactNormalVector(direction);

            public override Tuple<BIMExportFullResult, IList<IfcProduct>> Create()
            {
                var pond = Model.Instances.New<IfcVirtualElement>(e =>
                {
                    // The quote checks STEP escaping, which doubles it to 'Pond ''P1'''.
                    e.Name = "Pond 'P1'";
                    e.Representation = Model.Instances.New<IfcProductDefinitionShape>(d => d.Representations.Add(
                        Model.Instances.New<IfcShapeRepresentation>(r =>
                        {
                            r.RepresentationType = "Curve2D";
                            r.Items.Add(Model.Instances.New<IfcPolyline>(l =>
                            {
                                // The last point, (12.5, 8), is looked for as IFCCARTESIANPOINT
                                // "(12.5,8.)" in the written file.
                                foreach (var p in new[] { new PointD(0, 0), new PointD(12.5, 0), new PointD(12.5, 8) })
                                    l.Points.Add(CreatePoint(p));
                            }));
                        })));
                });
                // The creator returns an empty result, so the export status comes only from the
                // converter.
                return Tuple.Create(new BIMExportFullResult(), (IList<IfcProduct>)new List<IfcProduct> { pond });
            }
        }

        private class Converter : IfcConverter
        {
            private readonly Func<IfcStore, IEnumerable<IInfrastructureElementCreator>> _creators;

            public Converter(Func<IfcStore, IEnumerable<IInfrastructureElementCreator>> creators) => _creators = creators;

            /// <summary>
            /// This shows up in the header as FILE_SCHEMA(('IFC4')).
            /// </summary>
            public override XbimSchemaVersion SchemaVersion => XbimSchemaVersion.Ifc4;

            /// <summary>
            /// The options are ignored, and the creators are built from the store the converter
            /// passes in.
            /// </summary>
            protected override IEnumerable<IInfrastructureElementCreator> GetEntityCreators(IfcStore model, Dictionary<string, bool?> options) => _creators(model);
        }

        /// <summary>The DATA lines of a STEP file by label: entity name and attribute text.</summary>
        private static Dictionary<int, (string Name, string Args)> Entities(string text)
            => Regex.Matches(text, @"^#(\d+)=(\w+)\((.*)\);$", RegexOptions.Multiline).Cast<Match>()
                .ToDictionary(m => int.Parse(m.Groups[1].Value), m => (m.Groups[2].Value, m.Groups[3].Value));

        /// <summary>
        /// Single throws unless exactly one entity has that name.
        /// </summary>
        private static int Label(Dictionary<int, (string Name, string Args)> entities, string name) => entities.Single(e => e.Value.Name == name).Key;

        [Fact]
        public void A_BIM_export_writes_an_IFC_file_with_the_entities_on_the_projects_site()
        {
            using var dir = new TempDir();
            var file = Path.Combine(dir.Path, "lake.ifc");
            var converter = new Converter(model => new IInfrastructureElementCreator[] { new PondCreator(model) });

            var result = converter.Export(file, "Lake View", new Dictionary<string, bool?>());

            Assert.Equal(BIMExportedStatus.Success, result.EnumStatus);
            var text = File.ReadAllText(file);
            // Header and footer lines end in a bare "\n".
            Assert.StartsWith("ISO-10303-21;\nHEADER;", text);
            Assert.Contains("FILE_SCHEMA(('IFC4'));", text);
            Assert.EndsWith("END-ISO-10303-21;\n", text);

            var entities = Entities(text);
            int project = Label(entities, "IFCPROJECT"), site = Label(entities, "IFCSITE"), pond = Label(entities, "IFCVIRTUALELEMENT");
            // A 22-character GlobalId from the IFC base64 alphabet, no owner history ($), then the
            // project name.
            Assert.Matches(@"^'[0-9A-Za-z_$]{22}',\$,'Lake View',", entities[project].Args);
            Assert.Contains("'Pond ''P1'''", entities[pond].Args);
            // The aggregation relates the project to its one site, with the relating object first
            // and the related set last.
            Assert.EndsWith($",#{project},(#{site})", entities[Label(entities, "IFCRELAGGREGATES")].Args);
            // The containment puts the pond, and only the pond, in the site.
            Assert.EndsWith($"(#{pond}),#{site}", entities[Label(entities, "IFCRELCONTAINEDINSPATIALSTRUCTURE")].Args);
            Assert.Contains(entities, e => e.Value == ("IFCCARTESIANPOINT", "(12.5,8.)"));
            // Lengths are written in plain metres, with no prefix.
            Assert.Contains(entities, e => e.Value.Name == "IFCSIUNIT" && e.Value.Args == "*,.LENGTHUNIT.,$,.METRE.");
            // Every reference points at an entity of the file.
            Assert.All(Regex.Matches(text.Substring(text.IndexOf("DATA;")), @"#(\d+)").Cast<Match>(),
                m => Assert.True(entities.ContainsKey(int.Parse(m.Groups[1].Value)), m.Value));
        }

        [Fact]
        public void A_missing_tracing_drawing_makes_a_mixed_result_while_the_rest_is_exported()
        {
            using var dir = new TempDir();
            var file = Path.Combine(dir.Path, "lake.ifc");
            // The tracing creator comes first, so its failure must not stop the pond creator that
            // follows.
            var converter = new Converter(model => new IInfrastructureElementCreator[]
            {
                new TracingElementCreator(model, Path.Combine(dir.Path, "none.vdcl"), Unit.Millimeter),
                new PondCreator(model),
            });

            var result = converter.Export(file, "Lake View", new Dictionary<string, bool?>());

            Assert.Equal(BIMExportedStatus.MixResult, result.EnumStatus);
            Assert.Equal(new[] { "Tracing not exist" }, result.FailureReasons);
            Assert.Single(Entities(File.ReadAllText(file)), e => e.Value.Name == "IFCVIRTUALELEMENT");
        }

        [Fact]
        public void The_placeholder_converter_writes_only_project_and_site_under_its_schema()
        {
            using var dir = new TempDir();
            var file = Path.Combine(dir.Path, "empty.ifc");

            new DummyIfcConverter().Export(file, "Empty", new Dictionary<string, bool?>());

            var text = File.ReadAllText(file);
            Assert.Contains("FILE_SCHEMA(('IFC4'));", text);
            // With no creators, nothing is contained in the site and no element is written.
            Assert.DoesNotContain(Entities(text).Values, e => e.Name == "IFCRELCONTAINEDINSPATIALSTRUCTURE" || e.Name.EndsWith("ELEMENT"));
            Assert.Single(Entities(text).Values, e => e.Name == "IFCSITE");
        }

        [Theory]
        [InlineData(1, 0, 0)]
        [InlineData(1, 2, 3)]
        public void The_reference_direction_of_a_solid_is_normal_to_its_axis(double x, double y, double z)
        {
            var normal = PondCreator.Normal(new Point3D(x, y, z));

            // The dot product with the axis is zero to 9 decimals, both for an axis along X and
            // for a skew axis.
            Assert.Equal(0, normal.X * x + normal.Y * y + normal.Z * z, 9);
            // A zero vector would also pass the check above, so it is ruled out here.
            Assert.NotEqual(0, Math.Abs(normal.X) + Math.Abs(normal.Y) + Math.Abs(normal.Z));
        }
    }
}
