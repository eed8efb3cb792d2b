using DALSARIO.Library.Serialization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using DALSARIO.Library.Mvvm;
using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.Parameters;

namespace DALSARIO.EW3D.Data.Parameters.RetainingWalls
{
    /// <summary>
    /// This class maintains the available retaining wall structures and their wall designs.
    /// </summary>
    public class RetainingStructures : IMESSerializable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RetainingStructures()
        {
            //initialize the retaining wall data structures
            RetainingStructure[] RetainingStructures = new[]
            {
                new RetainingStructure("Gabion Wall", 3.0, 9.001, Colors.Yellow, RetainingWallDesigns.Trapezoid, SolidEnum.HatchPattern.DOTS),
                new RetainingStructure("Reinforced Concrete Wall", 9.001, 12.001, Colors.Green, RetainingWallDesigns.LShape, SolidEnum.HatchPattern.ANSI32),
                new RetainingStructure("Crib Wall", 12.001, 20.001, Colors.Orange, RetainingWallDesigns.ShapeI, SolidEnum.HatchPattern.STEEL),
                new RetainingStructure("Reinforced Earth Wall", 20.001, 30.001, Colors.Red, RetainingWallDesigns.SoilNail, SolidEnum.HatchPattern.CROSS)
            };

            // The bands meet at shared bounds, e.g. 9.001 ends the first band and starts the
            // second, so each height falls in one band.
            _structureTypes = new ObservableCollection<RetainingStructure>(RetainingStructures);
            StructureTypes = new ReadOnlyObservableCollection<RetainingStructure>(_structureTypes);
            WallDesigns = new RetainingWallCollection();
        }

        /// <summary>
        /// Adds a new retaining wall structure
        /// </summary>
        /// <param name="structure">The structure to add</param>
        /// <returns></returns>
        public bool Add(RetainingStructure structure)
        {
            // Minus one means no existing band contains that end of the new range.
            var HeightFromIndex = -1;
            var HeightToIndex = -1;
            var added = false;

            for (int i = 0; i < StructureTypes.Count; i++)
            {
                var Design = StructureTypes[i];
                // Both bounds are exclusive here, so a new band that only touches an existing
                // bound, such as starting at 9.001, still counts as free.
                if (Design.Height.InRange(structure.Height.Item1, false, false, 3))
                {
                    HeightFromIndex = i;
                }

                if (Design.Height.InRange(structure.Height.Item2, false, false, 3))
                {
                    HeightToIndex = i;
                }

                if (structure.Height.InRange(Design.Height.Item1, true, false, 3))
                {
                    HeightFromIndex = i;
                }
            }

            // The structure is added only when neither end falls inside an existing band and no
            // existing band starts inside the new range.
            if ((HeightFromIndex == -1) && (HeightToIndex == -1))
            {
                // Appended at the end without sorting, so the list order is insertion order rather
                // than height order.
                _structureTypes.Add(structure);
                added = true;
            }

            return added;
        }

        /// <summary>
        /// Removes a retaining wall structure
        /// </summary>
        /// <param name="structure"></param>
        public void Remove(RetainingStructure structure)
        {
            _structureTypes.Remove(structure);
        }

        /// <summary>
        /// Remove all current retaining walls structures.
        /// </summary>
        public void Clear()
        {
            _structureTypes.Clear();
        }

        /// <summary>
        /// Gets the retaining wall structure corresponding to the specified height
        /// </summary>
        /// <param name="height">The height</param>
        /// <returns></returns>
        public RetainingStructure GetStructure(double height)
        {
            // Rounding to three decimals matches the 0.001 offsets of the band bounds, so 9.0004
            // rounds to 9.0 and stays in the first band.
            var computedHeight = Math.Round(height, 3);
            foreach (var p in StructureTypes)
            {
                // Upper bound inclusive and lower exclusive, so 9.001 belongs to the band ending
                // at 9.001; the first match in list order wins, and a height outside every band
                // gives null.
                if (p.Height.InRange(computedHeight, false, true, 3))
                {
                    return p;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the appropriate RetainingStructure from a specified name.
        /// </summary>
        /// <param name="name">Name of the retaining wall</param>
        /// <returns>The retaining structure</returns>
        public RetainingStructure this[string name] => StructureTypes.FirstOrDefault(p => p.Name == name);

        /// <summary>
        /// Read-only available retaining wall structures
        /// </summary>
        public ReadOnlyObservableCollection<RetainingStructure> StructureTypes { get; private set; }

        /// <summary>
        /// The retaining wall designs (Read-Only)
        /// </summary>
        public RetainingWallCollection WallDesigns { get; }

        #region Serialization

        /// <summary>
        /// Serialization/Deserialization version
        /// </summary>
        uint IMESSerializable.Version => 1;

        /// <summary>
        /// Serializes the retaining wall structures and wall designs
        /// </summary>
        /// <param name="writer">The serializer</param>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
           // The structures are written before the designs; Deserialize reads them back in the
           // same order.
           writer.Write(_structureTypes);
           writer.Write(WallDesigns);
        }

        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            // The read-only wrapper is rebuilt because it would still wrap the replaced
            // collection; anyone holding the old StructureTypes keeps seeing the old list.
            _structureTypes = new ObservableCollection<RetainingStructure>(reader.ReadList<RetainingStructure>());
            StructureTypes = new ReadOnlyObservableCollection<RetainingStructure>(_structureTypes);
            // Designs are read into the existing instance so its default entries keep their
            // identity.
            reader.ReadObject(WallDesigns);
        }
        #endregion
        #region Fields

        private ObservableCollection<RetainingStructure> _structureTypes;
        #endregion
    }
}
