namespace DALSARIO.RenviTra.Engine
{
    /// <summary>
    /// Defines a type that has a mark - name.
    /// </summary>
    public interface INamedEntity
    {
        /// <summary>
        /// Any string to identify this curve -  not necesarily, but can be a numerical representation of the chainage
        /// </summary>
        string Mark { get; set; }
    }
}
