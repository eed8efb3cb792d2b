/*
 * Pairs the serialized header of an object with an optional child writer; when ChildWriter is left
 * as default, ObjectData writes the object's body into the same writer as the header.
 */
using DALSARIO.Library.Serialization.Core.ObjectDefinitions;

namespace DALSARIO.Library.Serialization.Core.Serialization
{
    public partial class ObjectContext<TD, TW>
    {
        public RawData<TD, TW> Header { get; }
        public TW ChildWriter { get; }

        public bool HasChildWriter => ChildWriter != null;

        public ObjectContext(RawData<TD, TW> header, TW childWriter)
        {
            Header = header;
            ChildWriter = childWriter;
            _def = header;
        }

        public ObjectContext(RawData<TD, TW> header) : this(header, default(TW)) { }
    }
}
