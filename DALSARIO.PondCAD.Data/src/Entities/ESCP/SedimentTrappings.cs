/*
 * Holds the list of sediment trappings. Data searches this list by phase condition and uses the
 * first match. The list is written and read as one collection.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.Entities.ESCP
{
    public class SedimentTrappings : ObservableObject, IMESSerializable
    {
        public ObservableCollectionEx<SedimentTrapping> Data
        {
            get;
        }

        public SedimentTrappings()
        {
            Data = new ObservableCollectionEx<SedimentTrapping>();
        }

        #region Implementation of IMESSerializable

        public uint Version
        {
            get
            {
                return 1;
            }
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(this.Data);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // The collection is get-only, so loading reads into the instance created by the
            // constructor.
            reader.ReadListIntoCollection(Data);
        }
        #endregion
    }
}
