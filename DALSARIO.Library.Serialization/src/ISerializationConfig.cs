/*
 * Per-format factory contract, generic over the writer and reader types. It creates the
 * serialization and deserialization roots. It also has helpers that open a file, or take a given
 * reader, and run a caller-supplied action on it.
 */
using System;
using DALSARIO.Library.Serialization.Core;
using DALSARIO.Library.Serialization.Core.Deserialization;
using DALSARIO.Library.Serialization.Core.Serialization;
using DALSARIO.Library.Serialization.TypeMapping;

namespace DALSARIO.Library.Serialization
{
    public interface ISerializationConfig<TW, TR>
    {
        ISerializationRoot GetSerializer(TW writer);

        IDeserializationRoot GetDeserializer(TR reader, IClassInstantiator instantiator, ILegacyMapping typeMapping);

        void Write(IMESSerializable obj, string file, Action<IMESSerializable, TW> serializeAction);

        T Read<T>(string file, Func<TR, T> deserializeAction) where T : IMESSerializable;

        T Read<T>(TR stream, Func<TR, T> deserializeAction) where T : IMESSerializable;
    }
}
