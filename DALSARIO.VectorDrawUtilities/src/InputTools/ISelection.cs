namespace DALSARIO.VectorDrawUtilities.InputTools
{
    /// <summary>
    /// Both members act on every entity at once. The contract has no per-entity select or deselect.
    /// </summary>
    public interface ISelection
    {
        /// <summary>
        /// Clear all Selected Entitites
        /// </summary>
        void ClearAll();
        /// <summary>
        /// Select all Entitites
        /// </summary>
        void SelectAll();
    }
}
