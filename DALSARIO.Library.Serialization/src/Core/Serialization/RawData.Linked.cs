/*
 * Singly linked chain of data chunks. Append walks the chain and adds the new chunk at the tail.
 * Serialize detaches the chain, folds it from the head with MergeData into one value and writes
 * that value once. Example: chunks {0}, {1} and {5,0,0,0} merge to {0,1}, then to {0,1,5,0,0,0}.
 * The nodes it uses are cleared afterwards.
 */
namespace DALSARIO.Library.Serialization.Core.Serialization
{
    public abstract class RawData<TD, TW> : ISerializedData<TW>
    {
        private RawData<TD, TW> _nextData;

        private TD _data;

        protected RawData(TD data)
        {
            _data = data;
        }

        public void Append(RawData<TD, TW> data)
        {
            if (_nextData == null)
            {
                _nextData = data;
            }
            else
            {
                _nextData.Append(data);
            }
        }

        public void Serialize(TW writer)
        {
            var data = _data;
            var nextData = _nextData;
            _data = default(TD);
            _nextData = null;

            while (data != null && nextData != null)
            {
                var newData = MergeData(data, nextData._data);

                nextData._data = default(TD);
                nextData = nextData._nextData;
                data = newData;
            }

            WriteData(data, writer);
        }

        protected abstract TD MergeData(TD data, TD toAppend);

        protected abstract void WriteData(TD data, TW writer);
    }
}
