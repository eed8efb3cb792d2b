/*
 * Holds how cut and fill areas are coloured and the contour level, defaulting to both colours and
 * level 10. Serialization writes the rendering enum and then the level as an integer, and reading
 * takes them back in that order.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Parameters;
using System;

namespace DALSARIO.EW3D.Data.Parameters.Output
{
    public class CutFillContourParams : ObservableObject, IMESSerializable
    {
        public CutFillContourParams()
        {
            ColorRendering = CutFillColorRendering.Both;
            ContourLevel = 10;
        }

        public CutFillColorRendering ColorRendering
        {
            get { return Get<CutFillColorRendering>(); }
            set { Set(value); }
        }

        public int ContourLevel
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        public uint Version
        {
            get { return 1; }
        }

        /// <summary>
        /// Only version 1 exists, so the version argument is not inspected.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            ColorRendering = reader.ReadEnum<CutFillColorRendering>();
            ContourLevel = reader.ReadInt32();
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(ColorRendering);
            writer.Write(ContourLevel);
        }
    }
}
