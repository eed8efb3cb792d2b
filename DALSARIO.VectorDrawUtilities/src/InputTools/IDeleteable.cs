namespace DALSARIO.VectorDrawUtilities.InputTools
{
    /// <summary>
    /// Delete takes no arguments and returns nothing, so the contract gives callers no failure
    /// result.
    /// </summary>
    public interface IDeleteable
    {
        /// <summary>
        /// Delete the data object
        /// </summary>
        void Delete();
    }
}
