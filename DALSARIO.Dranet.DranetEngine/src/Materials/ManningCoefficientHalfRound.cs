/*
 * Holds left, right, base and bottom-curve Manning values for a half-round drain and serializes
 * them with a version number. Value weights each face's n^1.5 by a wetted length and divides by
 * the wetted perimeter scaled by 1000. The result is raised to 2/3, so equal n on every face with
 * lengths that sum to the perimeter return that same n.
 */
using System;
using System.IO;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using DALSARIO.Dranet.DranetEngine.DrainInfo;

namespace DALSARIO.Dranet.DranetEngine.Materials
{
	public class ManningCoefficientHalfRound : IManningCoefficient, IMESSerialize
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
		public ManningCoefficientHalfRound() : this(CompositeManningEq.HortonEinstein, 0, 0, 0, 0)
		{ }
		public ManningCoefficientHalfRound(CompositeManningEq equation, double nLeft, double nBased, double nRight, double nBottomCurve)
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
			var halfRound = (DrainInfo.HalfRound)dr;
			// Both side heights equal H1 less FreeBoard.
			double heightRight = halfRound.H1 - halfRound.FreeBoard;
			// The flat base is whatever of W1 is not taken up by the curve width W2.
			double widthBottom = halfRound.W1 - halfRound.W2;
			// The curve length is π·W2/2; for example, W2 = 300 gives about 471.2.
			double bottomCurveLength = Math.PI * halfRound.W2 / 2.0;
			double heightLeft = (halfRound.H1 - halfRound.FreeBoard);

			// A wetted perimeter of zero makes this division return infinity or NaN.
			double alpha = ((heightLeft) * Math.Pow(n_left, 3.0 / 2.0) +
				(widthBottom) * Math.Pow(n_Based, 3.0 / 2.0) +
				(bottomCurveLength) * Math.Pow(n_BottomCurve, 3.0 / 2.0) +
				(heightRight) * Math.Pow(n_right, 3.0 / 2.0)) /
				(halfRound.WettedPerimeterM * 1000.0);

			return Math.Pow((alpha), 2.0 / 3.0);
		}
		#endregion
		#region IMESSerialize member
		public void Deserialize(BinaryReader reader)
		{
			// Any version other than 1 throws SerializeVersionNotFound.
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

			// Read order mirrors Serialize: equation, left, base, right, bottom curve.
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


        public void SetUniformValue(double value)
        {
            n_left = value;
            n_Based = value;
            n_right = value;
            n_BottomCurve = value;
		}
    }
}
