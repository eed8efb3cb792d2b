using DALSARIO.Utilities.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DALSARIO.Geometry;

namespace DALSARIO.Parameters.EW3D
{
    /// <summary>
    /// Add custom slope profile
    /// </summary>
    public class GradientCategory : ICollection<GradientProfile>, IMESSerialize, IMESCopy<GradientCategory>
    {
        private readonly List<GradientProfile> profiles = new List<GradientProfile>();

        /// <summary>
        /// initial an instance of the <see cref="GradientCategory"/> type
        /// </summary>
        public GradientCategory(string name)
        {
            Name = name;
            Note = string.Empty;
            CustomColors = new CustomColors();
        }

        public string Name { get; set; }
        public string Note { get; set; }
        public CustomColors CustomColors { get; set; }

        /// <summary>
        /// Profiles in current Gradient
        /// </summary>
        public IEnumerable<GradientProfile> Profiles => profiles;

        /// <summary>
        /// Find profile in which angle is belong to
        /// </summary>
        /// <param name="angle">Angle Value</param>
        /// <returns>profile</returns>
        public GradientProfile FindProfile(double angle)
        {
            // Profiles are scanned in insertion order, so they must be added sorted by ascending
            // DegreeTo. Only DegreeTo is tested, and DegreeFrom is ignored.
            foreach (var profile in Profiles)
            {
                // if angle is equal to defined value, first one will be selected
                if (Math.Abs(angle - profile.DegreeTo) < Epsilon.Value) return profile;

                // An angle below the first upper bound, including a negative one, falls into the
                // first profile. An angle above every DegreeTo gives null, as does an empty
                // collection. With the man-made defaults, 80 degrees returns null because the last
                // band stops at 75.964.
                if (angle < profile.DegreeTo) return profile;
            }
            // Callers must handle null here. It is returned when no profile's DegreeTo is at or
            // above the angle.
            return null;
        }

        /// <summary>
        /// Copies all profiles to an array, starting at a particular array index.
        /// </summary>
        /// <param name="array">The one-dimensional Array that is the destination of the elements copied from the current collection. The Array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        public void CopyTo(GradientProfile[] array, int arrayIndex) { profiles.CopyTo(array, arrayIndex); }

        /// <summary>
        /// remove specified profile from collection
        /// </summary>
        /// <param name="item">profile</param>
        /// <returns>true if succeed else false</returns>
        public bool Remove(GradientProfile item) { return profiles.Remove(item); }

        /// <summary>
        /// Count of profiles
        /// </summary>
        public int Count => profiles.Count;

        /// <summary>
        /// if collection is readonly
        /// </summary>
        public bool IsReadOnly => false;

        /// <summary>
        /// specified profile to be added
        /// </summary>
        /// <param name="profile">profile</param>
        public void Add(GradientProfile profile) { profiles.Add(profile); }

        /// <summary>
        /// Clears the collection
        /// </summary>
        public void Clear() { profiles.Clear(); }

        /// <summary>
        ///  Determines whether the collection contains a specific value.
        /// </summary>
        /// <param name="item">The object to locate in the collection. The value can be null for reference types.</param>
        /// <returns>true if value is found in the collection else false.</returns>
        public bool Contains(GradientProfile item) { return profiles.Contains(item); }

        /// <summary>
        /// gets enumerator that iterates through the Profiles
        /// </summary>
        public IEnumerator<GradientProfile> GetEnumerator() { return profiles.GetEnumerator(); }

        /// <summary>
        /// gets enumerator that iterates through the Profiles
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        /// <summary>
        /// Serialize gradients to binary stream
        /// </summary>
        /// <param name="writer">writer</param>
        public void Serialize(BinaryWriter writer)
        {
            // The leading Int32 is a format marker. Deserialize reads it and discards it, so
            // changing it has no effect on reading.
            writer.Write(1);
            writer.Write(Name);
            writer.Write(Note);
            // The count is written before the profiles so that Deserialize knows how many
            // GradientProfile records to read back.
            writer.Write(profiles.Count);
            foreach (var profile in profiles)
            {
                profile.Serialize(writer);
            }
            // CustomColors is written after the profiles, and Deserialize reads it in this same
            // position. Any new field must go into both methods at the same point.
            CustomColors.Serialize(writer);
        }

        /// <summary>
        /// Deserialize gradients from binary stream
        /// </summary>
        /// <param name="reader">reader</param>
        public void Deserialize(BinaryReader reader)
        {
            // The value is read only to advance the stream, and no branching is done on it.
            reader.ReadInt32(); //geometric version
            Name = reader.ReadString();
            Note = reader.ReadString();
            var size = reader.ReadInt32();
            for (int i = 0; i < size; i++)
            {
                var gradient = new GradientProfile();
                gradient.Deserialize(reader);
                // New profiles are appended to the existing list, which is not cleared first.
                // Deserializing into a category that already holds profiles leaves duplicates.
                profiles.Add(gradient);
            }
            // CustomColors must be non-null here. The constructor sets it, but the property setter
            // allows null.
            CustomColors.Deserialize(reader);
        }

        #region IMECopy

        /// <summary>
        /// Copy instance of the <see cref="GradientCategory"/> to the specified target
        /// </summary>
        /// <param name="target">target</param>
        public void CopyTo(GradientCategory target) { Copy.CopyObject(this, target); }

        /// <summary>
        /// Copy instance of the <see cref="GradientCategory"/> from the specified source
        /// </summary>
        /// <param name="source">source</param>
        public void CopyFrom(GradientCategory source) { Copy.CopyObject(source, this); }

        #endregion
    }

    public class GradientCategories : IMESSerialize, IMESCopy<GradientCategories>
    {
        /// <summary>
        /// initial an instance of the <see cref="GradientCategories"/> type
        /// </summary>
        public GradientCategories()
        {
            // Every new instance starts with the built-in bands. Deserialize and CopyFrom then
            // replace them.
            LoadDefaults();
        }

        public GradientCategory NaturalSlope { get; set; }

        public GradientCategory ManMadeSlope { get; set; }

        public void LoadDefaults()
        {
            // The bands are contiguous and in ascending order, which is what FindProfile relies
            // on. An angle of exactly 15 matches the first band through the epsilon test.
            NaturalSlope = new GradientCategory("Natural Slope")
            {
                new GradientProfile(0, 15) {Color = Color.Blue, Comment = "Class I"},
                new GradientProfile(15, 25) {Color = Color.Green, Comment = "Class II"},
                new GradientProfile(25, 35) {Color = Color.Yellow, Comment = "Class III"},
                new GradientProfile(35, 90) {Color = Color.Red, Comment = "Class IV"}
            };
            NaturalSlope.Note = "Source: Mineral and Geoscience Department Malaysia (JMG)";

            // The upper bounds are arctangents of the ratios in the comments. For example,
            // atan(1/2) is about 26.565 degrees and atan(4) is about 75.964 degrees.
            ManMadeSlope = new GradientCategory("Man-made Slope")
            {
                new GradientProfile(0, 26.565) {Color = Color.Blue, Comment = "1(V):2(H)"},
                new GradientProfile(26.565, 45) {Color = Color.Yellow, Comment = "1(V):1(H)"},
                new GradientProfile(45, 75.964) {Color = Color.Red, Comment = "4(V):1(H)"}
            };
        }

        /// <summary>
        /// This value is written first by Serialize, and Deserialize skips it.
        /// </summary>
        public int Version => 1;

        /// <summary>
        /// Serialize gradients to binary stream
        /// </summary>
        /// <param name="writer">writer</param>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(Version);
            // The order is fixed: NaturalSlope is written before ManMadeSlope, and Deserialize
            // reads them back in that order.
            NaturalSlope.Serialize(writer);
            ManMadeSlope.Serialize(writer);
        }

        /// <summary>
        /// Deserialize gradients from binary stream
        /// </summary>
        /// <param name="reader">reader</param>
        public void Deserialize(BinaryReader reader)
        {
            reader.ReadInt32(); // version
            // Fresh instances are deserialized here, so profiles are not appended to the current
            // categories. The stored names overwrite the constructor names.
            var natural = new GradientCategory("Natural Slope");
            natural.Deserialize(reader);
            NaturalSlope = natural;

            var manMade = new GradientCategory("Man-made Slope");
            manMade.Deserialize(reader);
            ManMadeSlope = manMade;
        }

        #region IMECopy

        /// <summary>
        /// Copy instance of the <see cref="GradientCategories"/> to the specified target
        /// </summary>
        /// <param name="target">target</param>
        public void CopyTo(GradientCategories target) { Copy.CopyObject(this, target); }

        /// <summary>
        /// Copy instance of the <see cref="GradientCategories"/> from the specified source
        /// </summary>
        /// <param name="source">source</param>
        public void CopyFrom(GradientCategories source) { Copy.CopyObject(source, this); }

        #endregion
    }
}
