using System;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Mvvm.Bindings;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.MiTS.Common.Data.Verification;
using Xunit;

namespace DALSARIO.MiTS.Common.Data.Tests
{
    public class VerificationTests
    {
        // Mono's weak-event managers are not implemented; the bindings use plain events instead.
        public VerificationTests() => Binding.WeakEventsAllowed = false;

        /// <summary>
        /// A closed 10 by 10 square with four distinct corners and no repeated point.
        /// </summary>
        private static readonly (double, double)[] Square = { (0, 0), (10, 0), (10, 10), (0, 10) };

        [Fact]
        public void A_faulty_catchment_is_reported_with_itself_and_cleared_once_mended()
        {
            // Two points cannot form an outline, so the plot is reported as incomplete.
            var plot = new Plot("C1", (0, 0), (10, 0));
            var displays = new Displays();
            var verification = new PolygonShapeVerification<Plot>(plot, "Catchment", displays);
            var changes = 0;
            verification.OutputsChanged += (s, e) => changes++;

            var output = Assert.IsAssignableFrom<IEntityVerificationOutput>(Assert.Single(verification.Outputs));
            Assert.Equal(("Catchment is incomplete.", VerificationOutput.Level.Error), (output.Message, output.Type));
            Assert.Same(plot, output.Entity);
            output.Display();
            Assert.Equal(new[] { "C1" }, displays.Shown);

            plot.Shape = Plot.Outline(Square);
            Assert.Empty(verification.Outputs);

            // Repeating the first point as the last one counts as a duplicate point.
            plot.Shape = Plot.Outline((0, 0), (10, 0), (10, 10), (0, 0));
            Assert.Equal("Catchment has duplicate points.", Assert.Single(verification.Outputs).Message);
            // Only a lower bound is checked, since each change of outputs raises at least one
            // notice.
            Assert.True(changes >= 2);
        }

        [Fact]
        public void Empty_and_duplicate_marks_are_reported_by_count_and_by_mark()
        {
            var plots = new ObservableCollectionEx<Plot>();
            var displays = new Displays();
            var empty = new EmptyMarkVerification<Plot>(plots, "Catchment", new DisplayFacWrapper<Plot>(displays));
            var duplicates = new DuplicateMarkVerification<Plot>(plots, "Catchments", displays, VerificationOutput.Level.Warning);

            plots.Add(new Plot("A", Square));
            // A mark of only blanks counts as no mark.
            plots.Add(new Plot(" ", Square));
            Assert.Equal("1 Catchment has no mark.", Assert.Single(empty.Outputs).Message);

            plots.Add(new Plot("", Square));
            plots.Add(new Plot("A", Square));
            // The entity name gets an s when the count is more than one.
            Assert.Equal("2 Catchments have no mark.", Assert.Single(empty.Outputs).Message);
            var duplicate = Assert.Single(duplicates.Outputs);
            Assert.Equal(("Multiple Catchments have mark [A].", VerificationOutput.Level.Warning), (duplicate.Message, duplicate.Type));
            duplicate.Display();
            // Display receives the marks of all the duplicates, joined by commas.
            Assert.Equal("A,A", displays.Shown.Single());

            // A single renamed entity is enough to clear the duplicate report.
            plots[3].Mark = "B";
            Assert.Empty(duplicates.Outputs);
        }

        [Fact]
        public void The_verification_list_gathers_outputs_and_holds_its_notice_while_adding()
        {
            var verification = new Verification.Verification();
            var notices = 0;
            verification.PropertyChanged += (s, e) => notices += e.PropertyName == nameof(verification.Outputs) ? 1 : 0;
            var plots = new ObservableCollectionEx<Plot>();

            // While adding, the Outputs notice is held back, and it is raised once when adding
            // ends.
            verification.IsAdding = true;
            verification.Verifiers.Add(new EmptyMarkVerification<Plot>(plots, "Plot", new Displays()));
            verification.Verifiers.Add(new PolygonShapeVerification<Plot>(new Plot("P", (0, 0)), "Plot", new Displays()));
            Assert.Equal(0, notices);
            verification.IsAdding = false;
            Assert.Equal(1, notices);

            // A null mark counts as empty, and the change reaches the list as one more notice.
            plots.Add(new Plot(null, Square));
            Assert.Equal(2, notices);
            // Outputs from different verifiers come in no fixed order, so they are sorted before
            // comparing.
            Assert.Equal(new[] { "Plot is incomplete.", "1 Plot has no mark." }, verification.Outputs.Select(o => o.Message).OrderByDescending(m => m));
        }

        [Fact]
        public void A_batch_of_output_changes_raises_one_notice_and_an_empty_batch_none()
        {
            var probe = new Probe();
            var notices = 0;
            probe.OutputsChanged += (s, e) => notices++;

            // Three updates inside the batch raise one notice. The repeated "a" is added only
            // once.
            using (probe.Batch())
            {
                probe.Set(true, new VerificationOutput("a", VerificationOutput.Level.Info));
                probe.Set(true, new VerificationOutput("b", VerificationOutput.Level.Info));
                probe.Set(true, new VerificationOutput("a", VerificationOutput.Level.Info));
            }
            // An empty batch raises no notice.
            using (probe.Batch()) { }

            Assert.Equal(1, notices);
            Assert.Equal(new[] { "a", "b" }, probe.Outputs.Select(o => o.Message));
            // An output with the same message and level but another suggestion still removes "a".
            probe.Set(false, new VerificationOutput("a", VerificationOutput.Level.Info, null, "other suggestion"));
            Assert.Equal(new[] { "b" }, probe.Outputs.Select(o => o.Message));
        }

        [Fact]
        public void Overlapping_catchments_are_found_in_the_background_and_named_in_pairs()
        {
            // Only A and B overlap, between 5 and 10. C lies apart, and D, with two points, has no
            // area.
            var plots = new ObservableCollectionEx<Plot>
            {
                new Plot("A", Square),
                new Plot("B", (5, 5), (15, 5), (15, 15), (5, 15)),
                new Plot("C", (30, 0), (40, 0), (40, 10), (30, 10)),
                new Plot("D", (0, 0), (1, 0)),
            };
            var displays = new Displays();

            var verification = new OverlapCheck(plots, displays);
            // Checking runs in the background, so the test polls for at most 200 times 50 ms,
            // which is 10 s.
            for (var wait = 0; (verification.IsComputing || !verification.Outputs.Any()) && wait < 200; wait++)
                System.Threading.Thread.Sleep(50);

            var output = Assert.Single(verification.Outputs);
            Assert.Equal(("Catchment \"A\" overlaps with catchment \"B\"", VerificationOutput.Level.Warning), (output.Message, output.Type));
            output.Display();
            Assert.Equal(new[] { "A,B" }, displays.Shown);
        }

        private class OverlapCheck : PolygonOverlapVerification<Plot>
        {
            public OverlapCheck(IObservableList<Plot> plots, Displays displays)
                : base(plots, () => plots.Select(p => p.Shape), "catchment", true, VerificationOutput.Level.Warning, null, displays)
            {
            }
        }

        private class Probe : VerificationBase
        {
            public IDisposable Batch() => BatchUpdate();
            public void Set(bool shouldBeThere, IVerificationOutput output) => UpdateOutput(shouldBeThere, output);
        }
    }
}
