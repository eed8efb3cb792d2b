using System;
using System.Drawing;
using System.IO;
using DALSARIO.Framework.Interface;
using DALSARIO.Framework.Project;
using DALSARIO.Geometry;
using Xunit;

namespace DALSARIO.Framework.Tests
{
    public class TracingInfoTests
    {
        /// <summary>
        /// Minimal IProject. SetDirty is the only member with behaviour, and the dirty test reads
        /// it back through IsDirty.
        /// </summary>
        internal class FakeProject : IProject
        {
            public event EventHandler IsDirtyChanged;
            public string FilePath { get; set; }
            public string ProjectPath { get; set; }
            public string ProjectName => Path.GetFileNameWithoutExtension(FilePath);
            public bool IsLoaded { get; set; }
            public DALSARIO.Parameters.Parameter Parameter => null;
            public string ParamFilePath => null;
            public TracingInfo TraceInfo { get; set; }
            public bool IsDirty { get; set; }
            public void SetDirty() => IsDirty = true;
        }

        /// <summary>
        /// The stream is rewound after writing so the reader starts at the first byte and not at
        /// the end.
        /// </summary>
        private static TracingInfo RoundTrip(TracingInfo source, TracingInfo target)
        {
            var stream = new MemoryStream();
            source.Serialize(new BinaryWriter(stream));
            stream.Position = 0;
            target.Deserialize(new BinaryReader(stream));
            return target;
        }

        [Fact]
        public void TracingSettingsSurviveSavingAndLoading()
        {
            var source = new TracingInfo(null)
            {
                Filename = "site.dwg", ShowTracing = false, ShowOnTop = true, Monochrome = true,
                Color = Color.FromArgb(10, 20, 30), OriginPoint = new PointD(5, 6)
            };
            // Layers are added as 3 then 1 and expected back in that order, so the list keeps
            // insertion order and is not sorted.
            source.AddShowLayer(3);
            source.AddShowLayer(1);

            var copy = RoundTrip(source, new TracingInfo(null));

            Assert.Equal(("site.dwg", false, true, true), (copy.Filename, copy.ShowTracing, copy.ShowOnTop, copy.Monochrome));
            // Colours are compared by ARGB value because Color equality also compares how the
            // colour was created, not just its channels.
            Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), copy.Color.ToArgb());
            Assert.Equal((5.0, 6.0), (copy.OriginPoint.X, copy.OriginPoint.Y));
            Assert.Equal(new[] { 3, 1 }, copy.ShowLayers);
        }

        [Fact]
        public void OlderAndUnknownVersionsLeaveTheMissingFields()
        {
            // A hand-written version 1 stream holds the version, the file name, ShowOnTop,
            // Monochrome, the colour by name and the origin. It has no ShowTracing and no show
            // layers, so those keep their values from before loading.
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(1);
            writer.Write("old.dxf");
            writer.Write(true);
            writer.Write(false);
            writer.Write("Red");
            new PointD(1, 2).Serialize(writer);
            stream.Position = 0;
            var target = new TracingInfo(null) { ShowTracing = false };
            target.AddShowLayer(7);

            target.Deserialize(new BinaryReader(stream));

            Assert.Equal(("old.dxf", true, false, false), (target.Filename, target.ShowOnTop, target.Monochrome, target.ShowTracing));
            Assert.Equal(Color.Red, target.Color);
            Assert.Equal(new[] { 7 }, target.ShowLayers);

            // The stream holds only the four bytes of version 9. An unknown version must read
            // nothing more, or BinaryReader would hit the end of the stream, and Filename stays as
            // it was.
            var unknown = new MemoryStream(BitConverter.GetBytes(9));
            target.Deserialize(new BinaryReader(unknown));
            Assert.Equal("old.dxf", target.Filename);
        }

        [Fact]
        public void ChangesMarkTheProjectDirtyOutsideEditingMode()
        {
            var project = new FakeProject();
            var info = new TracingInfo(project);

            // In editing mode, changes leave the project clean.
            info.SetEditingMode();
            info.Monochrome = true;
            info.AddShowLayer(2);
            Assert.False(project.IsDirty);

            info.SetNormalMode();
            // Layer 2 was already added in editing mode, so adding it again is no change and the
            // project stays clean. Removing it is a change and marks the project dirty.
            info.AddShowLayer(2);
            Assert.False(project.IsDirty);
            info.RemoveShowLayer(2);
            Assert.True(project.IsDirty);
        }

        [Fact]
        public void TheDrawingIsFoundBesideTheProject()
        {
            var dir = Path.Combine(Path.GetTempPath(), "fw-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // The directory part "elsewhere" is dropped, and the drawing is looked up by its
                // bare file name under ProjectPath.
                var project = new FakeProject { FilePath = Path.Combine(dir, "Road.prj"), ProjectPath = Path.Combine(dir, "Road.prj") };
                var info = new TracingInfo(project) { Filename = Path.Combine("elsewhere", "plan.dxf") };
                Assert.Equal(Path.Combine(dir, "Road.prj", "plan.dxf"), info.FilePath);
                Assert.True(info.Exist);

                // RunningInMiTS is static, so it is reset in finally to keep it from leaking into
                // other tests. With it on and Filename empty, FilePath falls back to a drawing
                // named after the project, and the .dxf is chosen even though a .vdf with the same
                // name exists.
                TracingInfo.RunningInMiTS = true;
                Assert.False(info.Exist);
                info.Filename = string.Empty;
                File.WriteAllText(Path.Combine(dir, "Road.vdf"), "");
                File.WriteAllText(Path.Combine(dir, "Road.dxf"), "");
                Assert.Equal(Path.Combine(dir, "Road.dxf"), info.FilePath);
                Assert.True(info.Exist);
            }
            finally
            {
                TracingInfo.RunningInMiTS = false;
                Directory.Delete(dir, true);
            }
        }
    }
}
