/*
 * Holds one row of a detail table (a key, label, description and a set of named boolean flags) and
 * writes and reads that row as a flat binary record. Serialize and Deserialize must keep the same
 * field order: three strings, a flag count, then each flag's key and value.
 */
using DALSARIO.Parameters.EW3D;
using System.Collections.Generic;
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.DraNet
{
    public class DetailTableEntry : IMESSerialize
    {
        #region Constant
        
        public const string GL_KEY = "GL";
        public const string IL_KEY = "IL";
        public const string D_KEY = "D";
        #endregion

        #region Property

        public string Key { get; set; }

        public string Label { get; set; }

        public string Description { get; set; }

        public Dictionary<string, bool> Values { get; set; }

        #endregion

        #region Constructor

        public DetailTableEntry() { }
        /// <summary>
        /// Starts the flag set with a single "KeyPlan" entry. The parameterless constructor leaves
        /// Values null, so Values must be assigned before Serialize is called.
        /// </summary>
        public DetailTableEntry(string key, string label, string desc, bool keyplan)
        {
            Key = key;
            Label = label;
            Description = desc;
            Values = new Dictionary<string, bool>();
            Values.Add("KeyPlan", keyplan);
        }

        #endregion

        #region Manage PROPERTY IN DATA FILE

        public void Serialize(BinaryWriter writer)
        {
            writer.Write(Key);
            writer.Write(Label);
            writer.Write(Description);
            writer.Write(Values.Count);
            foreach(var pair in Values)
            {
                writer.Write(pair.Key);
                writer.Write(pair.Value);
            }
        }

        /// <summary>
        /// Replaces Values with a new dictionary rather than merging into the old one. A repeated
        /// flag key in the stream makes Add throw.
        /// </summary>
        public void Deserialize(BinaryReader reader)
        {
            Key = reader.ReadString();
            Label = reader.ReadString();
            Description = reader.ReadString();
            int count = reader.ReadInt32();
            Values = new Dictionary<string, bool>();
            for (int i = 0; i < count; ++i)
            {
                string key = reader.ReadString();
                bool value = reader.ReadBoolean();
                Values.Add(key, value);
            }

        }

        #endregion

    }
}
