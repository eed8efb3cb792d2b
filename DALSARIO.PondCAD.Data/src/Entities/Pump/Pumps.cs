/*
 * Wraps the older list of rising/falling pump pairs so it can be enumerated and serialized as one
 * object. PumpDesignData reads it when loading design versions 1 and 2 and converts each pair.
 */
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using System.Collections;
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Data.Entities.Pump
{
    public class Pumps : IEnumerable<PumpPair>, IMESSerializable
    {
        public ObservableCollectionEx<PumpPair> Data { get; private set; }

		public uint Version { get { return 1; } }

		public Pumps() : this(new ObservableCollectionEx<PumpPair>()) { }

		public Pumps(ObservableCollectionEx<PumpPair> data)
		{
			Data = data;
		}

        #region IEnumerable

        public IEnumerator<PumpPair> GetEnumerator()
        {
            return Data.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion IEnumerable

        #region IMESSerializable

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Data);
        }

        /// <summary>
        /// Reads the entries into the existing Data collection rather than replacing it.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            reader.ReadListIntoCollection(Data);
        }

        #endregion IMESSerializable
    }
}
