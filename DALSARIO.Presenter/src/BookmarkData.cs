namespace DALSARIO.Presenter
{
    /// <summary>
    /// The bookmarks of a generated report and the pages they point to, as a PDF report component
    /// collects them (IPdfControlTextComponent.CollectBookmark in DALSARIO.OutputBase).
    /// </summary>
    public class BookmarkData
    {
    }
}
