/*
 * Wraps the list of level-range pumps that PumpDesignData uses, so it can be enumerated with
 * foreach and serialized as one object.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using System.Collections;
using System.Collections.Generic;

namespace DALSARIO.PondCAD.Data.Entities.Pump
{
	public class PumpsOL : ObservableObject, IEnumerable<PumpOL>, IMESSerializable
    {
        public ObservableCollectionEx<PumpOL> Data { get; private set; }

		public uint Version { get { return 1; } }

		public PumpsOL() : this(new ObservableCollectionEx<PumpOL>()) { }

		/// <summary>
		/// Keeps the given collection itself, so changes made through either reference are shared.
		/// </summary>
		public PumpsOL(ObservableCollectionEx<PumpOL> data)
		{
			Data = data;
		}

		#region IEnumerable

		public IEnumerator<PumpOL> GetEnumerator()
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
        /// Fills the existing Data collection in place.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
			reader.ReadListIntoCollection(Data);
        }

        #endregion IMESSerializable
    }
}
