using System;
using System.IO;
using DALSARIO.Utilities;
using Xunit;

namespace DALSARIO.Parameters.Tests
{
    /// <summary>
    /// Project folders packed into a zip, recognised as projects by their file extension, and
    /// unpacked again.
    /// </summary>
    public class ZipTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder tree, and
        /// Dispose removes it.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "ParametersZip" + Guid.NewGuid().ToString("N"));

        public ZipTests()
        {
            Directory.CreateDirectory(Path.Combine(root, "pond", "data"));
            File.WriteAllText(Path.Combine(root, "pond", "data", "site.pcd"), "pond project");
            File.WriteAllText(Path.Combine(root, "pond", "notes.tmp"), "scratch");
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        [Fact]
        public void PackedProjectFolderIsRecognisedAndUnpacksUnderItsFolderName()
        {
            string zip = Path.Combine(root, "pond.zip");

            // Only files for which the filter returns true are packed, so the .tmp file is left
            // out.
            MSZipUtil.CreateFromDirectory(Path.Combine(root, "pond"), zip, file => !file.EndsWith(".tmp"));

            // A zip counts as a project only if it holds a file with the given extension.
            Assert.True(MSZipUtil.isZipProject(zip, "pcd"));
            Assert.False(MSZipUtil.isZipProject(zip, "dwg"));
            string target = Path.Combine(root, "out");
            MSZipUtil.Unzip(zip, target);
            // Entries are stored under the packed folder's name, so unpacking recreates "pond"
            // inside the target.
            Assert.Equal("pond project", File.ReadAllText(Path.Combine(target, "pond", "data", "site.pcd")));
            Assert.False(File.Exists(Path.Combine(target, "pond", "notes.tmp")));
        }

        [Fact]
        public void FileWithoutZipExtensionIsNotAProject()
        {
            // A file without the zip extension is refused even if it is itself a project file.
            Assert.False(MSZipUtil.isZipProject(Path.Combine(root, "pond", "data", "site.pcd"), "pcd"));
        }
    }
}
