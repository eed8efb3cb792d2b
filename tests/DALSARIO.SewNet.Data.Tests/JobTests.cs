using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.SewNet.Data.BIM;
using DALSARIO.SewNet.Data.SewerTypes;
using Xbim.Common.Step21;
using Xbim.Ifc;
using Xbim.IO;
using Xbim.Ifc4.ProfileResource;
using Xunit;
using LegacyProject = DALSARIO.SewNet.Data.Compatibility.Project;

namespace DALSARIO.SewNet.Data.Tests
{
    using Parameter = DALSARIO.Parameters.Parameter;
    using Sewer = DALSARIO.SewNet.Data.Entities.Sewer;

    public class JobTests
    {
        public JobTests() => Net.Init();

        /// <summary>
        /// Manning, full bore, old clay pipe (n = 0.017): the gentlest gradient that gives 0.8 m/s
        /// in a 150 mm pipe, whose hydraulic radius is 0.15 / 4 m. About 1 in 67.9.
        /// </summary>
        private static readonly double VelocityGradient = Math.Pow(0.017 * 0.8 / Math.Pow(0.15 / 4, 2.0 / 3), 2);

        [Fact]
        public void A_network_is_sized_with_its_gradients_and_invert_levels()
        {
            var project = Net.TwoSewers();

            project.Analyse();

            var s1 = project.Sewers.Record[0];
            var s2 = project.Sewers.Record[1];
            Assert.Equal(new[] { 150d, 150d }, project.Sewers.Record.Select(s => s.Diameter));
            // Sewer 1 starts at the minimum manhole depth of 1.2 m and falls at the velocity gradient.
            Assert.Equal(98.8, s1.StartInvertLevel, 6);
            // The sewer is 50 m long; node positions are in millimetres.
            Assert.Equal(98.8 - 50 * VelocityGradient, s1.EndInvertLevel, 6);
            // The inverse gradient is a whole number: 1 / 0.01474 rounds to 68.
            Assert.Equal(Math.Round(1 / VelocityGradient), s1.InverseGradient);
            // Sewer 2 carries on from there and must still end 1.2 m under node 3's lower ground,
            // which takes more fall than the velocity does.
            Assert.Equal(s1.EndInvertLevel, s2.StartInvertLevel, 6);
            // Node 3's ground of 98.5 less 1.2 m.
            Assert.Equal(97.3, s2.EndInvertLevel, 6);
            Assert.Equal(Math.Round(50 / (s2.StartInvertLevel - 97.3)), s2.InverseGradient);
            Assert.True(project.IsAnalyzed);
        }

        [Fact]
        public void Population_equivalent_comes_from_the_premises_and_adds_up_downstream()
        {
            var project = Net.Create();
            project.Nodes.Add(new DALSARIO.Geometry.PointD(0, 0), 100);
            project.Nodes.Add(new DALSARIO.Geometry.PointD(50000, 0), 100);
            project.Nodes.Add(new DALSARIO.Geometry.PointD(50000, 50000), 99);
            // 20 houses at 5 each.
            var houses = new Compatibility.PEInput(project) { TypeOfPremise = "Residential", Unit = 20 };
            // 20 units × 5 = 100 PE.
            project.Add("1", "2", houses.TotalPE, inputs: new List<Compatibility.PEInput> { houses });
            project.Add("2", "3", 50);

            var downstream = project.GetEngineSewers().Single(s => s.Mark == "2");

            Assert.Equal(100, project.Sewers.Record[0].PE);
            // 100 from upstream plus its own 50.
            Assert.Equal(150, downstream.CumulativePE);
            // Peak factor 3.4 (PE / 1000)^-0.11 on an average of 225 l a day per PE.
            Assert.Equal(3.4 * Math.Pow(0.15, -0.11) * 150 * 225 / 86400, downstream.PeakFlow, 9);
        }

        [Fact]
        public void A_sew_file_saved_and_loaded_back_keeps_the_network_and_its_results()
        {
            var project = Net.TwoSewers();
            // A fixed 225 mm pipe gives a value the sizing would not choose, so a round trip that
            // lost it would show.
            project.Sewers.Record[1].Diameter = 225;
            project.Sewers.Record[1].IterateDiameter = false;
            project.Analyse();
            var stream = new MemoryStream();
            project.Serialize(new BinaryWriter(stream));
            // The stream is rewound so reading starts at the first byte written.
            stream.Position = 0;

            var loaded = new LegacyProject(new Parameter());
            loaded.Deserialize(new BinaryReader(stream));

            Assert.Equal(new[] { "1", "2", "3" }, loaded.Nodes.Record.Select(n => n.Mark));
            Assert.Equal(new[] { 100, 100, 98.5 }, loaded.Nodes.Record.Select(n => n.GroundLevel));
            Assert.Equal(project.Nodes.Record[2].Position, loaded.Nodes.Record[2].Position);
            Assert.Equal(project.Sewers.Record.Select(s => (s.Mark, s.FromNode, s.ToNode, s.PE, s.Diameter, s.IterateDiameter, s.InverseGradient, s.StartInvertLevel, s.EndInvertLevel)),
                loaded.Sewers.Record.Select(s => (s.Mark, s.FromNode, s.ToNode, s.PE, s.Diameter, s.IterateDiameter, s.InverseGradient, s.StartInvertLevel, s.EndInvertLevel)));
            Assert.True(loaded.IsAnalyzed);
            // One result holds both sewers.
            Assert.Equal(2, loaded.Result.Single().SewerList.Count);
        }

        [Fact]
        public void Verification_passes_a_network_and_flags_a_sewer_drawn_against_the_flow()
        {
            var warningOnly = false;
            // An empty string means nothing was found.
            Assert.Equal("", Compatibility.Verification.Verify(Net.TwoSewers(), ref warningOnly));

            var project = Net.Create();
            project.Nodes.Add(new DALSARIO.Geometry.PointD(0, 0), 100);
            project.Nodes.Add(new DALSARIO.Geometry.PointD(50000, 0), 100);
            project.Nodes.Add(new DALSARIO.Geometry.PointD(50000, 50000), 99);
            // Sewers 2→1 and 2→3 both leave node 2.
            project.Add("2", "1");
            project.Add("2", "3");

            Assert.Equal(" -Nodes (2) have multiple outflows.\n", Compatibility.Verification.Verify(project, ref warningOnly));
            // This is an error, not a warning, so warningOnly is cleared.
            Assert.False(warningOnly);
        }

        private class Profiles : SewerageEntityCreator
        {
            public Profiles(IfcStore model) : base(null, model) { }

            /// <summary>
            /// CreateCrossSectionProfile is not public, so a subclass exposes it.
            /// </summary>
            public IfcCircleHollowProfileDef Of(Sewer sewer) => (IfcCircleHollowProfileDef)CreateCrossSectionProfile(sewer);
        }

        [Fact]
        public void Bim_export_gives_a_sewer_a_hollow_round_section_of_its_outer_radius_and_wall()
        {
            var model = IfcStore.Create(new XbimEditorCredentials(), XbimSchemaVersion.Ifc4, XbimStoreType.InMemoryModel);
            var sewer = new Sewer { Diameter = new DiameterSet { InnerDiameter = 225, Thickness = 37.5 } };

            var profile = new Profiles(model).Of(sewer);

            // (225 + 2 × 37.5) / 2 = 150.
            Assert.Equal((150, 37.5), (profile.Radius, profile.WallThickness));
        }
    }
}
