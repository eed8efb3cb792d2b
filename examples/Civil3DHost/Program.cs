// Plays Civil 3D for the plug-in: opens a drawing (the stand-in host's in-memory database) with a
// small gravity network, loads the plug-in's IExtensionApplication as Civil 3D does, calls
// Initialize and runs the commands SyncToDALSARIO and SyncFromDALSARIO, then prints what they
// wrote to the project file and back into the drawing. The host also plays the user: it answers
// the plug-in's parameter dialog (maps the network) and its message boxes.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxResult = System.Windows.MessageBoxResult;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using DALSARIO.Civil3DIntegrator;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.VM;
using DALSARIO.Civil3DIntegrator.VM.BindingDevice;
using Project = DALSARIO.MiTS.Data.Project;

static class Program
{
    static int Main(string[] args)
    {
        string dir = Directory.CreateDirectory(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "Civil3DHost")).FullName;
        string dwg = Path.Combine(dir, "Site.dwg");
        var db = new Database();
        var network = FillDrawing(db);
        db.SaveAs(dwg, DwgVersion.Newest);
        Application.DocumentManager.Open(dwg, db);
        Console.WriteLine($"Drawing {dwg}: network {network.Name}, {network.GetStructureIds().Count} structures, {network.GetPipeIds().Count} pipes");

        // Civil 3D loads the plug-in assembly and starts each IExtensionApplication it holds.
        var assembly = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "DALSARIO.Civil3DIntegrator.dll"));
        IExtensionApplication app;
        try
        {
            var type = assembly.GetTypes().First(t => typeof(IExtensionApplication).IsAssignableFrom(t));
            app = (IExtensionApplication)Activator.CreateInstance(type);
        }
        catch (System.Exception e) when (e is TypeLoadException || e is ReflectionTypeLoadException || e is FileNotFoundException)
        {
            Console.WriteLine("The plug-in needs WPF (PresentationFramework), which this runtime does not have: " + e.Message);
            return 2;
        }
        app.Initialize();
        Console.WriteLine("ExtApp initialized");
        return Run(app, dir, dwg, network);
    }

    static int Run(IExtensionApplication app, string dir, string dwg, Network network)
    {
        // The drawing's settings file points at a new, empty project file.
        string mits = Path.Combine(dir, "Site" + DefaultSettings.MiTSExtension);
        SerializerInitializer.Init().Write(new Project(), mits);
        new ParamSettings { MiTSProjectPath = mits }.Save(Path.ChangeExtension(dwg, DefaultSettings.TemplateExtension));
        var user = new HostUser(network);
        foreach (var field in new[] { "_dialogService", "_messageBoxService" })
            app.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(app, user);

        Command(app, "SyncToDALSARIO");
        var project = ProjectHelper.Load(mits);
        Console.WriteLine($"Project {mits}: sewer nodes " + string.Join(", ", project.SewNet.Nodes.Select(n => $"{n.Mark} ({n.Position.X:0}, {n.Position.Y:0}) mm")));
        Console.WriteLine("  sewers " + string.Join(", ", project.SewNet.Sewers.Select(s => $"{s.Mark} {s.From.Mark}>{s.To.Mark} IL {s.StartInvertLevel:0.00}-{s.EndInvertLevel:0.00} m")));

        // The designer moves the last manhole in the project; syncing back moves the structure.
        var last = project.SewNet.Nodes.Last();
        last.Position = new DALSARIO.Geometry.PointD(last.Position.X + 5000, last.Position.Y);
        SerializerInitializer.Init().Write(project, mits);
        Command(app, "SyncFromDALSARIO");
        using (var ts = network.Database.TransactionManager.StartTransaction())
            foreach (ObjectId id in network.GetStructureIds())
            {
                var s = (Structure)ts.GetObject(id, OpenMode.ForRead);
                Console.WriteLine($"Drawing structure {s.Name} at ({s.Position.X:0.###}, {s.Position.Y:0.###}, {s.Position.Z:0.###}) m");
            }
        app.Terminate();
        return 0;
    }

    /// <summary>Runs a command as Civil 3D does: the method carrying its CommandMethod name.</summary>
    static void Command(IExtensionApplication app, string name)
    {
        Console.WriteLine("Command: " + name);
        app.GetType().GetMethods().Single(m => m.GetCustomAttributes<CommandMethodAttribute>().Any(c => c.GlobalName == name)).Invoke(app, null);
    }

    static PartFamily PipeFamily;

    /// <summary>A drawing in metres: structures MH1-MH3 joined by two 300 mm concrete pipes.</summary>
    static Network FillDrawing(Database db)
    {
        var civil = CivilDocument.GetCivilDocument(db);
        var partsList = new PartsList { Name = "Standard" };
        db.Add(partsList);
        var pipes = PipeFamily = new PartFamily { Name = "Concrete Pipe" };
        partsList.AddPartFamily(pipes);
        pipes.AddPartSize(new PartDataRecord().Set(PartContextType.PipeDiameter, 300.0).Set(PartContextType.PipeManning, 0.013).Set(PartContextType.PipeHazenWilliams, 120.0));
        var manholes = new PartFamily { Name = "Manhole", Domain = DomainType.Structure };
        partsList.AddPartFamily(manholes);
        manholes.AddPartSize(new PartDataRecord().Set(PartContextType.PipeDiameter, 1200.0));
        string name = "Storm";
        var network = (Network)Network.Create(civil, ref name).GetObject(OpenMode.ForWrite);
        network.PartsListId = partsList.ObjectId;
        var at = new[] { new Point3d(0, 0, 10), new Point3d(30, 0, 10), new Point3d(30, 20, 10) };
        var ids = new ObjectId[3];
        for (int i = 0; i < 3; i++)
        {
            network.AddStructure(manholes.ObjectId, manholes[0], at[i], 0, ref ids[i], true);
            ((Structure)ids[i].GetObject(OpenMode.ForWrite)).Name = "MH" + (i + 1);
        }
        for (int i = 0; i < 2; i++)
        {
            var id = ObjectId.Null;
            network.AddLinePipe(pipes.ObjectId, pipes[0], new LineSegment3d(new Point3d(at[i].X, at[i].Y, 9.15 - 0.2 * i), new Point3d(at[i + 1].X, at[i + 1].Y, 8.95 - 0.2 * i)), ref id, true);
            var pipe = (Autodesk.Civil.DatabaseServices.Pipe)id.GetObject(OpenMode.ForWrite);
            pipe.Name = "P" + (i + 1);
            pipe.ConnectToStructure(ConnectorPositionType.Start, ids[i], true);
            pipe.ConnectToStructure(ConnectorPositionType.End, ids[i + 1], true);
        }
        return network;
    }

    /// <summary>
    /// The user at the keyboard: in the parameter dialog maps the network to running network
    /// RN1 and its pipe family to the project's first sewer pipe type, then clicks OK; message
    /// boxes are printed and answered Yes/OK.
    /// </summary>
    class HostUser : IDialogService, IMessageBoxService
    {
        private readonly Network _network;
        public HostUser(Network network) { _network = network; }

        public bool? ShowDialog(IDialogWindowVM vm)
        {
            if (vm is ParamSettingsVM settingsVM)
            {
                var settings = settingsVM.ParameterSettings;
                var project = ProjectHelper.Load(settings.MiTSProjectPath);
                settings.SewageNetworks.Mode = SyncMode.Civil;
                settings.SewageNetworks.NetworkGroupInfos.Clear();
                var group = new NetworkGroupInfo<PipeMapping> { DALSARIORunningNetwork = "RN1" };
                group.ResetHandle();
                group.Civil3DNetwork = new EntityC3DInfo(_network.Handle, _network.Name);
                var family = PipeFamily;
                group.PipeMaterialMapping.Add(new PipeMapping { C3DPartFamily = new EntityC3DInfo(family.Handle, family.Name), PipeType_DALSARIO = project.SewNet.Parameters.PipeTypes.Types.First().Type });
                settings.SewageNetworks.NetworkGroupInfos.Add(group);
            }
            Console.WriteLine("Dialog " + vm.GetType().Name + ": OK");
            return true;
        }

        public MessageBoxResult Show(string message, string caption = "", MessageBoxButton messageBoxButton = MessageBoxButton.OK)
        {
            Console.WriteLine("Message: " + message);
            return messageBoxButton == MessageBoxButton.OK ? MessageBoxResult.OK : MessageBoxResult.Yes;
        }
    }
}
