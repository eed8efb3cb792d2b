/*
 * Returns one stored Manning value for any drain shape and serializes it as a version number
 * followed by a single double. Equation is fixed at HortonEinstein and is not saved, so it comes
 * back unchanged after Deserialize.
 */
using System;
using System.IO;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Dranet.DranetEngine.Materials
{
	/// <summary>
	/// Manning class for uniform.
	/// </summary>
	public class ManningCoefficientUniform : IManningCoefficient,IMESSerialize
	{
		public CompositeManningEq Equation { get; private set; }

		private double _value;
		/// <summary>
		/// The drain is ignored, so the result does not depend on its geometry.
		/// </summary>
		public double Value(Drain dr)
		{
			return _value;
		}

		public int Version => 1;

		public ManningCoefficientUniform() : this(0)
		{}

		public ManningCoefficientUniform(double val)
		{
			Equation = CompositeManningEq.HortonEinstein;
			_value = val;
		}

		

		public void Deserialize(BinaryReader reader)
		{
			var version = reader.ReadInt32();
			if (version == 1)
			{
				Deserialize1(reader);
				return;
			}

			// Any version other than 1 throws SerializeVersionNotFound.
			throw new SerializeVersionNotFound(version);
		}

		private void Deserialize1(BinaryReader reader)
		{
			_value = reader.ReadDouble();
		}

		public void Serialize(BinaryWriter writer)
		{
			writer.Write(Version);
			writer.Write(_value);
		}

        /// <summary>
        /// Replaces the single stored value.
        /// </summary>
        public void SetUniformValue(double value)
        {
			_value = value;
		}
    }
}
