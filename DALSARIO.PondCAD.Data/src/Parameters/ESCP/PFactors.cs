/*
 * Keeps a list of named factors as an observable collection, seeded in the constructor with 21
 * default entries, and saves and loads the whole list through the binary serializer. The
 * collection instance is created once and never replaced, so LoadDefault and Deserialize both work
 * on that same object.
 */
using DALSARIO.Library.Serialization;
using System.Collections.ObjectModel;

namespace DALSARIO.PondCAD.Data.Parameters.ESCP
{
    public class PFactors : IMESSerializable
    {
        /// <summary>
        /// Get-only, so the reference is fixed at construction and only the contents change.
        /// </summary>
        public ObservableCollection<PFactor> BMPConstruction { get; }

        public uint Version
        {
            get { return 1; }
        }

        public PFactors()
        {
            BMPConstruction = new ObservableCollection<PFactor>();
            LoadDefault();
        }

        /// <summary>
        /// Clears first, so calling it again restores exactly the 21 defaults instead of appending
        /// duplicates; each default pairs a description with a factor between 0.1 and 1.
        /// </summary>
        public void LoadDefault()
        {
            BMPConstruction.Clear();
            BMPConstruction.Add(new PFactor("Bare soil, disked bare soil(rough or irregular surface)", 1));
            BMPConstruction.Add(new PFactor("Wired log/ Sand bag barriers", 0.9));
            BMPConstruction.Add(new PFactor("Check Dam", 0.85));
            BMPConstruction.Add(new PFactor("Grass buffer strips, basin slope 0-10(%)", 0.6));
            BMPConstruction.Add(new PFactor("Grass buffer strips, basin slope 11-24(%)", 0.8));
            BMPConstruction.Add(new PFactor("Contour furrowed surface 1~2% slope, 120 m max. length", 0.6));
            BMPConstruction.Add(new PFactor("Contour furrowed surface 3~5% slope, 90 m max. length", 0.5));
            BMPConstruction.Add(new PFactor("Contour furrowed surface 6~8% slope, 60  m max. length", 0.5));
            BMPConstruction.Add(new PFactor("Contour furrowed surface 9~12% slope, 40 m max. length", 0.6));
            BMPConstruction.Add(new PFactor("Contour furrowed surface 13~16% slope, 25 m max. length", 0.7));
            BMPConstruction.Add(new PFactor("Contour furrowed surface 17~20% slope, 20  m max. length", 0.8));
            BMPConstruction.Add(new PFactor("Contour furrowed surface >20% slope, 15 m max. length", 0.8));
            BMPConstruction.Add(new PFactor("Silted fence", 0.55));
            BMPConstruction.Add(new PFactor("Sediment containment systems", 0.5));
            BMPConstruction.Add(new PFactor("Berm drain and Cascade", 0.5));
            BMPConstruction.Add(new PFactor("Terracing Slope 1~2%", 0.12));
            BMPConstruction.Add(new PFactor("Terracing Slope 3~8%", 0.1));
            BMPConstruction.Add(new PFactor("Terracing Slope 9~12%", 0.12));
            BMPConstruction.Add(new PFactor("Terracing Slope 13~16%", 0.14));
            BMPConstruction.Add(new PFactor("Terracing Slope 17~20%", 0.16));
            BMPConstruction.Add(new PFactor("Terracing Slope >20%", 0.18));
        }

        public void Serialize(IMESSerializer writer)
        {
            // The list is written as one unit, so the saved item count and order are what
            // Deserialize brings back.
            writer.Write(BMPConstruction);
        }

        public void Deserialize(IMESDeserializer reader, uint version)
        {
            // Fills the collection created by the constructor, since the get-only property cannot
            // be given a new one.
            reader.ReadListIntoCollection(BMPConstruction);
        }
    }
}
