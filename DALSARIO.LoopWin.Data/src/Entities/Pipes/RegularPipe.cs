/*
 * A pipe category with no data of its own. It serializes as version 1 with an empty payload, so
 * nothing is written and nothing is read back.
 */
using DALSARIO.LoopWin.Data.Entities.Pipes;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using System;
using System.ComponentModel;

namespace DALSARIO.LoopWin.Data.Entities.Pipes
{
	public class RegularPipe : ObservableObject, IPipeCategory, IMESSerializable, INotifyPropertyChanged
	{
		uint IMESSerializable.Version
		{
			get { return 1U; }
		}

		void IMESSerializable.Serialize(IMESSerializer writer)
		{
		}

		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
		}
	}
}
