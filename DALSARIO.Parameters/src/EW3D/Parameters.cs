/*
 * Keeps a list of named retaining wall designs, each a name with an array of dimension values,
 * starting from eight built-in designs. RetainingWalls writes the list to a binary stream in three
 * passes: all names, then each dimension count, then every dimension value. It reads them back in
 * that same order and rebuilds the list by pairing names with arrays by position. Designs holds
 * the built-in names as constants for use with GetDesignConfiguration.
 */
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DALSARIO.Parameters.EW3D
{
    public sealed class RetainingWallDesign : IRetainingWallDesign
    {
        public RetainingWallDesign(string name, double[] dimensions)
        {
            Name = name;
            Dimensions = dimensions;
        }

        public string Name { get; private set; }
        /// <summary>
        /// The array is stored as passed in, so a caller that keeps a reference to it shares it
        /// with this design.
        /// </summary>
        public double[] Dimensions { get; private set; }
    }

    public class RetainingWalls : IMESSerialize, IMESCopy<RetainingWalls>
    {
        /// <summary>
        /// initial an instance of the <see cref="RetainingWalls"/> type
        /// </summary>
        public RetainingWalls()
        {
            // Walls is filled here, so it is non-null before any lookup or Serialize call.
            LoadDefaults();
        }

        public List<RetainingWallDesign> Walls { get; private set; }

        /// <summary>
        /// Restore the default configuration
        /// </summary>
        public void LoadDefaults()
        {
            // A fresh list replaces Walls at the end, so calling this again discards any loaded or
            // edited designs rather than appending.
            var designs = new List<RetainingWallDesign>();

            designs.Add(new RetainingWallDesign("Trapezoid", new[] { 250.0, 500.0, 200.0 }));
            designs.Add(new RetainingWallDesign("L-Shape", new[] { 250.0, 200.0, 1000.0, 250.0 }));
            designs.Add(new RetainingWallDesign("Inverted L-Shape", new[] { 250.0, 250.0, 1000.0, 200.0 }));
            designs.Add(new RetainingWallDesign("Inverted T-Shape", new[] { 250.0, 500.0, 250.0, 500.0, 200.0 }));
            designs.Add(new RetainingWallDesign("I-Shape", new[] { 250.0, 1000.0 }));
            designs.Add(new RetainingWallDesign("Soil Nail", new[] { 250.0, 200.0, 1000.0 }));
            designs.Add(new RetainingWallDesign("L & Soil Nail", new[] { 250.0, 250.0, 250.0, 250.0, 200.0, 250.0, 1000.0 }));
            designs.Add(new RetainingWallDesign("L & I-Shape", new[] { 250.0, 250.0, 250.0, 250.0, 250.0, 1000.0 }));
            Walls = designs;
        }

        public static class Designs
        {
            public const string Trapezoid = "Trapezoid";
            public const string LShape = "L-Shape";
            public const string InvertedLShape = "Inverted L-Shape";
            public const string InvertedTShape = "Inverted T-Shape";
            public const string ShapeI = "I-Shape";
            public const string SoilNail = "Soil Nail";
            public const string LAndSoilNail = "L & Soil Nail";
            public const string LAndIShape = "L & I-Shape";
        }

        public RetainingWallDesign GetDesignConfiguration(string name)
        {
            // Names are compared exactly and case-sensitively. This returns null when nothing
            // matches, and the first entry if names repeat.
            return Walls.FirstOrDefault(p => p.Name == name);
        }

        #region Implementation of IMESSerialize

        public void Serialize(BinaryWriter writer)
        {
            // The version is written, but Deserialize reads and ignores it.
            var version = 1;
            writer.Write(version);
            writer.Write(Walls.Count);

            foreach (var wall in Walls)
            {
                writer.Write(wall.Name);
            }

            // Counts must precede values because Deserialize sizes each array from them first.
            // With the defaults this writes 3, 4, 4, 5, 2, 3, 7, 6, then 34 doubles in list order.
            foreach (var wall in Walls)
            {
                writer.Write(wall.Dimensions.Length);
            }

            foreach (var wall in Walls)
            {
                foreach (var dim in wall.Dimensions)
                {
                    writer.Write(dim);
                }
            }
        }

        public void Deserialize(BinaryReader reader)
        {
            reader.ReadInt32();
            var count = reader.ReadInt32();

            var names = new List<string>(count);
            var dimensions = new List<double[]>(count);

            for (int i = 0; i < count; i++)
            {
                names.Add(reader.ReadString());
            }

            for (int i = 0; i < count; i++)
            {
                // Each size read here fixes how many doubles the third pass reads for that wall.
                var size = reader.ReadInt32();
                dimensions.Add(new double[size]);
            }

            for (int i = 0; i < count; i++)
            {
                for (int j = 0; j < dimensions[i].Length; j++)
                {
                    dimensions[i][j] = reader.ReadDouble();
                }
            }

            // Zip pairs names and arrays by index, and both lists hold count entries. The result
            // replaces Walls, including the defaults.
            Walls = new List<RetainingWallDesign>(names.Zip(dimensions, (name, dimension) =>
            {
                return new RetainingWallDesign(name, dimension);
            }));
        }

        #endregion

        #region Implementation of IMECopy

        public void CopyTo(RetainingWalls target)
        {
            Copy.CopyObject(this, target);
        }

        public void CopyFrom(RetainingWalls source)
        {
            Copy.CopyObject(source, this);
        }

        #endregion
    }
}
