/*
 * Groups the free cut lines and the cut-section master strings so they can be moved and saved
 * together. Both collections are created in the constructor. BatchMove applies one offset to both
 * collections, and serialization writes them in a fixed order.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.EW3D.Data.Entities
{
    public class CutLinesHolder : ObservableObject, IMESSerializable
    {
        public CutLineCollection CutLines
        {
            get => Get<CutLineCollection>();
            internal  set => Set(value);
        }

        public CutSectionMasterStringCollection CutSectionMasterStrings
        {
            get => Get<CutSectionMasterStringCollection>();
            internal set => Set(value);
        }

        public void BatchMove(PointD pt)
        {
            CutLines.BatchMove(pt);
            CutSectionMasterStrings.BatchMove(pt);
        }

        public uint Version => 1;

        public CutLinesHolder()
        {
            CutLines = new CutLineCollection();
            CutSectionMasterStrings = new CutSectionMasterStringCollection();
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(CutLines);
            writer.Write(CutSectionMasterStrings);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // The data is read into the instances created by the constructor instead of replacing
            // them. References held to these collections therefore stay valid, and the read order
            // matches Serialize.
            reader.ReadObject(CutLines);
            reader.ReadObject(CutSectionMasterStrings);
        }
    }
}
