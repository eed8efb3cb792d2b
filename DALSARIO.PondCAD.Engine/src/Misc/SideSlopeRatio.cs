using System;
using System.IO;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.PondCAD.Engine.Misc
{
    /// <summary>
    /// Slope stored as Numerator:Denominator; a vertical wall is Denominator 0.
    /// </summary>
    public class SideSlopeRatio : IMESSerialize
    {
        public double Numerator { get; set; }
        public double Denominator { get; set; }

        /// <summary>
        /// H:V
        /// </summary>
        public double Ratio
        {
            // Divides by Denominator, so a vertical wall gives infinity here rather than an
            // exception.
            get { return Numerator/Denominator; }
        }

        public double InverseRatio
        {
            // For a vertical wall this is 0, or NaN when Numerator is also 0.
            get { return Denominator/Numerator; }
        }

        /// <summary>
        /// Produces the same text SetSideSlope accepts, so a value written out reads back
        /// unchanged.
        /// </summary>
        public override string ToString()
        {
            // Side slope at VerticalWall
            return Denominator != 0 ? Numerator + ":" + Denominator : "vertical wall";
        }

        /// <summary>
        /// Sets side slope values with string representation such as "vertical wall" or "ratio"
        /// </summary>
        /// <param name="sideSlopeString"></param>
        public bool SetSideSlope(string sideSlopeString)
        {
            // is it vertical wall
            if (sideSlopeString != "vertical wall")
            {
                // its not vertical wall so find the ':'
                var idxOfSplit = sideSlopeString.IndexOf(":", StringComparison.Ordinal);
                // A string with no colon is rejected and leaves both fields as they were.
                if (idxOfSplit > -1)
                {
                    // get the numerator
                    var numerator = sideSlopeString.Substring(0, idxOfSplit);
                    // get the denominator
                    var denominator = sideSlopeString.Substring(idxOfSplit + 1);
                    // convert both of them to double
                    if (double.TryParse(numerator, out var n) && double.TryParse(denominator, out var d))
                    {
                        Numerator = n;
                        Denominator = d;
                        return true;
                    }

                    // On a failed parse neither field changes, so a half-valid ratio is never
                    // stored.
                    return false;
                }

                // otherwise, the string is invalid, therefore return false.
                return false;
            }

            // Numerator is left as it was; only Denominator 0 marks the wall.
            Denominator = 0;
            return true;
        }

        public void Serialize(BinaryWriter writer)
        {
            // The version is written first so Deserialize can read and skip it before the two
            // doubles.
            const int version = 1; writer.Write(version);
            writer.Write(Numerator);
            writer.Write(Denominator);
        }

        public void Deserialize(BinaryReader reader)
        {
            // The version is read to keep the stream aligned but not checked.
            _ = reader.ReadInt32();
            Numerator = reader.ReadDouble();
            Denominator = reader.ReadDouble();
        }

        /// <summary>
        /// Choices offered for selection; each item parses through SetSideSlope.
        /// </summary>
        public static readonly string[] SideSlopeArray = { "vertical wall", "1:1", "1:2", "1:3", "1:4", "1:5", "1:6" };
    }
}
