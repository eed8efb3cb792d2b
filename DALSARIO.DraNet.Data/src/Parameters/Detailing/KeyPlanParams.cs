/*
 * Groups the key plan layers, node table, summary table sort options and summary table, writing
 * them in that order and reading them back with version gates. Whatever path deserialization
 * takes, KeyValueCorrection runs afterwards to bring data from old versions up to date.
 */
using System;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data.Layers;
using static DALSARIO.DraNet.Data.Parameters.Detailing.KeyPlanTableParams;
using static DALSARIO.DraNet.Data.Parameters.Detailing.KeyPlanSummaryTableEnum;
using DALSARIO.MiTS.Common.Data.Parameters;
using Keys = DALSARIO.DraNet.Data.Parameters.Detailing.KeyPlanTableParams.Keys;
using DALSARIO.Utilities.Utils;

namespace DALSARIO.DraNet.Data.Parameters.Detailing
{
	public class KeyPlanParams : IMESSerializable
	{
		public KeyPlanParams()
		{
			Layers = new KeyPlanLayers();
			NodeTable = new KeyPlanTableParams();
			KeyPlanSummaryTableOption = new SortableTableOption<KeyPlanSummaryTableEnum>();
			KeyPlanSummaryTable = new KeyPlanSummaryTable();

		}

		public KeyPlanSummaryTable KeyPlanSummaryTable { get; }

		public KeyPlanLayers Layers { get; }
		public KeyPlanTableParams NodeTable { get; }

		public SortableTableOption<KeyPlanSummaryTableEnum> KeyPlanSummaryTableOption { get; }

		#region IMESSerializable Implementation
		uint IMESSerializable.Version => 5;

		void IMESSerializable.Serialize(IMESSerializer writer)
		{
			writer.Write(Layers);
			writer.Write(NodeTable);
			writer.Write(KeyPlanSummaryTableOption);
			writer.Write(KeyPlanSummaryTable);
		}

		/// <summary>
		/// For data older than version 3, each node table entry's Symbol is rebuilt from the
		/// Description of its Content, replacing what was read.
		/// </summary>
		private void KeyValueCorrection(uint version)
		{
			if (version < 3)
			{
				foreach (var entry in NodeTable.Entries)
				{
					entry.Symbol = entry.Content.Description();
				}

			}
		}
		void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
		{
			try
			{
				reader.ReadObject(Layers);
				reader.ReadObject(NodeTable);
				
				// Versions up to 3 stop after the node table and versions up to 4 stop after the
				// sort options; members not read keep their constructor defaults.
				if (version <= 3)
					return;

				reader.ReadObject(KeyPlanSummaryTableOption);

				if (version <= 4)
					return;

				reader.ReadObject(KeyPlanSummaryTable);
			}
			finally
			{
				// Because this sits in finally, the correction runs after the early returns above
				// and also when a read throws.
				KeyValueCorrection(version);
			}
		}
		#endregion
	}

}
