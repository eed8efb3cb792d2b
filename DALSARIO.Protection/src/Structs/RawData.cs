namespace DALSARIO.Protection.Structs
{
    /// <summary>
    /// The plain bytes that a program file on a licence source answers.
    /// </summary>
    public class RawData
    {
        public RawData(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; }
    }
}
