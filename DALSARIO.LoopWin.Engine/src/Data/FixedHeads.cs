/*
 * Keeps an ordered list of FixedHead entries and writes it as a version number, an entry count and
 * then each entry in turn, each with its own version header. Reading restores the list in the same
 * order.
 */
using DALSARIO.Utilities.Interface;
using System.Collections.Generic;
using System.IO;

namespace DALSARIO.LoopWin.Data
{
    public class FixedHeads : IMESSerialize
    {
        public List<FixedHead> Record { get; set; } = new List<FixedHead>();

        public FixedHeads()
        {

        }

        public void Clear()
        {
            Record.Clear();
        }
		public void Add(FixedHead fixedHead)
		{
			Record.Add(fixedHead);
		}
		public int Count
		{
			get
			{
				return Record.Count;
			}
		}
        public void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);

            // The count must come before the entries because Deserialize1 reads exactly that many.
            writer.Write(Record.Count);
            foreach (FixedHead item in Record)
            {
                item.Serialize(writer);
            }

        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();

            switch (version)
            {
                case 1: Deserialize1(reader); break;
                default: break;
            }
        }

        private void Deserialize1(BinaryReader reader)
        {
            int num = reader.ReadInt32();
            // The list is cleared before reading, so loading replaces it rather than appending to
            // it; a stored count of zero leaves it empty.
            Record.Clear();
            for (int i = 0; i < num; i++)
            {
                FixedHead item = new FixedHead();
                item.Deserialize(reader);
                Record.Add(item);
            }
        }
    }
}
