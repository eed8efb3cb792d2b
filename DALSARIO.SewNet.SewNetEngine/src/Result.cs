/*
 * Holds a list of sewers, writes it to and reads it from a versioned binary stream, and copies
 * itself through Copy.CopyObject.
 */
using System.Collections.Generic;
using System.IO;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.SewNet.SewNetEngine
{
    public class Result : IMESSerialize, IMESCopy<Result>
    {
        public List<Sewer> SewerList { get; private set; }

        /// <summary>
        /// Construct empty Result
        /// </summary>
        public Result() { }

        public Result(List<Sewer> sewers)
        {
            SewerList = sewers;
        }

        public void Serialize(BinaryWriter writer)
        {
            // Writes version 2, then the list with type information for each element.
            var version = 2;
            writer.Write(version);
            SerializeHelper.SerializeWithTypes(SewerList, writer);
        }

        public void Deserialize(BinaryReader reader)
        {
            // Versions 1 and 2 both read the list, but version 1 then replaces it with an empty
            // list. Any other version reads nothing and leaves SewerList unchanged without
            // throwing.
            int version = reader.ReadInt32();
            switch (version)
            {
                case 1:
                    Deserialize1(reader);
                    break;
                case 2:
                    Deserialize2(reader);
                    break;
            }

            if(version==1)SewerList= new List<Sewer>();
        }

        private void Deserialize1(BinaryReader reader)
        {
            SewerList = SerializeHelper.DeserializeListWithTypes<Sewer>(reader);
        }

        private void Deserialize2(BinaryReader reader)
        {
            Deserialize1(reader);
        }

        public void CopyTo(Result target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(Result source)
        {
            Copy.CopyObject(source, this);
        }
    }
}
