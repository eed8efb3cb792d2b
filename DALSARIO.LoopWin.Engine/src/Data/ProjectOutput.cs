/*
 * Holds one project's analysis results: a general summary, a list of result groups with peak,
 * average and fire node and pipe outputs, and optional string and pressure pairs for the lowest
 * residue pressures. It always writes format version 5 and reads versions 1 to 5; versions 1 to 3
 * hold a single group in fixed order, later ones a typed list. After any read, each node result
 * takes its additional head from the matching node of the owning project, so that project's nodes
 * must be loaded first. It can also import a DOS LOOP result file into a new group's peak output.
 */
using DALSARIO.Parameters.LoopWin;
using DALSARIO.Utilities.Interface;

using System;
using System.IO;
using System.Collections.Generic;

using DALSARIO.Utilities;
using System.Linq;

namespace DALSARIO.LoopWin.Data
{
	public class ProjectOutput : IMESSerialize
	{
		/// <summary>
		/// Owner used for OutputPath and for node lookups after reading.
		/// </summary>
		private Project proj;

		/// <summary>
		/// Fixed at 5, so Serialize always takes the version 5 writer.
		/// </summary>
		internal int Version { get { return 5; } }

		/// <summary>
		/// Without an owner, a new standalone project flagged as graphical input is created to
		/// serve as one.
		/// </summary>
		public ProjectOutput()
			: this(new Project(new Parameters.Parameter(), true))
		{ }

		public ProjectOutput(Project proj)
		{
			this.proj = proj;
			this.General = new GeneneralOutput();
			this.ResultOutput = new List<NodePipeGroupOutput>();
			// Null means there are no lowest residue pressures; SerializeVer5 then writes only a
			// false flag.
			this.LowestResiduePressure = null;
		}

		public GeneneralOutput General { get; set; }
		public List<NodePipeGroupOutput> ResultOutput { get; set; }
		public KeyValuePair<string, double>[] LowestResiduePressure { get; set; }

		public string OutputPath
		{
			get
			{
				// The Output subfolder of the owning project's folder.
				return Path.Combine(proj.ProjectPath, "Output");
			}
		}


		#region Serialiser and De-serialiser

		public void Serialize(BinaryWriter writer)
		{			
			writer.Write(Version);
			switch (Version)
			{
				case 2:
					SerializeVer2(writer);
					break;
				case 3:
					SerializeVer3(writer);
					break;
				case 4:
					SerializeVer4(writer);
					break;
				case 5:
					SerializeVer5(writer);
					break;
				default:
					SerializeVer5(writer);
					break;
			}
		}

		/// <summary>
		/// Layout: general summary, the typed group list, a presence flag, then a count and that
		/// many string and double pairs.
		/// </summary>
		private void SerializeVer5(BinaryWriter writer)
		{
			General.Serialize(writer);
			SerializeHelper.SerializeWithTypes(ResultOutput, writer);

			// Writes this instance's own lowest residue pressures.
			bool hasLowestResiduePressues = LowestResiduePressure != null;
			writer.Write(hasLowestResiduePressues);
			if (hasLowestResiduePressues)
			{
				int count = LowestResiduePressure.Length;
				writer.Write(count);
				for (int i = 0; i < count; i++)
				{
					writer.Write(LowestResiduePressure[i].Key);
                    writer.Write(LowestResiduePressure[i].Value);
				}
			}
        }

		private void SerializeVer4(BinaryWriter writer)
		{
			General.Serialize(writer);
			SerializeHelper.SerializeWithTypes(ResultOutput, writer);
		}

		/// <summary>
		/// Versions 2 and 3 store only the first group, so at least one group must exist.
		/// </summary>
		private void SerializeVer3(BinaryWriter writer)
		{
			List<List<string>> looplist = ResultOutput[0].LoopList;

			SerializeVer2(writer);

			// loop lists
			writer.Write(looplist.Count);
			for (int i = 0; i < looplist.Count; i++)
			{
				writer.Write(looplist[i].Count);
				for (int j = 0; j < looplist[i].Count; j++)
				{
					writer.Write(looplist[i][j]);
				}
			}
		}

		/// <summary>
		/// Order must match Deserialize1 followed by deserialize2: general, peak pipes, peak nodes,
		/// fire pipes, fire nodes.
		/// </summary>
		private void SerializeVer2(BinaryWriter writer)
		{
			PipeOutputs fireflowpop = ResultOutput[0].FireOutput.PipeOutputs;
			NodeOutputs fireflownop = ResultOutput[0].FireOutput.NodeOutputs;
			PipeOutputs peakflowpop = ResultOutput[0].PeakOutput.PipeOutputs;
			NodeOutputs peakflownop = ResultOutput[0].PeakOutput.NodeOutputs;

			// general outputs
			General.Serialize(writer);

			// peak flow only for graph display
			peakflowpop.Serialize(writer);
			peakflownop.Serialize(writer);

			// fire flow, for reporting purpose
			fireflowpop.Serialize(writer);
			fireflownop.Serialize(writer);
		}

		public void Deserialize(BinaryReader reader)
        {
			int out_version = reader.ReadInt32();
            switch (out_version)
            {
                case 1:
                    Deserialize1(reader);
                    break;
                case 2:
                    deserialize2(reader);
                    break;
                case 3:
                    dserialize3(reader);
                    break;
                case 4:
                    Deserialize4(reader);
                    break;
				case 5:
					Deserialize5(reader);
					break;
				// An unknown version cannot be read, so loading stops here.
				default:
					throw new InvalidDataException("Unknown output version.");
            }

            // Node results of version 6 keep no additional head, so it is taken again from the
            // nodes, as the analysis sets it.
            foreach (NodeOutput no in ResultOutput.SelectMany(g => new[] { g.PeakOutput, g.AverageOutput, g.FireOutput }).SelectMany(o => o.NodeOutputs.Nodes))
            {
                // Nodes are matched by mark; outputs with no matching node keep their head, and a
                // node without an additional head gives 0.
                NodeProperty np = proj.Nodes.Record.Find(n => n.Mark == no.NodeNo);
                if (np != null)
                    no.AdditionalHead = np.HasAdditionalNodeHead ? np.AdditionalNodeHead : 0;
            }
        }

		private void Deserialize5(BinaryReader binaryReader)
		{
			General.Deserialize(binaryReader);
			ResultOutput = SerializeHelper.DeserializeListWithTypes<NodePipeGroupOutput>(binaryReader);

			bool hasLowestResiduePressuies = binaryReader.ReadBoolean();
			if (hasLowestResiduePressuies)
			{
				int count = binaryReader.ReadInt32();
				// each entry holds at least a one-byte string length prefix and an 8-byte double
				Stream stream = binaryReader.BaseStream;
				// E.g. with 90 bytes left in a seekable stream, at most 10 entries are accepted; a
				// negative count is always rejected.
				if (count < 0 ||
					(stream.CanSeek && count > (stream.Length - stream.Position) / 9))
				{
					throw new InvalidDataException("Invalid lowest residue pressure count.");
				}
				// Fills this instance's own array.
				LowestResiduePressure = new KeyValuePair<string, double>[count];
				for(int i = 0; i < count; i ++)
				{
					var lowestResiduePressue = new KeyValuePair<string, double>(binaryReader.ReadString(), binaryReader.ReadDouble());
					LowestResiduePressure[i] = lowestResiduePressue;
				}
			}
		}

		private void Deserialize4(BinaryReader binaryReader)
		{
			General.Deserialize(binaryReader);
			// Replaces the group list rather than adding to it.
			ResultOutput = SerializeHelper.DeserializeListWithTypes<NodePipeGroupOutput>(binaryReader);
		}

		private void dserialize3(BinaryReader binaryReader)
		{
			deserialize2(binaryReader);

            List<List<string>> looplist = new List<List<string>>();
            int loopno = binaryReader.ReadInt32();
            for (int i = 0; i < loopno; i++)
            {
                int loopCount = binaryReader.ReadInt32();
                List<string> eachloop = new List<string>();
                for (int j = 0; j < loopCount; j++)
                {
                    string el = binaryReader.ReadString();
                    eachloop.Add(el);
                }
                looplist.Add(eachloop);
                // Assigned inside the loop, so with zero loops the first group's loop list is left
                // as it was.
                ResultOutput[0].LoopList = looplist;
			}
        }

        private void deserialize2(BinaryReader binaryReader)
        {
            Deserialize1(binaryReader);

			// Fire results go into the group Deserialize1 has just added.
			PipeOutputs fireflowpop = ResultOutput[0].FireOutput.PipeOutputs;
			NodeOutputs fireflownop = ResultOutput[0].FireOutput.NodeOutputs;

			fireflowpop.Deserialize(binaryReader);
			fireflownop.Deserialize(binaryReader);
        }

        private void Deserialize1(BinaryReader reader)
        {
			// Assumes the list starts empty, so index 0 below is this new group.
			ResultOutput.Add(new NodePipeGroupOutput());

			General.Deserialize(reader);

			PipeOutputs peakflowpop = ResultOutput[0].PeakOutput.PipeOutputs;
			NodeOutputs peakflownop = ResultOutput[0].PeakOutput.NodeOutputs;

			peakflowpop.Deserialize(reader);
			peakflownop.Deserialize(reader);
        }
        #endregion

        #region Load DOS OutputFile
        /// <summary>
        /// The first DOS line has six fields, but the title may contain commas, so the extra
        /// leading pieces are joined back into the title. E.g. seven pieces
        /// "A","B","10","12","1.5","5","0.1" give the title "A,B" followed by the five values.
        /// </summary>
        private string[] MergeTitle(string[] items)
		{
			int countToMerge = items.Length - 6;
			string[] items_postmerge = new string[6];
			string title = items[0];
			for (int i = 1; i <= countToMerge; i++)
			{
				title += ",";
				title += items[i];
			}
			items_postmerge[0] = title;
			int j = 0;
			for (int i = countToMerge + 1; i < items.Length; i++)
			{
				j = j + 1;
				items_postmerge[j] = items[i];
			}
			return items_postmerge;
		}

		public void LoadFromLOOPDOS(string PRNFilePath)
		{
			// Each import adds a new group and fills only its peak output.
			this.ResultOutput.Add(new NodePipeGroupOutput());
			using (StreamReader reader = new StreamReader(PRNFilePath))
			{
				// read the first line, contains name, pipe and node count and general factors
				string[] items = reader.ReadLine().Split(new Char[] { ',' });
				items = MergeTitle(items);
				this.General = new GeneneralOutput();
				this.General.Title = TextProcess.Trim(items[0]);
				this.General.PipeCount = Convert.ToInt32(TextProcess.Trim(items[1]));
				this.General.NodeCount = Convert.ToInt32(TextProcess.Trim(items[2]));

				this.General.PeakFactor = Convert.ToDouble(TextProcess.Trim(items[3]));
				this.General.MaxHeadLossPerKm = Convert.ToDouble(TextProcess.Trim(items[4]));
				this.General.MaxUnBal = Convert.ToDouble(TextProcess.Trim(items[5]));

				// pipe info
				PipeOutputs popv = new PipeOutputs();
				// Exactly PipeCount pipe lines and then NodeCount node lines are read, using the
				// counts from the header; field 7 of a pipe line is not read.
				for (int i = 0; i < this.General.PipeCount; i++)
				{
					items = reader.ReadLine().Split(new Char[] { ',' });
					PipeOutput po = new PipeOutput();
					po.PipeNo = Convert.ToString(TextProcess.Trim(items[0]));
					po.FromNode = Convert.ToString(TextProcess.Trim(items[1]));
					po.ToNode = Convert.ToString(TextProcess.Trim(items[2]));
					po.LengthMM = Convert.ToDouble(TextProcess.Trim(items[3]));
					po.DiameterMM = Convert.ToDouble(TextProcess.Trim(items[4]));
					po.HazenWilliamConstant = Convert.ToDouble(TextProcess.Trim(items[5]));
					po.FLOWls = Convert.ToDouble(TextProcess.Trim(items[6]));
					po.VelocityPostFix = Convert.ToString(TextProcess.Trim(items[8]));
					popv.Add(po);
				}

				// node info
				NodeOutputs nodeofv = new NodeOutputs();
				for (int i = 0; i < this.General.NodeCount; i++)
				{
					items = reader.ReadLine().Split(new Char[] { ',' });
					NodeOutput no = new NodeOutput();
					no.NodeNo = Convert.ToString(TextProcess.Trim(items[0]));
					no.NodePostFix = Convert.ToString(TextProcess.Trim(items[1]));
					no.Flow = Convert.ToDouble(TextProcess.Trim(items[2]));
					no.Elevation = Convert.ToDouble(TextProcess.Trim(items[3]));
					no.AvailableHead = Convert.ToDouble(TextProcess.Trim(items[4]));
					nodeofv.Add(no);
				}
				// Attached to the newest group, the one added at the start of the import.
				this.ResultOutput[this.ResultOutput.Count - 1].PeakOutput = new NodePipeOutput(nodeofv, popv);

			}
		}
		#endregion
	}
}
