/*
 * A slope drain with two sides, each given by a horizontal length and a ratio, from which it
 * derives that side's vertical length and sloped length. It serializes its four numbers either
 * through IMESSerializable or, after two version values, through the native form.
 */
namespace DALSARIO.EW3D.Data.Entities
{
	using System;
	using Library.Serialization;

	public class VSlopeDrain : SlopeDrainBase, IMESSerializable
	{
		public VSlopeDrain() : 
			this(300, 300, 1, 1)
		{ }

		public VSlopeDrain(double xLength1, double xLength2, double xyRatio1, double xyRatio2)
		{
			XLength1 = xLength1;
			XLength2 = xLength2;
			XYRatio1 = xyRatio1;
			XYRatio2 = xyRatio2;
		}

		public double XLength1 { get; set; }

		public double XYRatio1 { get; set; }

		/// <summary>
		/// The vertical length divides by the ratio, and R is the hypotenuse of the two lengths.
		/// The defaults of 300 and 1 give a vertical length of 300 and an R of about 424.26; a
		/// ratio of 0 gives an infinite vertical length.
		/// </summary>
		public double YLength1 => XLength1 / XYRatio1;

		public double R1 => Math.Sqrt(XLength1 * XLength1 + YLength1 * YLength1);

		public double XLength2 { get; set; }

		public double XYRatio2 { get; set; }

		public double YLength2 => XLength2 / XYRatio2;

		public double R2 => Math.Sqrt(XLength2 * XLength2 + YLength2 * YLength2);

		public override double TotalXLength => XLength1 + XLength2;

		uint IMESSerializable.Version => 1;

		/// <summary>
		/// Because IMESSerializable is listed again on this class, interface calls use these
		/// explicit members instead of the base's empty ones.
		/// </summary>
		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
			this.XLength1 = reader.ReadDouble();
			this.XLength2 = reader.ReadDouble();
			this.XYRatio1 = reader.ReadDouble();
			this.XYRatio2 = reader.ReadDouble();
		}

		void IMESSerializable.Serialize(IMESSerializer writer)
		{
			writer.Write(this.XLength1);
			writer.Write(this.XLength2);
			writer.Write(this.XYRatio1);
			writer.Write(this.XYRatio2);
		}

		public override void SerializeNative(IMESSerializer writer)
		{
			base.SerializeNative(writer);
			writer.Write(this.Version);
			writer.Write(this.XLength1);
			writer.Write(this.XLength2);
			writer.Write(this.XYRatio1);
			writer.Write(this.XYRatio2);
		}

		public override void DeserializeNative(IMESDeserializer reader)
		{
			base.DeserializeNative(reader);
			reader.ReadUInt32();
			this.XLength1 = reader.ReadDouble();
			this.XLength2 = reader.ReadDouble();
			this.XYRatio1 = reader.ReadDouble();
			this.XYRatio2 = reader.ReadDouble();
		}

		public override string ToString()
		{
			return string.Format("vdrain: x1={0}mm, x1/z={1}, x2={2}mm, x2/z={3}", this.XLength1, this.XYRatio1, this.XLength2, this.XYRatio2);
		}
	}
}
