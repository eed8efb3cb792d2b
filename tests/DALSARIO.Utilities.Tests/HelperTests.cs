using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using DALSARIO.Utilities.FileOp;
using DALSARIO.Utilities.Measurements;
using DALSARIO.Utilities.Reflection;
using DALSARIO.Utilities.ThreadEvent;
using DALSARIO.Utilities.Utils;
using Xunit;

namespace DALSARIO.Utilities.Tests
{
    public class HelperTests
    {
        /// <summary>
        /// Flag values are distinct powers of two so Set and Unset can combine and clear single
        /// bits.
        /// </summary>
        [Flags]
        public enum Layer
        {
            [Description("Pipes layer")] Pipes = 1,
            [OverrideName("MH")] Manholes = 2,
            Labels = 4,
        }

        [Fact]
        public void EnumDescriptionsNamesAndFlags()
        {
            Assert.Equal("Pipes layer", Layer.Pipes.Description());
            // Labels has no Description attribute, so the member name is expected as the fallback.
            Assert.Equal("Labels", Layer.Labels.Description());
            // OverrideName replaces the member name for both Name() and FromName.
            Assert.Equal("MH", Layer.Manholes.Name());
            Assert.Equal(Layer.Manholes, EnumUtils.FromName<Layer>("MH"));
            Assert.Equal(Layer.Pipes, EnumUtils.GetValueFromDescription<Layer>("Pipes layer"));
            Assert.Equal(Layer.Labels, EnumUtils.GetValueFromDescription<Layer>("Labels"));
            // "Pipes" is only the member name; a member that has a Description is expected to be
            // found by that text alone, so this lookup throws.
            Assert.Throws<ArgumentException>(() => EnumUtils.GetValueFromDescription<Layer>("Pipes"));

            var both = Layer.Pipes.Set(Layer.Labels);
            Assert.True(both.IsSet(Layer.Labels));
            Assert.False(both.Unset(Layer.Labels).IsSet(Layer.Labels));
            // GetNext on the last member is expected to wrap round to the first.
            Assert.Equal(Layer.Pipes, EnumUtils.GetNext(Layer.Labels));
        }

        [Fact]
        public void LengthsConvertThroughMetres()
        {
            // 1000 mm is 1 m, and 1 / 0.0254 gives 39.3700787 in, compared to 7 decimals.
            Assert.Equal(39.3700787, Measurement.Convert(1000, Unit.Millimeter, Unit.Inch), 7);
            Assert.Equal(1.5, Measurement.Convert(150, Unit.Centimeter, Unit.Meter), 12);
            // Unit.None has no length to convert through, so conversion is expected to throw.
            Assert.Throws<ArgumentException>(() => Measurement.Convert(1, Unit.None, Unit.Meter));
        }

        [Fact]
        public void FoldersAreCopiedRenamedAndCleared()
        {
            using (var source = new TmpFolder())
            using (var target = new TmpFolder())
            {
                Directory.CreateDirectory(Path.Combine(source.Path, "sub"));
                File.WriteAllText(Path.Combine(source.Path, "sub", "plan_a.dwg"), "x");
                File.WriteAllText(Path.Combine(source.Path, "run.log"), "x");

                // Files with the ".log" extension are skipped. The returned collection lists
                // copies that failed, so it is expected to be empty here.
                var failed = DirFileUtil.CopyAll(new DirectoryInfo(source.Path), new DirectoryInfo(target.Path), ".log");
                Assert.Empty(failed);
                Assert.False(File.Exists(Path.Combine(target.Path, "run.log")));

                // RenameAll also reaches files in subfolders, as the check on sub shows.
                DirFileUtil.RenameAll(new DirectoryInfo(target.Path), "_a", "_b");
                Assert.True(File.Exists(Path.Combine(target.Path, "sub", "plan_b.dwg")));

                var report = Path.Combine(target.Path, "report.txt");
                // A free path comes back unchanged. Once the file exists, the "00" format appends
                // 01 before the extension.
                Assert.Equal(report, DirFileUtil.GetValidFileName(report, "00", 2));
                File.WriteAllText(report, "");
                Assert.Equal(Path.Combine(target.Path, "report01.txt"), DirFileUtil.GetValidFileName(report, "00", 2));
                // With 0 as the last argument, a taken name is expected to throw
                // InvalidOperationException.
                Assert.Throws<InvalidOperationException>(() => DirFileUtil.GetValidFileName(report, "00", 0));

                DirFileUtil.ClearDir(target.Path);
                Assert.Empty(Directory.GetFileSystemEntries(target.Path));
            }
        }

        [Fact]
        public void SingleFileIsFoundByTheFoldersName()
        {
            using (var folder = new TmpFolder())
            {
                // With no match the call throws. A file named after the folder is preferred over
                // other matches.
                Assert.Throws<FileNotFoundException>(() => DirFileUtil.GetASingleFile(folder.Path, "*.prj"));
                File.WriteAllText(Path.Combine(folder.Path, "other.prj"), "");
                Assert.EndsWith("other.prj", DirFileUtil.GetASingleFile(folder.Path, "*.prj"));
                File.WriteAllText(Path.Combine(folder.Path, Path.GetFileName(folder.Path) + ".prj"), "");
                Assert.Equal(Path.Combine(folder.Path, Path.GetFileName(folder.Path) + ".prj"), DirFileUtil.GetASingleFile(folder.Path, "*.prj"));
            }
        }

        [Fact]
        public void TemporaryFilesAndFoldersGoAwayOnDispose()
        {
            string file, folder;
            using (var tmp = new TmpFile(".txt")) { file = tmp.Path; Assert.True(File.Exists(file)); }
            // The folder holds a file when disposed, so Dispose is expected to delete non-empty
            // folders.
            using (var tmp = new TmpFolder()) { folder = tmp.Path; File.WriteAllText(Path.Combine(folder, "a"), ""); }
            Assert.False(File.Exists(file));
            Assert.False(Directory.Exists(folder));
        }

        [Fact]
        public void ProgressEventsCanBeCancelled()
        {
            AnalysingEventArgs seen = null;
            // The handler cancels above 50 percent, and ThrowCancelable returns the Cancel flag:
            // 10 gives false, 60 gives true.
            Events.AnalysingHandler handler = a => { seen = a; a.Cancel = a.Percentage > 50; };
            Events.Analysing += handler;
            try
            {
                Assert.False(Events.ThrowCancelable("a", "b", 10));
                Assert.True(Events.ThrowCancelable("Run", "a", "b", 60));
                Assert.Equal("Run", seen.Title);
            }
            finally
            {
                // Analysing is a static event, so the handler is removed even when an assertion
                // fails. Otherwise it would keep firing in other tests.
                Events.Analysing -= handler;
            }
        }

        [Fact]
        public void ReflectionHelpers()
        {
            // ArgumentNullException to ArgumentException to SystemException to Exception is 3
            // steps. Unrelated types give (false, -1).
            Assert.Equal((true, 3), GetClassDescription.GetLevelOfInheritance(typeof(Exception), typeof(ArgumentNullException)));
            Assert.Equal((false, -1), GetClassDescription.GetLevelOfInheritance(typeof(IOException), typeof(ArgumentException)));

            var holder = new Holder();
            holder.SetPropValue(nameof(Holder.Value), 4);
            Assert.Equal(4, holder.GetPropValue(nameof(Holder.Value)));

            int a = 1, b = 2;
            Generics.GenericsOperation.Swap(ref a, ref b);
            Assert.Equal((2, 1), (a, b));
        }

        public class Holder
        {
            public int Value { get; set; }
        }
    }
}
