/*
 * Describes one terrain class as an ID, a short display name and a longer description, and lets it
 * be copied and written to or read from a binary stream. The static constants give the IDs for
 * three rural and three urban classes. Both groups reuse the values 0 to 2, so an ID alone does
 * not say which group a terrain belongs to.
 */
using System.IO;
using DALSARIO.Utilities.Interface;
using System.ComponentModel;

namespace DALSARIO.RenviTra.Engine
{
    public class AreaTerrainType : IMESCopy<AreaTerrainType>, IMESSerialize
    {
        public static readonly int Rural_Flat = 0;
        public static readonly int Rural_Rolling = 1;
        public static readonly int Rural_Mountainous = 2;

        public static readonly int Urban_TypeI = 0;
        public static readonly int Urban_TypeII = 1;
        public static readonly int Urban_TypeIII = 2;

        public AreaTerrainType(int id, string name, string desc)
        {
            ID = id;
            Name = name;
            Description = desc;
        }

        /// <summary>
        /// Fills the object straight from a stream, reading the same layout that Serialize writes.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public AreaTerrainType(BinaryReader reader)
        {
            Deserialize(reader);
        }

        public int ID { get; private set; }

        public string Name { get; private set; }

        public string Description { get; private set; }

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            // Equality needs both ID and Name to match, so rural Flat (ID 0) and urban Type I (ID
            // 0) are unequal; Description plays no part.
            AreaTerrainType item = obj as AreaTerrainType;
            return item != null
                && ID == item.ID
                && Name == item.Name;
        }

        public override int GetHashCode()
        {
            return (ID.GetHashCode() ^ Name.GetHashCode());
        }

        public void Serialize(BinaryWriter writer)
        {
            int version = 1;
            writer.Write(version);

            writer.Write(ID);
            writer.Write(Name);
            writer.Write(Description);
        }

        public void Deserialize(BinaryReader reader)
        {
            int version = reader.ReadInt32();
            // Only version 1 is understood; any other number is consumed and the properties keep
            // their current values.
            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    break;
            }
        }

        private void Deserialize1(BinaryReader reader)
        {
            ID = reader.ReadInt32();
            Name = reader.ReadString();
            Description = reader.ReadString();
        }

        public void CopyTo(AreaTerrainType target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(AreaTerrainType source)
        {
            Copy.CopyObject(source, this);
        }
    }
}
