/*
 * Pairs a node mark string with a head value and stores both in a binary stream behind a version
 * number. A new instance starts with an empty mark and a head of 1.0. Serialize always writes
 * version 3, and Deserialize reads that number first and passes the rest of the stream to the
 * matching layout reader.
 */
using DALSARIO.Utilities.Interface;
using System.IO;

namespace DALSARIO.LoopWin.Data
{
    public class FixedHead : IMESSerialize
    {
        public string NodeMark { get; set; }
        public double NodeHead { get; set; }

        public FixedHead()
        {
            NodeMark = string.Empty;
            NodeHead = 1.0;
        }

        /// ===============================================================================
        ///   VER.      DATE           DESCRIPTION
        ///   3         2012/12/05     NodeMark = writer.ReadString(); NodeHead = writer.ReadDouble();
        ///   2         2012/12/05     NodeMark = writer.ReadInt32(); NodeHead = writer.ReadDouble();
        ///   1         2012/11/22     NodeMark = writer.ReadInt32(); NodeHead = writer.ReadInt32();
        /// ===============================================================================
		public void Serialize(BinaryWriter writer)
		{
			// Written first so that Deserialize can choose the layout; a changed field layout
			// needs a new number and a matching reader.
			int version = 3;
			writer.Write(version);
			writer.Write(NodeMark);
			writer.Write(NodeHead);
		}
        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();

            switch (version)
            {
                case 3: Deserialize3(reader); break;
                case 2: Deserialize2(reader); break;
                case 1: Deserialize1(reader); break;
                // Any other version number reads nothing more, so both properties keep their
                // current values.
                default: break;
            }

        }

        private void Deserialize1(BinaryReader reader)
        {
            // Layouts 1 and 2 store the mark as an Int32, turned here into its decimal text, so 12
            // becomes "12"; layout 1 also stores the head as an Int32, widened to double.
            NodeMark = reader.ReadInt32().ToString();
            NodeHead = reader.ReadInt32();
        }
        private void Deserialize2(BinaryReader reader)
        {
            NodeMark = reader.ReadInt32().ToString();
            NodeHead = reader.ReadDouble();
        }
        private void Deserialize3(BinaryReader reader)
        {
            NodeMark = reader.ReadString();
            NodeHead = reader.ReadDouble();
        }
    }
}
