/*
 * Represents one row of the detail table, keyed by one of four constant strings, with a display
 * label, a description and a string-to-bool flag map. It is written and read as three strings
 * followed by a count-prefixed list of key and flag pairs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.SewNet
{
    public class DetailTableEntry : IMESSerialize
    {
		#region FIELDS
		public const string CumPE_KEY = "Cum. PE";
        public const string GL_KEY = "GL";
        public const string IL_KEY = "IL";
        public const string D_KEY = "D";
		#endregion

		#region PROPERTIES
        public string Key { get; set; }
		public string Label { get; set; }
		public string Description { get; set; }
        public Dictionary<string, bool> Values { get; set; }
		#endregion
		#region CONSTRUCTORS
		public DetailTableEntry()
		{

		}
		/// <summary>
		/// Starts Values with a single KeyPlan flag.
		/// </summary>
		public DetailTableEntry( string key, string label, string desc, bool keyplan)
		{
			Key = key;
			Label = label;
			Description = desc;
			Values = new Dictionary<string, bool>();
			Values.Add("KeyPlan", keyplan);
		}
		#endregion
		
		#region IMESSerialize Members

		/// <summary>
		/// Key, Label, Description and Values must all be non-null, since BinaryWriter rejects a
		/// null string.
		/// </summary>
		public void Serialize(BinaryWriter writer)
		{
			writer.Write(Key);
			writer.Write(Label);
			writer.Write(Description);
			writer.Write(Values.Count);
			foreach (var item in Values)
			{
				writer.Write(item.Key);
				writer.Write(item.Value);
			}
			
		}

		public void Deserialize(BinaryReader reader)
		{
			Key = reader.ReadString();
			Label = reader.ReadString();
			Description = reader.ReadString();
			// A new dictionary replaces any earlier one, and a repeated key in the data makes Add
			// throw.
			Values = new Dictionary<string, bool>();
			var count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				var key = reader.ReadString();
				var val = reader.ReadBoolean();
				Values.Add(key, val);
			}
		}

		#endregion
	}
}
