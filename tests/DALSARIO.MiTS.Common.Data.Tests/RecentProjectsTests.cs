using System.IO;
using DALSARIO.MiTS.Common.Data.UserSettings;
using Xunit;

namespace DALSARIO.MiTS.Common.Data.Tests
{
    public class RecentProjectsTests
    {
        [Fact]
        public void Opened_projects_are_remembered_most_recent_first_and_missing_ones_dropped()
        {
            // Redirects the folder where the list is stored, so the real list is not touched.
            using var log = new LogDir();
            var a = log.Dir.File("a.mits2", "");
            var b = log.Dir.File("b.mits2", "");

            var recent = new RecentProjects(new RecentFiles());
            recent.Add(a);
            recent.Add(b);
            // Adding a again moves it to the front instead of listing it twice.
            recent.Add(a);
            Assert.Equal(new[] { a, b }, recent.Projects);

            // A new instance reads back the list the first one saved.
            Assert.Equal(new[] { a, b }, new RecentProjects(new RecentFiles()).Projects);

            File.Delete(b);
            // With RemoveMissingFiles off, the deleted file stays in the list.
            Assert.Contains(b, new RecentProjects(new RecentFiles { RemoveMissingFiles = false }).Projects);
            Assert.Equal(new[] { a }, new RecentProjects(new RecentFiles()).Projects);
        }

        [Fact]
        public void The_list_is_cut_before_a_new_entry_so_it_holds_one_more_than_the_maximum()
        {
            using var log = new LogDir();
            var recent = new RecentProjects(new RecentFiles { MaxFiles = 2, RemoveMissingFiles = false });
            foreach (var name in new[] { "1", "2", "3", "4", "5" })
                recent.Add(name);

            // The list is cut to MaxFiles (2) before each add, so it ends with three entries: 5,
            // 4, 3.
            Assert.Equal(new[] { "5", "4", "3" }, recent.Projects);
        }
    }
}
