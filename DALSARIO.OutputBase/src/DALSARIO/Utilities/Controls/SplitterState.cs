/*
 * Four splitter states: Collapsed and Expanded, plus Expanding and Collapsing.
 */
namespace DALSARIO.Utilities.Controls
{

    public enum SplitterState
    {
        Collapsed, Expanding, Expanded, Collapsing
    }
}
