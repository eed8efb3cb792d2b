namespace DALSARIO.Library.Serialization
{
    /// <summary>
    /// Writer handed to IMESSerializable.Serialize: one Write per primitive, and Write of a nested
    /// object, which the format stores with its type and version so shared instances stay shared.
    /// Lists, dictionaries, enums and nullable doubles go through SerializationExtensions.
    /// </summary>
    public interface IMESSerializer
    {
        void Write(bool value);

        void Write(byte value);

        void Write(byte[] value);

        void Write(char value);

        void Write(decimal value);

        void Write(double value);

        void Write(float value);

        void Write(int value);

        void Write(long value);

        void Write(sbyte value);

        void Write(short value);

        void Write(string value);

        void Write(uint value);

        void Write(ulong value);

        void Write(ushort value);

        /// <summary>Returns this writer, so that the writes of an object's parts can be chained.</summary>
        IMESSerializer Write(IMESSerializable obj);
    }
}
