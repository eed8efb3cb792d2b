/*
 * Keeps the observable list of soil textures, seeded with ten defaults in the constructor, and
 * saves and loads it as one list through the binary serializer.
 */
using System.Collections.ObjectModel;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;

namespace DALSARIO.PondCAD.Data.Parameters.ESCP
{
    public class SoilTextures : IMESSerializable
    {
        public ObservableCollection<SoilTexture> Textures { get; }

        public uint Version
        {
            get { return 1; }
        }

        public SoilTextures()
        {
            Textures = new ObservableCollection<SoilTexture>();
            LoadDefaults();
        }

        /// <summary>
        /// Clears first, so it restores the ten defaults without duplicates; each entry gives name,
        /// permeability code, soil group and structure code in the constructor's argument order.
        /// </summary>
        public void LoadDefaults()
        {
            Textures.Clear();
            Textures.Add(new SoilTexture("Heavy Clay", 6, "D", 4));
            Textures.Add(new SoilTexture("Clay", 6, "D", 4));
            Textures.Add(new SoilTexture("Silty Clay Loam", 5, "C", 4));
            Textures.Add(new SoilTexture("Sandy Clay", 5, "C", 4));
            Textures.Add(new SoilTexture("Clay Loam", 4, "C", 4));
            Textures.Add(new SoilTexture("Loam", 3, "B", 2));
            Textures.Add(new SoilTexture("Silty Loam", 3, "B", 2));
            Textures.Add(new SoilTexture("Loamy Sand", 2, "A", 1));
            Textures.Add(new SoilTexture("Sandy Loam", 2, "A", 2));
            Textures.Add(new SoilTexture("Sand", 1, "A", 1));
        }

        public void Serialize(IMESSerializer writer)
        {
            writer.Write(Textures);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // Fills the constructor-made collection in place, since the get-only property cannot
            // be reassigned.
            reader.ReadListIntoCollection(Textures);
        }
    }
}
