/*
 * Converts retaining structure parameters between the old parameter types and the current data
 * types, in both directions. Wall designs are paired by position with Zip, so only as many designs
 * as the shorter list has are copied. Each structure's wall shape is stored as a string in the old
 * model and as a RetainingWallDesigns enum in the new. The two are linked by reflection: each
 * public static field of the old Designs class holds a shape string, and its field name matches an
 * enum member name. Colors are rebuilt channel by channel between System.Drawing.Color and the WPF
 * media color.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DALSARIO.EW3D.Data.Parameters.RetainingWalls;
using DALSARIO.Utilities.Extension;
using Color = System.Drawing.Color;
using MediaColor = System.Windows.Media.Color;
using OldDesigns = DALSARIO.Parameters.EW3D.RetainingWalls.Designs;
using OldRetainingStructure = DALSARIO.Parameters.EW3D.RetainingStructure;
using OldRetainingStructures = DALSARIO.Parameters.EW3D.RetainingStructures;
using OldRetainingWallDesign = DALSARIO.Parameters.EW3D.RetainingWallDesign;

namespace DALSARIO.EW3D.Data.Compatibility
{
    public class RetainingStructuresConverter
    {
        /// <summary>
        /// Converts the specified structures.
        /// </summary>
        /// <param name="structures">The structures.</param>
        /// <returns></returns>
        public RetainingStructures Convert(OldRetainingStructures structures)
        {
            var newStructures = new RetainingStructures();
            // Dimensions are assigned as they are here, while the reverse direction copies them
            // element by element into the old design's existing array.
            foreach ((OldRetainingWallDesign? old, RetainingWallDesign? @new) in structures.WallDesigns.Walls.Zip(newStructures.WallDesigns))
            {
                @new.Dimensions = old.Dimensions;
            }
            // Empties the structure list so that, after the loop, it holds only the converted
            // structures.
            newStructures.Clear();
            foreach (OldRetainingStructure structure in structures.StructureTypes)
            {
                MediaColor color = MediaColor.FromArgb(structure.Color.A, structure.Color.R, structure.Color.G, structure.Color.B);
                // Finds the field whose string value equals the old shape. Single throws when no
                // field matches or when more than one does. The field's name, not its value, then
                // becomes the enum name.
                FieldInfo field = typeof(OldDesigns).GetFields(BindingFlags.Public | BindingFlags.Static).Single(f => (string)f.GetValue(null) == structure.WallShape);
                string shape = field.Name;
                // Enum.Parse is case-sensitive here and throws if no enum member has the field's
                // name.
                var wallDesign = (RetainingWallDesigns)System.Enum.Parse(typeof(RetainingWallDesigns), shape);
                newStructures.Add(
                             new RetainingStructure(
                                 structure.Name,
                                 structure.Height.Item1,
                                 structure.Height.Item2,
                                 color,
                                 wallDesign,
                                 structure.HatchPattern)
                             {
                                 LineWeight = structure.LineWeight,
                                 HatchScale = structure.HatchScale,
                                 Visible = structure.Visible
                             });
            }
            return newStructures;
        }

        /// <summary>
        /// Converts the specified structures.
        /// </summary>
        /// <param name="structures">The structures.</param>
        /// <returns></returns>
        public OldRetainingStructures Convert(RetainingStructures structures)
        {
            var oldStructures= new OldRetainingStructures();
            foreach ((RetainingWallDesign? newDesign, OldRetainingWallDesign? oldDesign) in structures.WallDesigns.Zip(oldStructures.WallDesigns.Walls))
            {
                // CopyTo writes from index 0, so the old dimensions array must be at least as long
                // as the new one, or an exception is thrown.
                newDesign.Dimensions.CopyTo(oldDesign.Dimensions, 0);
            }
            oldStructures.StructureTypes.Clear();
            foreach (var structure in structures.StructureTypes)
            {
                Color color = Color.FromArgb(structure.Color.A, structure.Color.R, structure.Color.G, structure.Color.B);
                // Reverses the shape lookup: the enum name selects the field, and the field's
                // string value is the old shape. GetField returns null for a name with no matching
                // field, and the next line then fails.
                var fieldInfo = typeof(OldDesigns).GetField(structure.WallShape.ToString(), BindingFlags.Public | BindingFlags.Static);
                var wallDesign = (string)fieldInfo.GetValue(null);

                oldStructures.StructureTypes.Add(new OldRetainingStructure(
                    structure.Name,
                    structure.Height.Item1,
                    structure.Height.Item2,
                    color,
                    structure.LineWeight,
                    wallDesign,
                    structure.HatchPattern)
                {
                    HatchScale = structure.HatchScale,
                    Visible = structure.Visible
                });
            }

            return oldStructures;
        }
    }
}
