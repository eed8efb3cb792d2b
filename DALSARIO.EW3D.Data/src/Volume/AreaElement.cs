/*
 * A serializable square cell of the volume grid, with a mark, X and Y indexes and a size. Version
 * 2 data holds the mark and then the three decimals. Version 1 data held the mark and a legacy
 * polygon; the polygon is read and discarded, so the indexes and the size stay at zero.
 */
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.Geometry;
using System;


namespace DALSARIO.EW3D.Data.Volume
{
    public class AreaElement : IMESSerializable
    {
        public static readonly int MinSize = 250;
        private AreaElement()
        {
        }

        public AreaElement(string mark, decimal x, decimal y, decimal size)
        {
            Mark = mark;
            XIndex = x;
            YIndex = y;
            Size = size;
        }

        /// <summary>
        /// The only property that code in the same assembly can change after construction.
        /// </summary>
        public string Mark { get; internal set; }
        public decimal XIndex { get; private set; }
        public decimal YIndex { get; private set; }
        public decimal Size { get; private set; }

        uint IMESSerializable.Version => 2;

        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Mark);
            writer.Write(XIndex);
            writer.Write(YIndex);
            writer.Write(Size);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            Mark = reader.ReadString();

            // The polygon must still be read so the reader moves past it.
            if (version == 1)
            {
                LegacySerialization.Read<PolygonD>(reader);
                return;
            }



            // Read in the same order as Serialize writes them.
            XIndex = reader.ReadDecimal();
            YIndex = reader.ReadDecimal();
            Size = reader.ReadDecimal();

        }
    }
}
