/*
 * A sewage network project that owns the sewer and node collections, parameters, tracing data and
 * the last calculation results, and saves and loads them as one MES object. Newly added sewers get
 * default invert levels from their end nodes' ground levels, except while loading or when Z comes
 * from CAD import. Loading reads the parts in the order they are written, then upgrades older
 * versions step by step: legacy iteration levels, design constraints, running network assignment
 * and PE input mode. Helper methods keep title block and tracing files present in the project
 * folder after a move or an open.
 */
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.SerializationMethods;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Networks;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;
using DALSARIO.Networks.Parameters;
using DALSARIO.SewNet.Data.Compatibility;
using DALSARIO.SewNet.Data.Entities;
using DALSARIO.SewNet.Data.Parameters;
using DALSARIO.Utilities.Interface;
using System;
using System.Collections.Specialized;
using System.Linq;
using Node = DALSARIO.SewNet.Data.Entities.Node;
using Sewer = DALSARIO.SewNet.Data.Entities.Sewer;

namespace DALSARIO.SewNet.Data;

public class Project : ObservableObject, IProject, IMESSerializable, INetworkContainer<Sewer, Node>
{
    /// <summary>
    /// The chained constructor already builds a TracingData for this project; the supplied one
    /// replaces it afterwards.
    /// </summary>
    public Project(TracingData tracing) : this()
    {
        TracingData = tracing;
    }

    public bool ImportZDuringCADImport { get; set; }
    public Project()
    {
        TracingData = new TracingData(this);
        // The monitors watch the same collection instances that Nodes and Sewers expose, and those
        // getter-only properties are never reassigned.
        NodeMonitor = new NodeMonitor<Node>(Nodes);
        NetworkMonitor = new NetworkMonitor<Sewer, Node>(Sewers);
        Sewers.CollectionChanged += OnCollectionChanged;
    }

    public ObservableCollectionEx<Sewer> Sewers { get; }= [];
    public ObservableCollectionEx<Node> Nodes { get; }= [];
    /// <summary>
    /// ParametersChangedMonitor sets this to null when a calculation-relevant parameter changes.
    /// </summary>
    public Result? Results { get => Get<Result>(); set => Set(value); }
    IMasterParameter IProject.Parameters => Parameters;
    public string ProjectVersion { get => Get<string>(); set => Set(value); }
    public RectangleD BoundingBox
    {
        get
        {
            // With no nodes, the extremes stay at their start values, so the width and height come
            // out as negative infinity. Nodes at (2,1) and (10,5) give x 2, y 1, width 8 and
            // height 4.
            double xMin = double.MaxValue, yMin = double.MaxValue, xMax = double.MinValue, yMax = double.MinValue;
            foreach (Node node in Nodes)
            {
                xMin = Math.Min(xMin, node.Position.X);
                yMin = Math.Min(yMin, node.Position.Y);
                xMax = Math.Max(xMax, node.Position.X);
                yMax = Math.Max(yMax, node.Position.Y);
            }
            return new RectangleD(xMin, yMin, xMax - xMin, yMax - yMin);
        }
    }

    public Parameters.Parameters Parameters { get; } = new Parameters.Parameters();
    public string UtilityName { get; } = "Sewage";

    public bool IsDeserializing { get; set; }

    private void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Skipped while loading, so stored invert levels are not overwritten by ground levels.
        if (IsDeserializing)
            return;
        // Only events with new items are handled, and not while ImportZDuringCADImport is set. A
        // NaN ground level gives invert level 0, and a ground level of 12.5 gives 12.5.
        if (e.NewItems is not null && !ImportZDuringCADImport)
        {
            foreach (var c in e.NewItems.Cast<Sewer>())
            {
                c.StartInvertLevel = double.IsNaN(c.From.GroundLevel) ? 0 : c.From.GroundLevel;
                c.EndInvertLevel = double.IsNaN(c.To.GroundLevel) ? 0 : c.To.GroundLevel;
            }
        }
    }

    public TracingData TracingData { get; }

    public NetworkMonitor<Sewer, Node> NetworkMonitor { get; }

    public NodeMonitor<Node> NodeMonitor { get; }

    public string? File
    {
        get => Get<string>();
        set => Set(value);
    }

    ObservableCollectionEx<Sewer> INetworkContainer<Sewer, Node>.NetworkEdges =>
        Sewers;

    ObservableCollectionEx<Node> INetworkContainer<Sewer, Node>.NetworkNodes =>
        Nodes;

    public TracingSettings TracingSettings =>
        Parameters.TracingSetting;

    public void SaveTracingFileInformation() => TracingData.SaveLayerInformation();

    public void BackupAction(string backupDir) { Parameters.TitleBlock.CopyToNewDir(backupDir); }

    /// <summary>
    /// Title block files are copied only when the project folder differs from prevDir under an
    /// ordinal, case-sensitive comparison.
    /// </summary>
    public void EnsureExternalFilesPresent(string prevDir)
    {
        var projFol = this.ProjectFolder();
        if (!string.Equals(projFol, prevDir))
            Parameters.TitleBlock.CopyToNewDir(projFol);
        TracingData.EnsureFilePresent();
    }

    public void AfterOpenCorrection()
    {
        Parameters.TitleBlock.FilePathCorrection(this.ProjectFolder());
        TracingData.EnsureFilePresent();
    }

    /// <summary>
    /// This is the current file version; DataCorrection and SetPEInputMode upgrade anything older.
    /// </summary>
    uint IMESSerializable.Version => 5;

    IRunningNetwork INetworkContainer<Sewer, Node>.ActiveNetwork => Parameters.Input.UserDefaultSetting.RunningNetwork;

    /// <summary>
    /// Gives every sewer a customized constraint converted from the project-wide design settings.
    /// </summary>
    private void MapConstraints()
    {
        foreach (var s in Sewers)
        {
            s.ConstraintType = ConstraintType.Customize;
            s.Constraint = ProjectConverter.Convert(Parameters.Design);
        }
    }

    /// <summary>
    /// Deserialize reads the same parts in this order, so the two methods must change together.
    /// </summary>
    void IMESSerializable.Serialize(IMESSerializer writer)
    {
        writer.Write(Parameters);
        writer.Write(TracingData);
        writer.Write(Nodes);
        writer.Write(Sewers);
        writer.Write(Results);
    }

    /// <summary>
    /// Copies the invert levels and iterate flags that legacy files keep on nodes onto both ends of
    /// each sewer.
    /// </summary>
    private void MapLegacyIteration()
    {
        foreach (var s in Sewers)
        {
            s.StartInvertLevel = s.From.ILLegacy;
            s.IterateStartIL = s.From.IterateILLegacy;
            s.EndInvertLevel = s.To.ILLegacy;
            s.IterateEndIL = s.To.IterateILLegacy;
        }
    }

    void IMESSerializable.Deserialize(IMESDeserializer reader, uint version)
    {
        // Setting the flag and detaching the handler together stop OnCollectionChanged from
        // rewriting the invert levels of loaded sewers.
        IsDeserializing = true;
        Sewers.CollectionChanged -= OnCollectionChanged;
        try
        {
            reader.ReadObject(Parameters);
            reader.ReadObject(TracingData);
            reader.ReadListIntoCollection(Nodes);
            reader.ReadListIntoCollection(Sewers);
            Results = reader.ReadObject<Result?>();
        }
        finally
        {
            // These steps also run after a failed read, so corrections apply to whatever was
            // loaded and the handler and flag are restored.
            DataCorrection(version);
            SetPEInputMode(version);
            Sewers.CollectionChanged += OnCollectionChanged;
            IsDeserializing = false;
        }
    }

    /// <summary>
    /// Upgrades are cumulative: a version 1 file passes through all three steps, while a version 3
    /// file passes only through the running-network step.
    /// </summary>
    private void DataCorrection(uint version)
    {
        if (version is 1)
            MapLegacyIteration();
        if (version <= 2)
            MapConstraints();
        if (version <= 3)
        {
            // Sewers whose running network is not in the list move to the first network, which
            // gets the default name if it has none; with no networks, nothing changes.
            var nets = Parameters.Input.RunningNetworks;
            if (nets.Any())
            {
                if (string.IsNullOrEmpty(nets.First().Name))
                    nets.First().Name = RunningNetworkInfo.DefaultName;
                foreach (var s in Sewers)
                {
                    if (!nets.Contains(s.RunningNetwork))
                        s.RunningNetwork = nets.First();
                }
            }
        }
    }
    /// <summary>
    /// Files before version 5 carry no input mode, so it is inferred: a sewer is manual unless its
    /// PE equals the sum of its PE inputs.
    /// </summary>
    private void SetPEInputMode(uint version)
    {
        if (version <= 4)
        {
            foreach (var s in Sewers)
            {
                if (IsMatching(s))
                {
                    s.IsManual = false;
                }
                else
                {
                    s.IsManual = true;
                }
            }
        }
    }

    private bool IsMatching(Sewer sewer)
    {
        double input = sewer.PE;
        // Example: 3 units at 2.5 PE each give 7.5, and a stored PE of 7.499 also rounds to 7.50,
        // so the sewer matches and is not manual.
        double sum = sewer.PEInputs.Sum((i) => i.NrOfUnits * i.Type.PEPerUnit);
        return Math.Round(sum , 2, MidpointRounding.AwayFromZero) == Math.Round(input, 2, MidpointRounding.AwayFromZero);
    }
}
