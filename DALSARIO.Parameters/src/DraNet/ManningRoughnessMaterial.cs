/*
 * Supplies a catalogue of Manning roughness coefficients (n) grouped by channel or lining
 * material, for picking the n used in the Manning flow formula. ManningRoughnessMaterials is
 * itself the list and fills it in its constructor. Each entry pairs a material name with surface
 * variants and their n values. Every new instance builds its own copy of the catalogue, so editing
 * one instance leaves the others unchanged.
 */
using System.Collections.Generic;

namespace DALSARIO.Parameters.DraNet
{
    /// <summary>
    /// Derives from List, so callers can enumerate, add or remove entries directly. The eleven
    /// built-in materials keep the order in which they are added below.
    /// </summary>
    public class ManningRoughnessMaterials : List<ManningRoughnessMaterial>
    {
        public ManningRoughnessMaterials()
        {
            // In the Manning formula, velocity is proportional to 1/n, so a larger N means a
            // rougher surface. For example, going from 0.013 to 0.026 halves the velocity for the
            // same slope and hydraulic radius. Some N values repeat, such as 0.017 for both
            // "finished, with gravel bottom" and "unfinished", so N alone does not identify an
            // item.
            this.Add(new ManningRoughnessMaterial()
            {
                Material = "Concrete",
                ManningRoughnessItems = new List<ManningRoughnessItem>()
                {
                    new ManningRoughnessItem(){ Description= "trowel finish", N = 0.013},
                    new ManningRoughnessItem(){ Description= "float finish", N = 0.015},
                    new ManningRoughnessItem(){ Description= "finished, with gravel bottom", N = 0.017},
                    new ManningRoughnessItem(){ Description= "unfinished", N = 0.017},
                    new ManningRoughnessItem(){ Description= "gunite, good section", N = 0.019},
                    new ManningRoughnessItem(){ Description= "gunite, wavy section", N = 0.022},
                    new ManningRoughnessItem(){ Description= "on good excavated rock", N = 0.020},
                    new ManningRoughnessItem(){ Description= "on irregular excavated rock", N = 0.027},
                    }
            });

            // Material names ending in "with sides of" are completed by each item's description.
            // For example, this material with "dressed stone in mortar" gives n = 0.017.
            this.Add(new ManningRoughnessMaterial()
            {
                Material = "Concrete bottom float finish with sides of",
                ManningRoughnessItems = new List<ManningRoughnessItem>()
                {
                    new ManningRoughnessItem(){ Description= "dressed stone in mortar", N = 0.017},
                    new ManningRoughnessItem(){ Description= "random stone in mortar", N = 0.02},
                    new ManningRoughnessItem(){ Description= "cement rubble masonry, plastered", N = 0.02},
                    new ManningRoughnessItem(){ Description= "cement rubble masonry", N = 0.025},
                    new ManningRoughnessItem(){ Description= "dry rubble or riprap", N = 0.03},
                    }
            });

            this.Add(new ManningRoughnessMaterial()
            {
                Material = "Cement",
                ManningRoughnessItems = new List<ManningRoughnessItem>()
                {
                    new ManningRoughnessItem(){ Description= "neat surface", N = 0.011},
                    new ManningRoughnessItem(){ Description= "mortar", N = 0.013},
                    }
            });

            this.Add(new ManningRoughnessMaterial()
            {
                Material = "Wood",
                ManningRoughnessItems = new List<ManningRoughnessItem>()
                {
                    new ManningRoughnessItem(){ Description= "planed, untreated", N = 0.012},
                    new ManningRoughnessItem(){ Description= "planed, creosoted", N = 0.012},
                    new ManningRoughnessItem(){ Description= "unplaned", N = 0.013},
                    new ManningRoughnessItem(){ Description= "plank with battens", N = 0.015},
                    new ManningRoughnessItem(){ Description= "lined with roofing paper", N = 0.014},
                    }
            });

            // Same naming pattern as above, e.g. a gravel bottom with sides of "rubble or riprap"
            // gives n = 0.033.
            this.Add(new ManningRoughnessMaterial()
            {
                Material = "Gravel bottom with sides of",
                ManningRoughnessItems = new List<ManningRoughnessItem>()
                {
                    new ManningRoughnessItem(){ Description= "formed concrete", N = 0.02},
                    new ManningRoughnessItem(){ Description= "random stone mortar", N = 0.023},
                    new ManningRoughnessItem(){ Description= "rubble or riprap", N = 0.033},
                    }
            });

            this.Add(new ManningRoughnessMaterial()
            {
                Material = "Brick",
                ManningRoughnessItems = new List<ManningRoughnessItem>()
                {
                    new ManningRoughnessItem(){ Description= "glazed", N = 0.013},
                    new ManningRoughnessItem(){ Description= "in cement mortar", N = 0.015},
                    }
            });

            this.Add(new ManningRoughnessMaterial()
            {
                Material = "Masonry",
                ManningRoughnessItems = new List<ManningRoughnessItem>()
                {
                    new ManningRoughnessItem(){ Description= "cemented rubble", N = 0.025},
                    new ManningRoughnessItem(){ Description= "dry rubble", N = 0.032},
                    }
            });

            // A material with a single variant uses "-" as its description instead of an empty
            // string.
            this.Add(new ManningRoughnessMaterial()
            {
                Material = "Dressed ashlar/stone paving",
                ManningRoughnessItems = new List<ManningRoughnessItem>()
                {
                    new ManningRoughnessItem(){ Description= "-", N = 0.015},
                    }
            });

            this.Add(new ManningRoughnessMaterial()
            {
                Material = "Asphalt",
                ManningRoughnessItems = new List<ManningRoughnessItem>()
                {
                    new ManningRoughnessItem(){ Description= "smooth", N = 0.013},
                    new ManningRoughnessItem(){ Description= "rough", N = 0.016},
                    }
            });

            // Tall grass at 0.05 against short grass at 0.035 gives 0.035 / 0.05 = 0.7 of the
            // velocity, about 30 % slower under the same conditions.
            this.Add(new ManningRoughnessMaterial()
            {
                Material = "Grass swales",
                ManningRoughnessItems = new List<ManningRoughnessItem>()
                {
                    new ManningRoughnessItem(){ Description= "short grass cover", N = 0.035},
                    new ManningRoughnessItem(){ Description= "tall grass cover", N = 0.05},
                    }
            });

            this.Add(new ManningRoughnessMaterial()
            {
                Material = "Vegetal lining",
                ManningRoughnessItems = new List<ManningRoughnessItem>()
                {
                    new ManningRoughnessItem(){ Description= "-", N = 0.5},
                    }
            });
        }
    }

    /// <summary>
    /// Groups one material name with its variants. The constructor sets an empty name and an empty
    /// list, so neither is null on a new instance, though both setters still accept null later.
    /// </summary>
    public class ManningRoughnessMaterial
    {
        public ManningRoughnessMaterial()
        {
            Material = string.Empty;
            ManningRoughnessItems = new List<ManningRoughnessItem>();
        }

        public string Material { get; set; }

        public List<ManningRoughnessItem> ManningRoughnessItems { get; set; }
    }

    /// <summary>
    /// One surface variant. With no constructor, Description starts as null and N as 0; every
    /// catalogue entry sets both.
    /// </summary>
    public class ManningRoughnessItem
    {
        public string Description { get; set; }

        /// <summary>
        /// The Manning coefficient for this variant. Catalogue values range from 0.011 for a neat
        /// cement surface to 0.5 for vegetal lining.
        /// </summary>
        public double N { get; set; }
    }
}
