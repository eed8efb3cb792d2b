using System;
using System.Drawing;
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Parameters.EW3D
{
    /// <summary>
    /// Acts as a data structure to store the required components for a Gradient Profile
    /// </summary>
    public class GradientProfile : IMESSerialize, IMESCopy<GradientProfile>
    {
        /// <summary>
        /// Both range ends start as NaN, which means unset, so the first value assigned to either
        /// end is always accepted.
        /// </summary>
        public GradientProfile()
        {
            this.Comment = string.Empty;
        }

        public GradientProfile(double from, double to)
            : this()
        {
            this.DegreeFrom = from;
            this.DegreeTo = to;
        }

        /// <summary>
        /// DegreeTo is not checked on assignment; IsValidEndRange is not called anywhere in the
        /// code shown.
        /// </summary>
        public double DegreeTo { get; set; } = double.NaN;
        
        private double degreeFrom = double.NaN;
        public double DegreeFrom
        {
            get { return this.degreeFrom; }
            set
            {
                // DegreeFrom must be strictly below DegreeTo once DegreeTo is set. For example,
                // with DegreeTo = 10, a value of 5 is accepted and 10 throws.
                if (this.IsValidStartRange(value))
                {
                    degreeFrom = value;
                }
                else
                {
                    // The current value is kept when this exception is thrown.
                    throw new ArgumentOutOfRangeException();
                }
            }
        }

        public Color Color { get; set; }
        public string Comment { get; set; }

        /// <summary>
        /// Checks if the supplied value is a valid start for a gradient profile range
        /// </summary>
        /// <param name="value">The value to check</param>
        /// <returns>True if it is valid, otherwise false</returns>
        private bool IsValidStartRange(double value)
        {
            // Always set if also unset
            if (double.IsNaN(this.DegreeTo))
            {
                return true;
            }
            // Unset value is always invalid
            if (double.IsNaN(value))
            {
                return false;
            }

            return value < this.DegreeTo;
        }

        /// <summary>
        /// Checks if the supplied value is a valid end for a gradient profile range
        /// </summary>
        /// <param name="value">The value to check</param>
        /// <returns>True if it is valid, otherwise false</returns>
        private bool IsValidEndRange(double value)
        {
            // Always set if also unset
            if (double.IsNaN(this.degreeFrom))
            {
                return true;
            }
            // Unset value is always invalid
            if (double.IsNaN(value))
            {
                return false;
            }

            return value > this.degreeFrom;
        }

        #region Serialize & Deserialize

        public void Serialize(BinaryWriter writer)
        {
            //Version
            writer.Write(1);
            // Write save data
            writer.Write(this.degreeFrom);
            writer.Write(this.DegreeTo);
            writer.Write(this.Comment);

            // The colour is saved as its ColorConverter string form and parsed back on load with
            // the same converter.
            ColorConverter converter = new ColorConverter();
            writer.Write(converter.ConvertToString(this.Color));
        }

        public void Deserialize(BinaryReader reader)
        {
            // The version is read and discarded
            reader.ReadInt32();

            // The backing field is assigned directly so the range check cannot reject a saved
            // pair, whatever order the values were written in.
            degreeFrom = reader.ReadDouble();
            DegreeTo = reader.ReadDouble();
            Comment = reader.ReadString();

            ColorConverter converter = new ColorConverter();
            Color = (Color)converter.ConvertFromString(reader.ReadString());
        }

        #endregion Serialize & Deserialize

        #region IMESCopy

        public void CopyTo(GradientProfile target)
        {
            Utilities.Interface.Copy.CopyObject(this, target);
        }

        public void CopyFrom(GradientProfile source)
        {
            Utilities.Interface.Copy.CopyObject(source, this);
        }

        #endregion IMESCopy
    }
}
