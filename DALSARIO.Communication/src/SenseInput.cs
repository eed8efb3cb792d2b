namespace DALSARIO.Communication
{
    /// <summary>
    /// One request to a program on the key: the program's file ID and its encoded input.
    /// </summary>
    internal class SenseInput
    {
        public SenseInput(byte[] inBuffer, string fileName)
        {
            InBuffer = inBuffer;
            FileName = fileName;
        }

        public byte[] InBuffer { get; }

        public string FileName { get; }
    }
}
