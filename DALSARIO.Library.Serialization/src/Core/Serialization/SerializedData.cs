/*
 * An ordered list of pieces making up a serialized body, where nested objects are deduplicated
 * through the shared cache and adjacent primitive chunks are merged into one.
 */
using System.Collections.Generic;

using DALSARIO.Library.Serialization.Utilities;

namespace DALSARIO.Library.Serialization.Core.Serialization
{
    public class SerializedData<TD, TW>
    {
        private readonly ObjectCache<ObjectData<TD, TW>> _cache;
        private readonly List<ISerializedData<TW>> _data;
        private RawData<TD, TW> _currRawData;

        public SerializedData(ObjectCache<ObjectData<TD, TW>> cache)
        {
            _data = new List<ISerializedData<TW>>();
            _cache = cache;
        }

        /// <summary>
        /// An equal object already cached is listed again with its count raised, so a later
        /// occurrence serializes as a Reference; a new one is cached before PreProcess, so a path
        /// leading back to it during pre-processing finds it instead of recursing.
        /// </summary>
        public void AddData(ObjectData<TD, TW> data)
        {
            ObjectData<TD, TW> original;
            if (_cache.TryGet(data, out original))
            {
                original.ReferenceCount++;
                _data.Add(original);
            }
            else
            {
                _cache.Add(data);
                data.PreProcess();
                _data.Add(data);
            }
            // An object breaks the run of raw data, so the next primitive starts a new chunk.
            _currRawData = null;
        }

        public void AddData(RawData<TD, TW> data)
        {
            if (_currRawData != null)
            {
                _currRawData.Append(data);
                return;
            }
            else
            {
                _data.Add(data);
                _currRawData = data;
            }
        }

        public void Serialize(TW writer)
        {
            foreach (var data in _data)
            {
                data.Serialize(writer);
            }
        }
    }
}
