/*
 * Tests that TracingControl, driven through a fake parent that owns a vdDocument and records regen
 * and zoom calls, loads a tracing's layers beside the drawing's own. The first test loads twice on
 * one control. The second loads with a fresh control over a drawing that already holds the
 * tracing. Both expect exactly the layers "0", "Road" and "Trace_0_Replace", so neither path may
 * add the tracing's layers a second time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DALSARIO.Framework.Controls;
using DALSARIO.Framework.Interface;
using DALSARIO.Framework.Project;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using Xunit;

namespace DALSARIO.Framework.Tests
{
    public class TracingControlTests
    {
        private class Parent : TracingControl.ITracingControlParent
        {
            public vdDocument Document { get; } = new vdDocument();
            public ITracingInfo TracingInfo { get; set; }
            /// <summary>
            /// Only Regen and ZoomExtents write here, so the list shows the order of those two
            /// calls across loads.
            /// </summary>
            public List<string> Calls { get; } = new List<string>();

            /// <summary>The drawing's own layers: all but the tracing's.</summary>
            public List<string> SkipLayers(string prefix) =>
                Document.Layers.Cast<vdLayer>().Select(l => l.Name).Where(n => !n.StartsWith(Project.TracingInfo.LayerPrefix + "_")).ToList();

            public void ProcessSnapChange() { }
            public void ProcessOriginClick() { }
            /// <summary>
            /// Runs the callback at once, as if the user pressed OK, so loading goes on without any
            /// dialog.
            /// </summary>
            public void ShowTracingDialog(Action onOk) => onOk();
            public void Regen() => Calls.Add("regen");
            public void Redraw() { }
            public void ZoomExtents() => Calls.Add("zoom");
        }

        [Fact]
        public void LoadingATracingPutsItsLayersBesideTheDrawingsOwnAndShowsThem()
        {
            var dir = Path.GetTempPath();
            var parent = new Parent();
            parent.TracingInfo = new TracingInfo(new TracingInfoTests.FakeProject { ProjectPath = dir }) { Filename = "plan.dxf" };
            parent.Document.Layers.Add("Road");
            var control = new TracingControl { ContentControl = parent };

            control.LoadTracing();
            // A second load on the same control must not add layers again; ToDictionary below
            // throws on a repeated name.
            control.LoadTracing();

            var layers = parent.Document.Layers.Cast<vdLayer>().ToDictionary(l => l.Name);
            Assert.Equal(new[] { "0", "Road", "Trace_0_Replace" }, layers.Keys.OrderBy(n => n));
            Assert.True(layers["Trace_0_Replace"].On);
            // The shown-layers list holds the single index 0.
            Assert.Equal(new[] { 0 }, parent.TracingInfo.ShowLayers);
            Assert.True(control.TracingLoaded);
            Assert.NotNull(parent.Document.Blocks.FindName(TracingInfo.BlockName));
            // The document's support path becomes the folder of the tracing file, here the temp
            // directory.
            Assert.Equal(Path.GetDirectoryName(Path.Combine(dir, "plan.dxf")), parent.Document.SupportPath);
            // Each load regenerates and then zooms to extents, so two loads give two pairs in that
            // order.
            Assert.Equal(new[] { "regen", "zoom", "regen", "zoom" }, parent.Calls);
        }

        [Fact]
        public void LoadingATracingOverOneLeftInTheDrawingReplacesItsLayers()
        {
            var parent = new Parent();
            parent.TracingInfo = new TracingInfo(new TracingInfoTests.FakeProject { ProjectPath = Path.GetTempPath() }) { Filename = "plan.dxf" };
            parent.Document.Layers.Add("Road");
            new TracingControl { ContentControl = parent }.LoadTracing();

            // A new control, as after reopening the project: the drawing holds the tracing, but
            // TracingLoaded is false.
            new TracingControl { ContentControl = parent }.LoadTracing();

            Assert.Equal(new[] { "0", "Road", "Trace_0_Replace" }, parent.Document.Layers.Cast<vdLayer>().Select(l => l.Name).OrderBy(n => n));
        }
    }
}
