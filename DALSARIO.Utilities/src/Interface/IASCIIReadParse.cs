namespace DALSARIO.Utilities.Interface
{
    /// <summary>
    /// Reads a T from a delimited text file and writes one back.
    /// </summary>
    public interface IASCIIReadParse<T>
    {
        T Parse(string filePath);

        void Save(string filePath, T list);
    }
}
