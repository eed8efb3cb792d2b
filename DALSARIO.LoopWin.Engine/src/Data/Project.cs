/*
 * Holds one water network project: settings, pipes, nodes, accessories, tracing data and analysis
 * output, each built with this project passed to its constructor. Serialize writes format version
 * 10. Deserialize reads versions 1 to 10 in the field order they were written, then fixes legacy
 * invert levels and drops pipes whose start or end node is missing. Edits are tracked through a
 * dirty flag and an undo history of whole-project snapshots, and recording a snapshot also clears
 * analysis results. Static helpers read earthwork platform files to set node ground levels or to
 * query a height at a point.
 */
using DALSARIO.Parameters;
using DALSARIO.Parameters.LoopWin;
using DALSARIO.Utilities.Helper;
using DALSARIO.Utilities;
using DALSARIO.Utilities.Interface;

using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using VectorDraw.Geometry;
using DALSARIO.Geometry;
using DALSARIO.DataSharing.EW3D;
using System.Windows.Forms;
using System.Drawing;
using DALSARIO.DataSharing;
using System.Collections.Concurrent;

namespace DALSARIO.LoopWin.Data
{
	using Parameter = DALSARIO.Parameters.Parameter;

	public class Project : IMESSerialize, IMESCopy<Project>
	{
		public static readonly string ProjExt = "lpw";
		public static readonly string ParamExt = "param";

		public static readonly int UndoRedoCount = 21;

		/// <summary>
		/// While true, SetUndoPoint records nothing; see BatchUpdate.
		/// </summary>
		private bool batchUpadte = false;

		/// <summary>
		/// Snapshot history, null until InitiateUndoRedo runs, so SetUndoPoint and the undo and
		/// redo members need that call first.
		/// </summary>
		private UndoRedo<Project> unredo;

		public event EventHandler ProjectChanged;

		public GeneralSetting GeneralSetting { get; set; }		// general project settings
		public PipeProperties Pipes { get; set; }
		public NodeProperties Nodes { get; set; }
		public Accessories Accessories { get; set; }
		public TracingInfo TraceInfo { get; set; }
		public ProjectOutput Output { get; set; }
		public ProjectStateEnum State { get; set; }								// the current state of the project.

		public bool IsGraphicalInput { get; private set; }						// if the project is input graphically. 

		/// <summary>
		/// Built fresh on every read from the nodes flagged IsFixHead, in node order, so changing
		/// the returned list does not change any node.
		/// </summary>
		public FixedHeads FixedHeads
		{
			get
			{
				FixedHeads ret = new FixedHeads();
				for (int i = 0; i < Nodes.Count; i++)
				{
					NodeProperty nodeProp = Nodes.Record[i];
					if (nodeProp.IsFixHead)
					{
						FixedHead fh = new FixedHead { NodeMark = nodeProp.Mark, NodeHead = nodeProp.NodeHead };
						ret.Add(fh);
					}
				}
				return ret;
			}
		}


		public Project()
			: this(new Parameters.Parameter(), false)
		{
		}

		/// <summary>
		/// Starts empty in the Initial state and not dirty; the undo history is not set up here.
		/// </summary>
		public Project(Parameter para, bool isGraphicalInput)
		{
			IsDirty = false;
			this.Parameter = para;
			this.GeneralSetting = new GeneralSetting();
			this.Pipes = new Data.PipeProperties(this);
			this.Nodes = new NodeProperties(this);
			this.Accessories = new Accessories(this);
			this.TraceInfo = new TracingInfo(this);
			this.Output = new ProjectOutput(this);
			this.State = ProjectStateEnum.Initial;
			this.IsGraphicalInput = isGraphicalInput;
		}


		#region save and load

		/// <summary>
		/// Field order must match Deserialize10 through Deserialize9, 8 and 7: settings, pipes,
		/// nodes, accessories, tracing, an analysed flag, output only when analysed, state, then
		/// the graphical-input flag.
		/// </summary>
		public void Serialize(BinaryWriter writer)
		{
			int version = 10;
			writer.Write(version);

			this.GeneralSetting.Serialize(writer);
			this.Pipes.Serialize(writer);
			this.Nodes.Serialize(writer);
			this.Accessories.Serialize(writer);
			this.TraceInfo.Serialize(writer);

			writer.Write(this.IsAnalyzed);
			if (this.IsAnalyzed)
			{
				this.Output.Serialize(writer);
			}

			writer.Write((int)this.State);

			writer.Write(this.IsGraphicalInput);
		}

		/// <summary>
		/// Dispatches on the leading version number; an unrecognised number reads nothing more and
		/// raises no error.
		/// </summary>
		public void Deserialize(BinaryReader reader)
		{
			try
			{
				int ver = reader.ReadInt32();
				switch (ver)
				{
					case 1:
						Deserialize1(reader);
						break;
					case 2:
						Deserialize2(reader);
						break;
					case 3:
						Deserialize3(reader);
						break;
					case 4:
						Deserialize4(reader);
						break;
					case 5:
						Deserialize5(reader);
						break;
					case 6:
						Deserialize6(reader);
						break;
					case 7:
						Deserialize7(reader);
						break;
					case 8:
						Deserialize8(reader);
						break;
					case 9:
						Deserialize9(reader);
						break;
					case 10:
						Deserialize10(reader);
						break;
				}

				// update invert levels for older versions
				if (ver <= 9)
				{
					// The check has only an upper bound, so unrecognised numbers below 1 also
					// reach this update.
					UpdateInvertLevel();
				}
			}
			finally
			{
				// Runs even when reading throws, so a partly loaded project keeps only pipes with
				// both end nodes; the exception still propagates.
				RemoveCorruptedPipe();
			}
		}

		private void RemoveCorruptedPipe()
		{
			// The matches are copied to a list first so removing them does not alter the sequence
			// being enumerated.
			this.Pipes.Record.Where(pp => pp.StartNode == null || pp.EndNode == null).ToList().ForEach(pipe => this.Pipes.Record.Remove(pipe));
		}

		private void UpdateInvertLevel()
		{
			foreach (PipeProperty pipe in this.Pipes.Record)
			{
				// Pipes without both resolved end nodes keep their current levels.
				if (pipe.FromNodeProperty == null || pipe.ToNodeProperty == null)
				{
					continue;
				}
				pipe.StartInvertLevel	= pipe.FromNodeProperty.InvertLevelLegacy;
				pipe.EndInvertLevel		= pipe.ToNodeProperty.InvertLevelLegacy;
			}
		}

		private void Deserialize1(BinaryReader reader)
		{
			// Version 1 starts with an analysed flag that must be consumed to reach the settings;
			// its value is not kept.
			bool isanalyzed = reader.ReadBoolean();
			GeneralSetting.Deserialize(reader);
			Pipes.Deserialize(reader);
			Nodes.Deserialize(reader);

			// read fix heads and assign to node
			FixedHeads fhs = new FixedHeads();
			fhs.Deserialize(reader);
			for (int i = 0; i < fhs.Count; i++)
			{
				FixedHead fh = fhs.Record[i];
				// Fixed heads are matched by node mark: one whose mark no node has is dropped, and
				// with duplicate marks only the first node is flagged.
				NodeProperty np = Nodes.Record.Find(n => n.Mark == fh.NodeMark);
				if (np != null)
				{
					np.IsFixHead = true;
					np.NodeHead = fh.NodeHead;
				}
			}
		}

		/// <summary>
		/// Versions 2 and 3 extend version 1 by appending tracing and then output, so each reader
		/// calls the one before it.
		/// </summary>
		private void Deserialize2(BinaryReader reader)
		{
			Deserialize1(reader);
			TraceInfo.Deserialize(reader);
		}

		private void Deserialize3(BinaryReader reader)
		{
			Deserialize2(reader);
			Output.Deserialize(reader);
		}

		/// <summary>
		/// Version 4 has no leading analysed flag but otherwise reads like version 3: settings,
		/// pipes, nodes, a separate fixed-head block, tracing, output.
		/// </summary>
		private void Deserialize4(BinaryReader reader)
		{
			this.GeneralSetting.Deserialize(reader);
			this.Pipes.Deserialize(reader);
			this.Nodes.Deserialize(reader);

			FixedHeads fhs = new FixedHeads();
			fhs.Deserialize(reader);
			for (int i = 0; i < fhs.Count; i++)
			{
				FixedHead fh = fhs.Record[i];
				NodeProperty np = Nodes.Record.Find(n => n.Mark == fh.NodeMark);
				if (np != null)
				{
					np.IsFixHead = true;
					np.NodeHead = fh.NodeHead;
				}
			}

			this.TraceInfo.Deserialize(reader);

			this.Output.Deserialize(reader);
		}

		/// <summary>
		/// From version 5 on, no separate fixed-head block follows the nodes.
		/// </summary>
		private void Deserialize5(BinaryReader reader)
		{
			this.GeneralSetting.Deserialize(reader);
			this.Pipes.Deserialize(reader);
			this.Nodes.Deserialize(reader);

			this.TraceInfo.Deserialize(reader);

			this.Output.Deserialize(reader);
		}

		private void Deserialize6(BinaryReader reader)
		{
			this.GeneralSetting.Deserialize(reader);
			this.Pipes.Deserialize(reader);
			this.Nodes.Deserialize(reader);
			this.TraceInfo.Deserialize(reader);

			// Version 6 adds an analysed flag, so output is stored only for analysed projects.
			bool isAnalysed = reader.ReadBoolean();
			if (isAnalysed)
			{
				this.Output.Deserialize(reader);
			}
		}

		private void Deserialize7(BinaryReader reader)
		{
			this.GeneralSetting.Deserialize(reader);
			this.Pipes.Deserialize(reader);
			this.Nodes.Deserialize(reader);
			// Version 7 inserts accessories between nodes and tracing.
			this.Accessories.Deserialize(reader);
			this.TraceInfo.Deserialize(reader);

			bool isAnalysed = reader.ReadBoolean();
			if (isAnalysed)
			{
				this.Output.Deserialize(reader);
			}
		}

		private void Deserialize8(BinaryReader reader)
		{
			Deserialize7(reader);

			this.State = (ProjectStateEnum)reader.ReadInt32();
		}

		private void Deserialize9(BinaryReader reader)
		{
			Deserialize8(reader);

			this.IsGraphicalInput = reader.ReadBoolean();
		}

		/// <summary>
		/// Version 10 has the same layout as version 9; reading it differs only in skipping the
		/// invert-level update in Deserialize.
		/// </summary>
		private void Deserialize10(BinaryReader reader)
		{
			Deserialize9(reader);
		}


		/// <summary>
		/// Both copy methods delegate to Copy.CopyObject, which the undo snapshots rely on.
		/// </summary>
		public void CopyTo(Project target)
		{
			Copy.CopyObject<Project>(this, target);
		}


		public void CopyFrom(Project source)
		{
			Copy.CopyObject(source, this);
		}

		#endregion

		#region File Info

		public Parameter Parameter { get; set; }
		public bool IsDirty { get; private set; }


		/// <summary>
		/// Always marks the project dirty. With resetResult, the output is replaced by an empty one
		/// so IsAnalyzed turns false, the state returns to Initial and ProjectChanged fires;
		/// without it, results and state are kept and no event is raised.
		/// </summary>
		public void SetDirty(bool resetResult)
		{
			IsDirty = true;
			if (resetResult)
			{
				Output = new ProjectOutput(this);
				State = ProjectStateEnum.Initial;

				ProjectChanged?.Invoke(this, new EventArgs());
			}

			if (IsMiTS)
			{
				SendFeedbackMessage("Dirty:Water Ret=" + IsDirty.ToString());
			}

		}


		/// <summary>
		/// Shorthand that also discards results.
		/// </summary>
		public void SetDirty()
		{
			SetDirty(true);
		}


		/// <summary>
		/// Only clears the flag; results and state are untouched.
		/// </summary>
		public void ResetDirty()
		{
			IsDirty = false;

			if (IsMiTS)
			{
				SendFeedbackMessage("Dirty:Water Ret=" + IsDirty.ToString());
			}

		}


		private void SendFeedbackMessage(string msg)
		{
		}


		public string FilePath { get; set; }

		/// <summary>
		/// Derived from FilePath: for "work\net.lpw", ProjectPath is "work", ProjectName is "net"
		/// and ParamFile is "work\net.param".
		/// </summary>
		public string ProjectPath
		{
			get
			{
				return Path.GetDirectoryName(FilePath);
			}
		}

		public string ProjectName
		{
			get
			{
				return Path.GetFileNameWithoutExtension(FilePath);
			}
		}

		public string ParamFile
		{
			get
			{
				return Path.ChangeExtension(FilePath, Project.ParamExt);
			}
		}

		#endregion


		#region data inputer class

		/// <summary>
		/// True only when an output exists and holds at least one result group; Serialize uses it
		/// to decide whether output is written.
		/// </summary>
		public bool IsAnalyzed
		{
			get
			{
				return Output != null && Output.ResultOutput.Count > 0;
			}
		}

		/// <summary>
		/// This function will write all project data to a file in the DOS input format.
		/// </summary>
		public void SaveToLOOPDOS(string FilePath)
		{
			// The parameter shadows the FilePath property, so the file goes where the caller says,
			// not to the project's own path.
			using (StreamWriter writer = new StreamWriter(FilePath))
			{
				// First line: the title padded to 55 characters in quotes, five fixed quoted
				// fields, then pipe count, node count, peak factor, head-loss limit and unbalance
				// limit.
				writer.Write("\"{0:55}\",", this.GeneralSetting.Title.PadRight(55));
				for (int i = 0; i < 5; i++)
				{
					writer.Write("\"dsp   \",");
				}
				// General information about water network
				writer.WriteLine(string.Format("{0},{1},{2},{3},{4}", this.Pipes.Count, this.Nodes.Count, this.GeneralSetting.PeakFactor, this.GeneralSetting.MaxHeadLossPerKm, this.GeneralSetting.MaxUnbal));

				// find pipe data
				foreach (PipeProperty pipe in this.Pipes.Record)
				{
					writer.WriteLine(string.Format("{0},{1},{2},{3},{4},{5}", pipe.Mark, pipe.FromNode, pipe.ToNode, pipe.Length, pipe.Diameter, pipe.HWC));
				}

				// data about Nodes
				foreach (NodeProperty node in this.Nodes.Record)
				{
					// The node level written is ground level plus higher supply level, e.g. 12.5 +
					// 30 = 42.5.
					double hgtlvl = node.GroundLevel + node.HigherSupplyLevel;
					writer.WriteLine(string.Format("{0},{1},{2},{3}", node.Mark, node.Fix, node.WaterDemand, hgtlvl));
				}

				// data about fixed heads
				foreach (FixedHead fh in this.FixedHeads.Record)
				{
					// One fixed head per line.
					writer.WriteLine(string.Format("{0},{1}", fh.NodeMark, fh.NodeHead));
				}
			}
		}

		#endregion

		#region Undo Redo

		/// <summary>
		/// The setter acts only on a change; switching from true to false records one undo point,
		/// so edits made while batching become a single undo step.
		/// </summary>
		public bool BatchUpdate
		{
			get
			{
				return this.batchUpadte;
			}

			set
			{
				if (this.batchUpadte != value)
				{
					this.batchUpadte = value;
					if (!this.batchUpadte &&
						this != null)
					{
						this.SetUndoPoint("Batch update");
					}
				}
			}
		}


		/// <summary>
		/// Must run before any other undo member. The first snapshot, labelled Original, is taken
		/// with Output detached so it holds no results; the real output is put back right after.
		/// </summary>
		public void InitiateUndoRedo()
		{
			this.unredo = new UndoRedo<Project>(UndoRedoCount);

			ProjectOutput output = this.Output;
			this.Output = null;
			Project original = new Project(this.Parameter, this.IsGraphicalInput);
			original.CopyFrom(this);

			this.Output = output;
			this.unredo.SetUndoPoint(original, "Original");
		}

		/// <summary>
		/// Ignored while batching. Otherwise it marks the project dirty and discards results before
		/// copying, so every stored snapshot carries an empty output.
		/// </summary>
		public void SetUndoPoint(string desc)
		{
			if (this.BatchUpdate)
			{
				return;
			}

			this.SetDirty();

			Project pv = new Project(this.Parameter, this.IsGraphicalInput);
			pv.CopyFrom(this);
			this.unredo.SetUndoPoint(pv, desc);
		}

		public bool CanUndo
		{
			get
			{
				return this.unredo.CanUndo;
			}
		}

		public bool CanRedo
		{
			get
			{
				return unredo.CanRedo;
			}
		}

		public bool Undo()
		{
			string desc;
			return Undo(out desc);
		}

		/// <summary>
		/// Restores the snapshot but keeps the current tracing data, which is set aside before the
		/// copy and copied back after it; returns false with an empty description when there is
		/// nothing to undo.
		/// </summary>
		public bool Undo(out string desc)
		{
			if (unredo.CanUndo)
			{
				Project pv = unredo.Undo(out desc);
				TracingInfo oldTi = new TracingInfo(this);
				oldTi.CopyFrom(this.TraceInfo);
				this.CopyFrom(pv);
				this.TraceInfo.CopyFrom(oldTi);
				return true;
			}
			desc = string.Empty;
			return false;
		}

		public bool Redo()
		{
			string desc;
			return Redo(out desc);
		}

		/// <summary>
		/// Works like Undo, including keeping the current tracing data.
		/// </summary>
		public bool Redo(out string desc)
		{
			if (unredo.CanRedo)
			{
				Project pv = unredo.Redo(out desc);
				TracingInfo oldTi = new TracingInfo(this);
				oldTi.CopyFrom(this.TraceInfo);
				CopyFrom(pv);
				this.TraceInfo.CopyFrom(oldTi);
				return true;
			}

			desc = string.Empty;
			return false;
		}

		#endregion

		#region update to project for tracing

		/// <summary>
		/// Sets each pipe to the largest diameter any result group reported for its mark, taking
		/// the larger of the fire and peak cases; e.g. fire 150 and 200 with peak 180 gives 200. A
		/// pipe with no output in either case gets 0.
		/// </summary>
		public void UpdateToProject()
		{
			List<PipeOutput> fireOutput = Output.ResultOutput
											.SelectMany(res => res.FireOutput.PipeOutputs.Pipes)
											.ToList();
			List<PipeOutput> peakOutput = Output.ResultOutput
											.SelectMany(res => res.PeakOutput.PipeOutputs.Pipes)
											.ToList();

			foreach (PipeProperty pipe in Pipes.Record)
			{
				PipeOutput fire = fireOutput.Where(pipe1 => pipe1.PipeNo == pipe.Mark).OrderByDescending(pipe1 => pipe1.DiameterMM).FirstOrDefault();
				PipeOutput peak = peakOutput.Where(pipe1 => pipe1.PipeNo == pipe.Mark).OrderByDescending(pipe1 => pipe1.DiameterMM).FirstOrDefault();

				pipe.SetDiameter(Math.Max(fire == null ? 0 : fire.DiameterMM,
										  peak == null ? 0 : peak.DiameterMM));
			}
		}

		#endregion

		#region Test if it is MiTS


		public static bool IsMiTS
		{
			get
			{
				return false;
			}
		}

		#endregion

		#region Get height from earthwork platforms

		/// <summary>
		/// Returns true with the lowest platform height under a point, rounded to 3 decimals;
		/// returns false with 0 when the platform file does not load or no valid platform covers
		/// the point. A load failure also shows an error box.
		/// </summary>
		public static bool GetHeightFromPlatforms(Project proj, PointD pt, out double height)
		{
			SharedDataFactory factory = new SharedDataFactory();
			// The earthworks folder sits beside the project folder, and the platform file shares
			// the project file name with the platform extension.
			string strEWFolder = Path.Combine(Path.GetDirectoryName(proj.ProjectPath), SharedDataFactory.EW3DFolder);
			string strPlatPath = Path.ChangeExtension(Path.GetFileName(proj.FilePath), SharedDataFactory.EW3DPlatformFileExt);
			Color platColor = Color.Empty;
			double platScale = 0;
			List<EW3DPlatform> platforms = factory.LoadEW3DPlatforms(Path.Combine(strEWFolder, strPlatPath), ref platColor, ref platScale);

			height = 0;
			if (platforms == null)
			{
				MessageBox.Show("Error opening earthworks platforms!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			height = double.MaxValue;
			bool heightAvail = false;
			for (int i = 0; i < platforms.Count; i++)
			{
				PolygonD platformPts = new PolygonD();
				for (int kk = 0; kk < platforms[i].Points.Count; kk++)
				{
					platformPts.Add((PointD)platforms[i].Points[kk]);
				}
				platformPts = platformPts.ReturnCounterClockWise();
				platformPts.Resize(-50);			// enlarge the polygon to generate covering region

				if (platformPts.Contains(pt))
				{
					Polygon3D poly = new Polygon3D(platforms[i].Points);
					// Platforms that do not form a valid plane are skipped even when they cover
					// the point.
					if (poly.IsAValidPlane(double.NaN))
					{
						// height starts at double.MaxValue, so the first covering platform sets
						// it; e.g. 10.1234 and 9.87654 end as 9.877.
						height = Math.Min(height, Math.Round(poly.GetZ(pt), 3));
						heightAvail = true;
					}
				}
			}

			if (heightAvail)
			{
				return true;
			}
			else
			{
				height = 0;
				return false;
			}
		}

		/// <summary>
		/// Sets each node's ground level to the lowest height among the platforms containing it;
		/// nodes outside every platform keep their level. Unlike GetHeightFromPlatforms, the
		/// polygons are used as loaded, without reorienting or resizing.
		/// </summary>
		public static void SyncPlatform(Project proj)
		{
			SharedDataFactory factory = new SharedDataFactory();
			string strEWFolder = Path.Combine(Path.GetDirectoryName(proj.ProjectPath), SharedDataFactory.EW3DFolder);
			string strPlatPath = Path.ChangeExtension(Path.GetFileName(proj.FilePath), SharedDataFactory.EW3DPlatformFileExt);
			Color platColor = Color.Empty;
			double platScale = 0;
			List<EW3DPlatform> platforms = factory.LoadEW3DPlatforms(Path.Combine(strEWFolder, strPlatPath), ref platColor, ref platScale);

			if (platforms == null)
			{
				MessageBox.Show("Error opening earthworks platforms!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// attempt to build polygon for platform, normal poly2d
			List<PolygonD> polys = new List<PolygonD>();
			for (int i = 0; i < platforms.Count; i++)
			{
				PolygonD platformPts = new PolygonD();
				for (int kk = 0; kk < platforms[i].Points.Count; kk++)
				{
					platformPts.Add((PointD)platforms[i].Points[kk]);
				}
				polys.Add(platformPts);
			}

			for (int i = 0; i < proj.Nodes.Count; i++)
			{
				PointD nodePos = new PointD(proj.Nodes.Record[i].PosX, proj.Nodes.Record[i].PosY);
				double maxheight = double.MaxValue;
				for (int jj = 0; jj < polys.Count; jj++)
				{
					if (polys[jj].Contains(nodePos))
					{
						// assuming earthwork's platform is valid for triangulation
						Plane3D plane = new Plane3D();
						plane.Pt1 = platforms[jj].Points[0];
						plane.Pt2 = platforms[jj].Points[1];
						bool colinear = plane.Pt1.Z == plane.Pt2.Z;
						// 1, 2 are colinear, but still don't know about 3.
						for (int kk = 2; kk < platforms[jj].Points.Count; kk++)
						{
							// The plane uses points 0 and 1 plus point 2, or the last point when
							// points 0 and 1 have the same Z.
							if (colinear && kk != platforms[jj].Points.Count - 1)
							{
								continue;
							}

							plane.Pt3 = platforms[jj].Points[kk];
							break;												// just need first 3 to calculate
						}

						maxheight = Math.Min(Math.Round(plane.GetZ(nodePos), 3), maxheight);
					}
				}

				// A value still at MaxValue means no platform contained the node.
				if (maxheight != double.MaxValue)
				{
					proj.Nodes.Record[i].GroundLevel = maxheight;
				}
			}
		}

		#endregion
	}
}
