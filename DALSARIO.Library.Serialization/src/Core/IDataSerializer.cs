/*
 * Format-neutral contract for serializers that turn values into unwritten chunks of type TD, which
 * are emitted later through a writer of type TW. Each Write returns a separate chunk that callers
 * chain with RawData.Append. CreateObjectContext builds the header chunk for an object definition.
 */
using DALSARIO.Library.Serialization.Core.ObjectDefinitions;
using DALSARIO.Library.Serialization.Core.Serialization;

namespace DALSARIO.Library.Serialization.Core
{
    public interface IDataSerializer<TD, TW>
    {
        ObjectContext<TD, TW> CreateObjectContext(ObjectDefinition def);

        RawData<TD, TW> Write(bool value);

        RawData<TD, TW> Write(byte value);

        RawData<TD, TW> Write(byte[] value);

        RawData<TD, TW> Write(char value);

        RawData<TD, TW> Write(decimal value);

        RawData<TD, TW> Write(double value);

        RawData<TD, TW> Write(float value);

        RawData<TD, TW> Write(int value);

        RawData<TD, TW> Write(long value);

        RawData<TD, TW> Write(sbyte value);

        RawData<TD, TW> Write(short value);

        RawData<TD, TW> Write(string value);

        RawData<TD, TW> Write(uint value);

        RawData<TD, TW> Write(ulong value);

        RawData<TD, TW> Write(ushort value);
    }
}
