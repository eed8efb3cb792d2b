using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALSARIO.Library.Serialization;
using DALSARIO.Utilities.Extension;

namespace DALSARIO.EW3D.Data.Parameters.RetainingWalls
{
    /// <summary>
    /// Represents a collection of different retaining wall structure designs
    /// </summary>
    public class RetainingWallCollection : IMESSerializable, IEnumerable<RetainingWallDesign>
    {
        /// <summary>
        /// Constructs an instance of the collection with the default values
        /// </summary>
        public RetainingWallCollection()
        {
            var walls = new List<RetainingWallDesign>();
            // Each shape has its own number of leg dimensions, from 2 for ShapeI to 7 for
            // LAndSoilNail.
            walls.Add(new RetainingWallDesign(RetainingWallDesigns.Trapezoid, new[]
            {
                250d, 500d, 200d
            }));
            walls.Add(new RetainingWallDesign(RetainingWallDesigns.LShape, new[]
            {
                250d, 200d, 1000d, 250d
            }));
            walls.Add(new RetainingWallDesign(RetainingWallDesigns.InvertedLShape, new[]
            {
                250d, 250d, 1000d, 200d
            }));
            walls.Add(new RetainingWallDesign(RetainingWallDesigns.InvertedTShape, new[]
            {
                250d, 500d, 250d, 500d, 200d
            }));
            walls.Add(new RetainingWallDesign(RetainingWallDesigns.ShapeI, new[]
            {
                250d, 1000d,
            }));
            walls.Add(new RetainingWallDesign(RetainingWallDesigns.SoilNail, new[]
            {
                250d, 200d, 1000d
            }));
            walls.Add(new RetainingWallDesign(RetainingWallDesigns.LAndSoilNail, new[]
            {
                250d, 250d, 250d, 250d, 200d, 250d, 1000d
            }));
            walls.Add(new RetainingWallDesign(RetainingWallDesigns.LAndIShape, new[]
            {
                250d, 250d, 250d, 250d, 250d, 1000d
            }));

            Walls = walls;
        }

        private List<RetainingWallDesign> Walls { get; set; }

        /// <summary>
        /// Gets the dimensions of a retaining wall structure
        /// </summary>
        /// <param name="name">Name of the retaining structure</param>
        /// <returns>Wall design of the specified type</returns>
        public RetainingWallDesign GetDesignConfiguration(RetainingWallDesigns name)
        {
            // Returns null if the shape has no default design.
            return Walls.FirstOrDefault(p=>p.Name == name);
        }

        /// <summary>
        /// Serialization version
        /// </summary>
        uint IMESSerializable.Version => 1;

        /// <summary>
        /// Serializes the wall designs
        /// </summary>
        /// <param name="writer">The serializer</param>
        void IMESSerializable.Serialize(IMESSerializer writer)
        {
            writer.Write(Walls);
        }

        /// <summary>
        /// Deserializes the wall designs
        /// </summary>
        /// <param name="reader">The deserializer</param>
        /// <param name="version">The serialization version</param>
        void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
        {
            IList<RetainingWallDesign> loadedWalls = reader.ReadList<RetainingWallDesign>();
            // Loaded dimensions are matched to the defaults by position, not by name, so the saved
            // order must match the order built in the constructor; Zip stops at the shorter list,
            // so extra entries are ignored and missing ones keep their defaults.
            foreach(var t in Walls.Zip(loadedWalls))
                t.Item1.Dimensions = t.Item2.Dimensions;
        }

        #region Implementation of IEnumerable<RetainingWallDesign>
        /// <summary>Returns an enumerator that iterates through the collection.</summary>
        /// <returns>A <see cref="T:System.Collections.Generic.IEnumerator`1" /> that can be used to iterate through the collection.</returns>
        public IEnumerator<RetainingWallDesign> GetEnumerator()
        {
            return Walls.GetEnumerator();
        }

        /// <summary>Returns an enumerator that iterates through a collection.</summary>
        /// <returns>An <see cref="T:System.Collections.IEnumerator" /> object that can be used to iterate through the collection.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
    }
}
