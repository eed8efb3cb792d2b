/*
 * Supplies one fixed Manning value for a pipe culvert whatever drain is passed in. It serializes
 * that value after a version number. Equation is always HortonEinstein and is never written.
 */
using System;
using System.IO;
using DALSARIO.Dranet.DranetEngine.DrainInfo;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

namespace DALSARIO.Dranet.DranetEngine.Materials
{
	/// <summary>
	/// Manning Class for pipe culvert
	/// </summary>
	public class ManningCoefficientPipeCulvert : IManningCoefficient, IMESSerialize
	{
		public CompositeManningEq Equation { get; }

		/// <summary>
		/// This is the whole state. Value ignores its drain argument, so even null returns this
		/// value.
		/// </summary>
		private double _value;

		/// <summary>
		/// Give an uniform manning value of all cross sections.
		/// </summary>
		
		public double Value(Drain dr)
		{
			return _value;
		}

		/// <summary>
		/// Private here, unlike the other coefficient classes; Serialize still writes it as 1.
		/// </summary>
		private int Version => 1;

		public ManningCoefficientPipeCulvert() : this(0)
		{}

		public ManningCoefficientPipeCulvert(double val)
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

			// Any version other than 1 throws, using the constructor that takes the number.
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

        public void SetUniformValue(double value)
        {
			_value = value;
		}
    }
}
