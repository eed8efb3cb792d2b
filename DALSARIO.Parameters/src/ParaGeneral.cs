/*
 * Holds the general project settings: company, job and designer names plus the auto backup
 * interval and file count, each described for property display by ComponentModel attributes. The
 * constructor fills defaults, Serialize writes version 2 and the five values, and Deserialize
 * accepts version 1 or 2, with the newer reader running the older one first and then reading the
 * two backup fields.
 */
using System;
using System.ComponentModel;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;
using System.IO;

namespace DALSARIO.Parameters
{
	[TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
	public class ParaGeneral : IParaGeneral, IMESSerialize, IMESCopy<ParaGeneral>
	{
		#region Constructor
		public ParaGeneral()
		{
			LoadDefaults();
		}
		#endregion

		#region Properties
		[Category("\tProject Information")]
		[DisplayName("Company Name")]
		[PropertyOrder(1)]
		[Description("Name of the company.")]
		public string CompanyName { get; set; }

		[Category("\tProject Information")]
		[DisplayName("Job Description")]
		[PropertyOrder(2)]
		[Description("Job description of the project.")]
		public string ProjectName { get; set; }

		[Category("\tProject Information")]
		[DisplayName("Design By")]
		[PropertyOrder(3)]
		[Description("Designer's name of the project.")]
		public string DesignerName { get; set; }

		[Category("Auto Backup")]
		[DisplayName("Backup Interval")]
		[PropertyOrder(1)]
		[Description("The time in minute to auto backup the project, set 0 to disable auto backup.")]
		public int BackupInterval { get; set; }

		[Category("Auto Backup")]
		[DisplayName("Backup Files")]
		[PropertyOrder(1)]
		[Description("The maximum number of auto backup files.")]
		public int BackupFiles { get; set; }
		#endregion

		#region LoadDefault
		public void LoadDefaults()
		{
			CompanyName = "My Company Name";
			ProjectName = "My Job Description";
			DesignerName = "My Name";

			BackupInterval = 5;
			BackupFiles = 25;
		}

		#endregion

		#region Serialization
		/// <summary>
		/// Writes the version as an Int32, then the three strings, each length-prefixed by
		/// BinaryWriter, and the two Int32 backup values; a null string makes BinaryWriter.Write
		/// throw ArgumentNullException.
		/// </summary>
		public void Serialize(System.IO.BinaryWriter writer)
		{
			int version = 2;
			writer.Write(version);

			writer.Write(CompanyName);
			writer.Write(ProjectName);
			writer.Write(DesignerName);

			writer.Write(BackupInterval);
			writer.Write(BackupFiles);
		}

		public void Deserialize(BinaryReader reader)
		{
			int version;
			version = reader.ReadInt32();
			switch (version)
			{
				case 1: DeserializeVer1(reader); break;
				case 2: DeserializeVer2(reader); break;
				default: throw new Exception("Invalid Version : DALSARIO.Parameters.ParaGeneral.Deserialize");
			}
		}

		/// <summary>
		/// Version 1 data has no backup fields, so they keep their previous values; on a new
		/// instance those are 5 minutes and 25 files from LoadDefaults.
		/// </summary>
		void DeserializeVer1(BinaryReader reader)
		{
			CompanyName = reader.ReadString();
			ProjectName = reader.ReadString();
			DesignerName = reader.ReadString();
		}

		void DeserializeVer2(BinaryReader reader)
		{
			DeserializeVer1(reader);
			
			BackupInterval = reader.ReadInt32();
			BackupFiles = reader.ReadInt32();
		}
		#endregion

		#region Copy
		public void CopyTo(ParaGeneral target)
		{
			Utilities.Interface.Copy.CopyObject(this, target);
		}

		public void CopyFrom(ParaGeneral source)
		{
			Utilities.Interface.Copy.CopyObject(source, this);
		}
		#endregion
	}
}
