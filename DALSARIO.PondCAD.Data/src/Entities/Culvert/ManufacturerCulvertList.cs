/*
 * Groups one named catalogue of pipe sections and one of box sections. The two lists are stored in
 * sequence after the name.
 */
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.Entities.Culvert
{
    public class ManufacturerCulvertList : ObservableObject, IMESSerializable
    {
        public string Name { get => Get<string>(); set => Set(value); }
        public CulvertList<PipeCulvert> PipeList { get => Get<CulvertList<PipeCulvert>>(); set => Set(value); }
        public CulvertList<BoxCulvert> BoxList { get => Get<CulvertList<BoxCulvert>>(); set => Set(value); }
        /// <summary>
        /// Chains to the named constructor with an empty name, so both lists exist from
        /// construction on.
        /// </summary>
        public ManufacturerCulvertList() : this(string.Empty) { }
        public ManufacturerCulvertList(string name)
        {
            this.Name = name;
            PipeList = new CulvertList<PipeCulvert>();
            BoxList = new CulvertList<BoxCulvert>();
        }

        #region IMESSerializable
        public uint Version => 2;
        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Name);
            writer.Write(PipeList);
            writer.Write(BoxList);
        }
        /// <summary>
        /// Each list is replaced by a newly read object. Version 1 streams end after the pipe list,
        /// so BoxList keeps the empty list made by the constructor.
        /// </summary>
        public void Deserialize(IMESDeserializer reader, uint version)
        {
            Name = reader.ReadString();
            PipeList = reader.ReadObject<CulvertList<PipeCulvert>>();
            if (version == 1)
                return;
            BoxList = reader.ReadObject<CulvertList<BoxCulvert>>();
        }
        #endregion
    }
}
