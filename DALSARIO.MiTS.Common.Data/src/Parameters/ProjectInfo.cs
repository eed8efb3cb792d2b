/*
 * Holds general project text (company, project and designer names and a logo string) plus backup
 * interval and file counts. Persistence goes through IMESSerializable as version 1, writing the
 * four strings in a fixed order. The IParaGeneral members throw NotSupportedException whenever
 * they are called.
 */
using System;
using System.IO;
using System.Windows;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.SerializationMethods;
using DALSARIO.Parameters;

namespace DALSARIO.MiTS.Common.Data.Parameters
{
	public class ProjectInfo : ObservableObject, IMESSerializable, IParaGeneral
	{
		public string CompanyName { get => Get<string>(); set => Set(value); }

		public int BackupInterval { get => Get<int>(); set => Set(value); }
		
		public int BackupFiles { get => Get<int>(); set => Set(value); }

		public string ProjectName { get => Get<string>(); set => Set(value); }

		public string DesignerName { get => Get<string>(); set => Set(value); }

		public string Logo { get => Get<string>(); set => Set(value); }

		#region Implementation of IMESSerializable
		uint IMESSerializable.Version => 1;
		/// <summary>
		/// Only these four strings are written, and they are read back in the same order.
		/// BackupInterval and BackupFiles are not part of the data, so a load leaves them at
		/// whatever value they held.
		/// </summary>
		void IMESSerializable.Serialize(IMESSerializer writer)
		{
			writer.Write(CompanyName);
			writer.Write(ProjectName);
			writer.Write(DesignerName);
			writer.Write(Logo);
		}
		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
			CompanyName = reader.ReadString();
			ProjectName = reader.ReadString();
			DesignerName = reader.ReadString();
			Logo = reader.ReadString();
		}
		#endregion
		#region Implementation of IParaGeneral

		public void LoadDefaults()
		{
			throw new NotSupportedException();
		}

		public void Serialize(BinaryWriter writer)
		{
			throw new NotSupportedException();
		}
		public void Deserialize(BinaryReader reader)
		{
			throw new NotSupportedException();
		}
		#endregion
	}
}
