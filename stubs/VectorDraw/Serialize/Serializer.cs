// Stand-in for VectorDraw's object serialization (VectorDraw.Serialize): a Serializer keeps the named
// fields that objects write, in order, and gives them back for the objects' DeSerialize. No file
// format is written. Own code written from the callers.
using System;
using System.Collections.Generic;

namespace VectorDraw.Serialize
{
    /// <summary>An object that writes its fields to a Serializer and reads them back.</summary>
    public interface IVDSerialise
    {
        void Serialize(Serializer serializer);
        bool DeSerialize(DeSerializer deserializer, string fieldname, object value);
    }

    public class Serializer
    {
        private readonly List<KeyValuePair<string, object>> fields = new List<KeyValuePair<string, object>>();

        /// <summary>The fields written so far, in order.</summary>
        public IReadOnlyList<KeyValuePair<string, object>> Fields => fields;

        public void Serialize(object value, string fieldname) => fields.Add(new KeyValuePair<string, object>(fieldname, value));
    }

    /// <summary>What objects read their fields back from.</summary>
    public class DeSerializer
    {
    }

    /// <summary>Marks a property for script serialization, with its default value.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ScriptSerializeAttribute : Attribute
    {
        public ScriptSerializeAttribute() { }
        public ScriptSerializeAttribute(object defaultValue) { DefaultValue = defaultValue; }
        public object DefaultValue { get; }
    }
}
