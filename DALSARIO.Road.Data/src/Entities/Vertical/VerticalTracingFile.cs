/*
 * Records where a vertical tracing file lives and builds its full path from the directory, the
 * original file name and the road name. All three strings are written and read in that order at
 * version 1.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;

namespace DALSARIO.Road.Data.Entities.Vertical
{
    public class VerticalTracingFile : ObservableObject, IFile, IMESSerializable
    {
        public VerticalTracingFile()
        {
        }

        public string Directory { get { return Get<string>(); } set { Set(value); } }
        public string OriginalFileName { get { return Get<string>(); } set { Set(value); } }
        public string RoadName { get { return Get<string>(); } set { Set(value); } }

        /// <summary>
        /// Example: directory D, file name F and road name R give D\F_R.vdcl; the backslash
        /// separator is fixed.
        /// </summary>
        public string File => Directory + @"\" + OriginalFileName + "_" + RoadName + ".vdcl";

        public uint Version => 1;

        /// <summary>
        /// Unlike the other types here, these serialization members are public methods and not
        /// explicit interface implementations.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Directory = reader.ReadString();
            OriginalFileName = reader.ReadString();
            RoadName = reader.ReadString();
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Directory);
            writer.Write(OriginalFileName);
            writer.Write(RoadName);
        }
    }
}
