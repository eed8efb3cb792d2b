/*
 * Writes each double of the list as raw eight-byte binary, in list order, with no count or header,
 * replacing any existing file at the path; an empty list leaves an empty file.
 */
using System.Collections.Generic;
using System.IO;

namespace DALSARIO.Geometry.Parser
{
    /// <summary>
    /// Write ListDouble to file in binary
    /// </summary>
    public static class DoubleListWrite
    {
        public static void Write(string filePath, List<double> doubleLIst)
        {
            using(FileStream fs= new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite))
            {
                using(BinaryWriter bw=new BinaryWriter(fs))
                {
                    for(int i = 0; i < doubleLIst.Count; i++)
                    {
                        bw.Write(doubleLIst[i]);
                    }
                }
            }
        }
    }
}
