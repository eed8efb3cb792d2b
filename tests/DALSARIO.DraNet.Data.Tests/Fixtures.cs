using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using DALSARIO.Geometry;
using DALSARIO.Library.Mvvm.Bindings;
using DALSARIO.Library.Mvvm.DataStructures;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.TypeMapping;
using DALSARIO.Library.Serialization.XML;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.ChangeMonitors;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.Networks.Data;
using DALSARIO.Networks.Helper;
using DALSARIO.Networks.Parameters;
using Xunit;
using Msma1 = DALSARIO.PondCAD.Engine.IDF;
using Msma2 = DALSARIO.PondCAD.Engine.IDF_MSMA2;

namespace DALSARIO.DraNet.Data.Tests
{
    /// <summary>
    /// One IDF location per edition, loaded from a file as a user's table is, and WPF weak events
    /// off (Mono has none).
    /// </summary>
    public static class Setup
    {
        /// <summary>
        /// A static constructor runs before the first use of Setup, so weak events are already off
        /// when a test first builds a binding.
        /// </summary>
        static Setup() => Binding.WeakEventsAllowed = false;

        private static string Write(string xml)
        {
            // Load takes a path, so each table is written to a temporary file first.
            var path = Path.GetTempFileName();
            File.WriteAllText(path, xml);
            return path;
        }

        // i = 60 T^0.2 / (d + 0.5)^0.8 (d in hours) for 10 and 100 years, CCF 1.2.
        public static void Tables()
        {
            // The string ends with the closing ARI tag and each year adds its own opening tag, so
            // both return periods share one set of coefficients.
            const string ari = "<a>60</a><b>0.2</b><c>0.5</c><d>0.8</d><CCF>1.2</CCF></ARI>";
            // Load reports success as a bool; a table it cannot read fails the test here, not
            // later in a design.
            Assert.True(Msma2.FC4UrbanCentre.Instance.Load(Write(
                "<FCDetails><FCDetail State='Selangor' Location='Station' Side='WestCoast'><Coefficient>" +
                "<ARI Year='TenYears'>" + ari + "<ARI Year='OneHundredYears'>" + ari + "</Coefficient>" +
                "<latitude><deg>3</deg><min>10</min><sec>30</sec><rad>0.0555</rad></latitude>" +
                "<longitude><deg>101</deg><min>40</min><sec>0</sec><rad>1.7744</rad></longitude></FCDetail></FCDetails>")));
            // ln I = 5 - 0.5 ln t for the 10-year storm.
            Assert.True(Msma1.FC4UrbanCentre.Instance.Load(Write(
                "<FCDetails><FCDetail State='Selangor' Location='Test' Side='WestCoast' Period='2000'><V2P24H>100</V2P24H>" +
                "<Coefficients><coefficient id='TenYears'><a>5</a><b>-0.5</b><c>0</c><d>0</d></coefficient></Coefficients></FCDetail></FCDetails>")));
        }

        public static Node Node(string mark, double x, double y, double gl = 10) =>
            new Node { Mark = mark, Position = new PointD(x, y), GroundLevel = gl };

        /// <summary>The program's serializer: XML, with the drainage module's legacy type names.</summary>
        public static ISerializer<XContainer, XContainer> Serializer =>
            new Serializer<XContainer, XContainer>(new XMLSerializationConfig(), null, new LegacyMapping(new LegacyTypeMappings().Definitions));
    }

    /// <summary>
    /// The drainage collections and monitors a project hands its verifications; the full Project
    /// holds WPF colours in its tracing data and parameters, which Mono can't load.
    /// </summary>
    public class Network : IDrainProject
    {
        public Network()
        {
            // Property initializers run before this body, so the collections exist when the
            // monitors are attached.
            NetworkMonitor = new NetworkMonitor<Drain, INode>(Drains);
            NodeMonitor = new NodeMonitor<INode>(Nodes);
            CatchmentMonitor = new PolygonNetworkMonitor<Catchment>(Catchments);
        }

        public ObservableCollectionEx<Drain> Drains { get; } = new ObservableCollectionEx<Drain>();
        public ObservableCollectionEx<INode> Nodes { get; } = new ObservableCollectionEx<INode>();
        public ObservableCollectionEx<Catchment> Catchments { get; } = new ObservableCollectionEx<Catchment>();
        public PolygonNetworkMonitor<Catchment> CatchmentMonitor { get; }
        public NetworkMonitor<Drain, INode> NetworkMonitor { get; }
        public NodeMonitor<INode> NodeMonitor { get; }
        /// <summary>
        /// These are the same collections as Drains and Nodes, not copies, so an edit through
        /// either name reaches the monitors.
        /// </summary>
        public ObservableCollectionEx<Drain> NetworkEdges => Drains;
        public ObservableCollectionEx<INode> NetworkNodes => Nodes;
        /// <summary>
        /// This member, both Parameters members, TracingData and ProjectVersion return null, so a
        /// check that reaches them gets null rather than defaults.
        /// </summary>
        public IRunningNetwork ActiveNetwork => null;
        public bool ImportZDuringCADImport { get; set; }
        public string UtilityName => "Drainage";
        public Parameters.Parameters Parameters => null;
        IMasterParameter IProject.Parameters => null;
        public TracingData TracingData => null;
        public string ProjectVersion => null;
        public string File { get; set; }
        public uint Version => 1;
        public void UpdateTimeConcentration() { }
        public void AfterOpenCorrection() { }
        public void BackupAction(string backupDir) { }
        public void EnsureExternalFilesPresent(string prevDir) { }
        public void SaveTracingFileInformation() { }
        public void Serialize(IMESSerializer writer) { }
        public void Deserialize(IMESDeserializer reader, uint version) { }
    }
}
