using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DALSARIO.Geometry;
using DALSARIO.MiTS.Common.Data.BIM;
using DALSARIO.Networks.Data.BIM;
using Xbim.Common.Step21;
using Xbim.Ifc;
using Xbim.Ifc4.ProfileResource;
using Xunit;

namespace DALSARIO.Networks.Tests
{
    public class BimTests
    {
        /// <summary>Pipes of 300 mm bore, as a module's creator profiles them.</summary>
        private class PipeCreator : EntityElementCreator<Pipe, Manhole, Network>
        {
            public PipeCreator(Network net, IfcStore model) : base(net, model) { }

            protected override IfcProfileDef CreateCrossSectionProfile(Pipe pipe) => Model.Instances.New<IfcCircleProfileDef>(c => c.Radius = 150);
        }

        private class Converter : IfcConverter
        {
            private readonly Network _net;

            public Converter(Network net) => _net = net;

            public override XbimSchemaVersion SchemaVersion => XbimSchemaVersion.Ifc4;

            protected override IEnumerable<IInfrastructureElementCreator> GetEntityCreators(IfcStore model, Dictionary<string, bool?> options)
                => new[] { new PipeCreator(_net, model) };
        }

        [Fact]
        public void Each_pipe_is_exported_as_a_civil_element_with_one_extruded_solid_per_straight_run()
        {
            var net = new Network();
            net.Edge("P1", net.Node("A", 0, 0), net.Node("B", 10000, 5000), new PointD(10000, 0));
            net.Edge("P2", net["B"], net.Node("C", 10000, 8000));
            // A unique temporary path keeps parallel runs apart, and the finally block deletes the
            // file even when an assertion fails.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ifc");

            try
            {
                new Converter(net).Export(file, "Sewer", new Dictionary<string, bool?>());
                // Each STEP data line "#n=NAME(args);" becomes a name and its raw argument text.
                var entities = Regex.Matches(File.ReadAllText(file), @"^#\d+=(\w+)\((.*)\);$", RegexOptions.Multiline).Cast<Match>()
                    .Select(m => (Name: m.Groups[1].Value, Args: m.Groups[2].Value)).ToList();

                // The third IFC argument of a civil element is its Name, after GlobalId and
                // OwnerHistory, so the pipes appear by mark in the order they were added.
                Assert.Equal(new[] { "'P1'", "'P2'" }, entities.Where(e => e.Name == "IFCCIVILELEMENT").Select(e => e.Args.Split(',')[2]));
                // P1 bends at (10000,0), giving runs of 10000 and 5000; P2 runs 3000. The last
                // argument of each solid is its extrusion depth.
                Assert.Equal(new[] { "10000.", "5000.", "3000." }, entities.Where(e => e.Name == "IFCEXTRUDEDAREASOLID").Select(e => e.Args.Split(',').Last()));
                // Each of the three solids gets its own circle profile.
                Assert.Equal(3, entities.Count(e => e.Name == "IFCCIRCLEPROFILEDEF"));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
