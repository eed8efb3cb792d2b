/*
 * Holds four Manning roughness values for the faces of a block drain and reads and writes them in
 * a versioned binary layout. Value turns them into one composite coefficient for the drain's
 * current geometry in the Horton–Einstein form. Each n^1.5 is weighted by a face length, the sum
 * is divided by the wetted perimeter scaled by 1000, and the ratio is raised to 2/3. Equation is
 * stored and serialized, but Value does not read it.
 */
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System;
using System.IO;
using DALSARIO.Dranet.DranetEngine.DrainInfo;

namespace DALSARIO.Dranet.DranetEngine.Materials
{
	/// <summary>
	/// Manning Coefficients for Block Drain
	/// </summary>
	public class ManningCoefficientBlock : IManningCoefficient, IMESSerialize
	{
		#region Properties
		/// <summary>
		/// How to compute the composite surface.
		/// </summary>
		public CompositeManningEq Equation { get; private set; }
		/// <summary>
		/// Left Side Manning.
		/// </summary>
		public double n_left { get; set; }
		/// <summary>
		/// Right Side Manning.
		/// </summary>
		public double n_right { get; set; }
		/// <summary>
		/// Base Manning
		/// </summary>
		public double n_Based { get; set; }
		/// <summary>
		/// Bottom Curve Manning.
		/// </summary>
		public double n_BottomCurve { get; set; }
		#endregion
		#region Constructor		
		public ManningCoefficientBlock() : this(CompositeManningEq.HortonEinstein, 0, 0, 0, 0)
		{ }
		public ManningCoefficientBlock(CompositeManningEq equation, double nLeft, double nBased, double nRight, double nBottomCurve)
		{
			Equation = equation;
			n_left = nLeft;
			n_Based = nBased;
			n_right = nRight;
			n_BottomCurve = nBottomCurve;
		}
		#endregion
		#region IManningCoefficient member
		public double Value(DrainInfo.Drain dr)
		{
			var blockDrain = (BlockDrain)dr;
			// Wetted depth is H1 less FreeBoard. It serves as the length of both straight side
			// segments.
			double h = blockDrain.H1 - blockDrain.FreeBoard;

			double heightRight = h;
			double widthBottom = blockDrain.W1 - blockDrain.W2;

			// The curved bottom length comes from radius R and slope Z. A Z of zero makes these
			// divisions produce infinity or NaN.
			double bottomCurveLength = 2 * blockDrain.R / blockDrain.Z * (1-blockDrain.Z*Math.Atan(1/blockDrain.Z));  
			double heightLeft = blockDrain.W2 * Math.Sqrt(1 + blockDrain.Z * blockDrain.Z) / blockDrain.Z - bottomCurveLength;

			// If all four n are 0.015 and the four lengths add up to WettedPerimeterM × 1000,
			// alpha is 0.015^1.5 and Value returns 0.015.
			double alpha = ((h) * Math.Pow(n_left, 3.0 / 2.0) +
				(widthBottom) * Math.Pow(n_Based, 3.0 / 2.0) +
				(heightLeft) * Math.Pow(n_BottomCurve, 3.0 / 2.0) +
				(heightRight) * Math.Pow(n_right, 3.0 / 2.0)) /
				(blockDrain.WettedPerimeterM * 1000.0);


			return Math.Pow((alpha), 2.0 / 3.0);
		}
		#endregion
		#region IMESSerialize member
		public void Deserialize(BinaryReader reader)
		{
			// Only version 1 is known. Any other leading integer throws SerializeVersionNotFound
			// before any field is read.
			var version = reader.ReadInt32();

			if (version == 1)
			{
				DeserializeVer1(reader);
			}
			else
			{
				throw new SerializeVersionNotFound($"{version} cannot be found");
			}
		}
		private void DeserializeVer1(BinaryReader reader)
		{

			// Read order must mirror Serialize: the equation as Int32, then the left, base, right
			// and bottom-curve values.
			Equation = (CompositeManningEq)reader.ReadInt32();
			n_left = reader.ReadDouble();
			n_Based = reader.ReadDouble();
			n_right = reader.ReadDouble();
			n_BottomCurve = reader.ReadDouble();
		}

		public void Serialize(BinaryWriter writer)
		{
			writer.Write(Version);
			writer.Write((int)Equation);
			writer.Write(n_left);
			writer.Write(n_Based);
			writer.Write(n_right);
			writer.Write(n_BottomCurve);
		}
		#endregion
		public int Version => 1;


        /// <summary>
        /// All four faces get the same value; Equation keeps its current setting.
        /// </summary>
        public void SetUniformValue(double value)
        {
            n_left = value;
            n_Based = value;
            n_right = value;
            n_BottomCurve = value;
		}
    }
}
