using System.Collections.Generic;

namespace DALSARIO.Presenter
{
    /// <summary>
    /// The bookmarks of a generated report and the pages they point to, as a PDF report component
    /// collects them (IPdfControlTextComponent.CollectBookmark in DALSARIO.OutputBase).
    /// </summary>
    public class BookmarkData
    {
        private readonly Dictionary<string, int> pages = new Dictionary<string, int>();

        public int TotalPages { get; set; }

        /// <summary>Records the 1-based page of a bookmark; a title seen again takes the new page.</summary>
        public void SetPage(string title, int page)
        {
            pages[title] = page;
        }
    }
}
