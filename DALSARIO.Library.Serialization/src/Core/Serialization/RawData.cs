/*
 * Holds an encoded chunk of primitive data of type TD; Append folds a following chunk in through
 * the subclass's MergeData so both serialize as one piece via WriteData.
 */
using DALSARIO.Library.Serialization.Core.ObjectDefinitions;

namespace DALSARIO.Library.Serialization.Core.Serialization
{
    public abstract class RawData<TD, TW> : ISerializedData<TW>
    {
        private TD _data;

        protected RawData(TD data)
        {
            _data = data;
        }

        public void Append(RawData<TD, TW> toAppend)
        {
            _data = MergeData(_data, toAppend._data);
        }

        protected abstract TD MergeData(TD data, TD toAppend);

        public void Serialize(TW writer)
        {
            WriteData(_data, writer);
        }

        protected abstract void WriteData(TD data, TW writer);
    }
}
