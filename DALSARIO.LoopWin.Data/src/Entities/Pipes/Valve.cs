/*
 * A valve pipe category holding type, pressure, open or closed state, flow, loss coefficient and a
 * head-loss curve. Each property raises change notifications through the observable base. A new
 * valve starts as pressure-reducing with an empty curve. Serialization always writes the version 2
 * layout, and Deserialize also accepts version 1 data, which stops after the closed flag.
 */
extern alias Engine;

using DALSARIO.MiTS.Common.Data.Serialization;
using DALSARIO.LoopWin.Data.Entities.Pipes;
using Engine::DALSARIO.LoopWin.Data.Pipes;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Utilities.Interface;
using System;
using System.ComponentModel;

namespace DALSARIO.LoopWin.Data.Entities.Pipes
{
	public class Valve : ObservableObject, IPipeCategory, IMESSerializable, INotifyPropertyChanged
	{
		public Valve()
		{
			Type = ValveType.PressureReducing;
			HeadLossCurve = new HeadLossCurve();
		}

		public ValveType Type
		{
			get { return Get<ValveType>("Type"); }
			set { Set(value, "Type"); }
		}

		public double Flow
		{
			get { return Get<double>("Flow"); }
			set { Set(value, "Flow"); }
		}

		public double LossCoefficient
		{
			get { return Get<double>("LossCoefficient"); }
			set { Set(value, "LossCoefficient"); }
		}

		public HeadLossCurve HeadLossCurve
		{
			get { return Get<HeadLossCurve>("HeadLossCurve"); }
			set { Set(value, "HeadLossCurve"); }
		}

		public double Pressure
		{
			get { return Get<double>("Pressure"); }
			set { Set(value, "Pressure"); }
		}

		public bool IsClosed
		{
			get { return Get<bool>("IsClosed"); }
			set { Set(value, "IsClosed"); }
		}

		/// <summary>
		/// Version 2 added Flow, LossCoefficient and HeadLossCurve after the first three fields. A
		/// newer layout would need a matching branch in Deserialize.
		/// </summary>
		uint IMESSerializable.Version
		{
			get { return 2U; }
		}

		void IMESSerializable.Serialize(IMESSerializer writer)
		{
			// The write order must match the read order in Deserialize. The three version 1 fields
			// come first so that older readers can stop early.
			writer.Write(Type);
			writer.Write(Pressure);
			writer.Write(IsClosed);
			writer.Write(Flow);
			writer.Write(LossCoefficient);
			LegacySerialization.Write(writer, HeadLossCurve);
		}

		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
			Type = reader.ReadEnum<ValveType>();
			Pressure = reader.ReadDouble();
			IsClosed = reader.ReadBoolean();
			// Version 1 data ends after IsClosed. The remaining properties keep their values from
			// before the read, such as the curve created in the constructor.
			if (version == 1U)
			{
				return;
			}
			Flow = reader.ReadDouble();
			LossCoefficient = reader.ReadDouble();
			HeadLossCurve = LegacySerialization.Read<HeadLossCurve>(reader);
		}
	}
}
