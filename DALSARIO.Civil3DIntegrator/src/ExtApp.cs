/*
 * Registers a Civil 3D / AutoCAD extension that starts Loupe logging on load, resolves missing
 * assemblies from its own folder, and builds a ribbon tab whose buttons call the same methods as
 * the typed commands. Most commands run through RunCommand, which first requires a saved drawing.
 * They then load per-drawing parameter settings from a template beside the DWG, make sure a
 * project file exists, and exchange data between the drawing and that file. Verification results
 * go to one palette panel that is created on demand and cleared whenever another document is
 * activated. The _paramSettings field keeps the last loaded settings between commands, so the
 * About dialog can report its path and version.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using Autodesk.Windows;
using Syncfusion.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Ookii.Dialogs.Wpf;
using Loupe.Configuration;
using Loupe.Extensibility.Data;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Ribbon;
using DALSARIO.MiTS.Data;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.Utilities;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.VM;
using DALSARIO.Civil3DIntegrator.UI;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.Civil3DIntegrator.Data.VM;
using DALSARIO.Civil3DIntegrator.Verification;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.VM.BindingDevice;
using DALSARIO.Utilities.Logs;

namespace DALSARIO.Civil3DIntegrator
{
    using DatabaseServices = Autodesk.AutoCAD.DatabaseServices;
    using Exception = System.Exception;
    /// <summary>
    /// Initialize runs when the assembly loads and Terminate when it unloads; the CommandMethod
    /// members are the commands, and the ribbon buttons invoke the same methods.
    /// </summary>
    public class ExtApp: IExtensionApplication
    {
        readonly LoupeLogger _logger;
        readonly IMessageBoxService _messageBoxService;
        readonly IDialogService _dialogService;
        /// <summary>
        /// Palette set that hosts the verification panel; it stays null until a non-empty
        /// verification display or the Action Panel command creates it.
        /// </summary>
        PaletteSet ps;
        /// <summary>
        /// Created together with ps, so it is null exactly when ps is; DocColDocAct therefore uses
        /// a null-conditional call.
        /// </summary>
        VerificationPanel _verificationPanel;
        /// <summary>
        /// Settings from the last successful load by Backup, Param or the sync commands; GetVersion
        /// and ProjectVersionMessage read it and must cope with null.
        /// </summary>
        ParamSettings _paramSettings;

        /// <summary>
        /// Only builds the services here; logging does not start until Initialize calls
        /// BeginLogging.
        /// </summary>
        public ExtApp()
        {
            _logger = new LoupeLogger();
            _messageBoxService = new MessageBoxService();
            _dialogService = new WpfDialogService();
        }

        public void Initialize()
        {
            // The Loupe session is labelled with this assembly's simple name and its AssemblyName
            // version.
            AgentConfiguration configuration = new AgentConfiguration();
            Assembly assembly = Assembly.GetExecutingAssembly();
            configuration.Publisher.ProductName = assembly.GetName().Name;
            configuration.Publisher.ApplicationName = assembly.GetName().Name;
            configuration.Publisher.ApplicationVersion = assembly.GetName().Version;
            _logger.BeginLogging(configuration);
            // Subscribe AssemblyResolve event
            System.AppDomain.CurrentDomain.AssemblyResolve += LoadFromSameFolder;
            // PrepareRibbonLoading makes sure the tab is rebuilt on every workspace load;
            // AddRibbonMenu also tries right away, and does nothing if the ribbon control does not
            // exist yet.
            PrepareRibbonLoading();
            AddRibbonMenu();
            ACADDocumentManager.DocumentActivated += DocColDocAct;
        }

        /// <summary>
        /// On a document switch, an empty collection goes to DisplayVerification, which only
        /// replaces the list of an existing panel and never opens the palette; the panel is then
        /// told to close its document.
        /// </summary>
        private void DocColDocAct(object senderObj, DocumentCollectionEventArgs docColDocActEvtArgs)
        {
            DisplayVerification(new System.Collections.ObjectModel.ObservableCollection<VerificationOutputVM>());
            _verificationPanel?.CloseDocument();
        }

        private static Assembly LoadFromSameFolder(object sender, ResolveEventArgs args)
        {
            string folderPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string assemblyPath = Path.Combine(folderPath, new AssemblyName(args.Name).Name + ".dll");
            if (!File.Exists(assemblyPath)) return null;
            // The requested version is not compared, so any Foo.dll found in the folder is loaded.
            return Assembly.LoadFrom(assemblyPath);
        }

        public void Terminate()
        {
            // Closes the Loupe session with a normal end status.
            _logger.EndLogging(new LogEndReason(LogEndReason.EndStatus.Normal));
        }

        /// <summary>
        /// Rebuilds the tab each time the workspace loads, then shows the version notice.
        /// </summary>
        private void Workspace_Loaded(object sender, EventArgs e)
        {
            AddRibbonMenu();
            NoticeToUsers();
        }

        private static void NoticeToUsers()
        {
            // Only the exact ver2022 value triggers the notice; every other version passes
            // silently.
            if(Civil3DVersions.ExactVersion == C3DVersions.ver2022)
            {
                System.Windows.MessageBox.Show("You are using Civil3D 2022, please consider update to 2022.1 in order to take advantage of more more robust support!");
            }
        }

        /// <summary>
        /// Runs only when the palette set did not exist at startup; it hooks WorkspaceLoaded on the
        /// new palette set and adds the tab immediately.
        /// </summary>
        private void RibbonServices_RibbonPaletteSetCreated(object sender, EventArgs e)
        {
            RibbonServices.RibbonPaletteSet.WorkspaceLoaded += Workspace_Loaded;
            AddRibbonMenu();
        }

        /// <summary>
        /// Both branches end with Workspace_Loaded subscribed; if the palette set does not exist
        /// yet, the subscription waits for its creation event.
        /// </summary>
        private void PrepareRibbonLoading()
        {
            if (RibbonServices.RibbonPaletteSet == null)
            {
                RibbonServices.RibbonPaletteSetCreated += new System.EventHandler(RibbonServices_RibbonPaletteSetCreated);
            }
            else
            {
                RibbonServices.RibbonPaletteSet.WorkspaceLoaded += Workspace_Loaded;
            }
        }

        /// <summary>
        /// Used as tab Title, tab Id, the FindTab key and a button name prefix, so the lookup in
        /// AddRibbonMenu depends on these staying equal.
        /// </summary>
        static string AppName
        {
            get
            {
                return "DALSARIO";
            }
        }

        /// <summary>
        /// Also exposed as a command to re-add the tab by hand. Removing any tab with the same name
        /// before adding a new one keeps a single tab, placed last, however often Initialize,
        /// workspace loads or palette-set creation call it.
        /// </summary>
        [CommandMethod("DALSARIOLoadRibbon")]
        public void AddRibbonMenu()
        {
            RibbonControl ribbonControl = ComponentManager.Ribbon;

            if (ribbonControl != null)
            {
                RibbonTab ribTab = ribbonControl.FindTab(AppName);
                //move AppMenu tab to the LAST on the ribbon
                if (ribTab != null)
                {
                    _logger.Information("UI", AppName + " tab removed");
                    ribbonControl.Tabs.Remove(ribTab);
                }
                ribTab = new RibbonTab {Title = AppName, Id=AppName};
                // this will add the new tab to the end of the tabs.
                ribbonControl.Tabs.Add(ribTab);
                AddContent(ribTab);
                _logger.Information("UI", AppName + " tab added");
            }
        }

        /// <summary>
        /// Panels appear left to right in this order: Settings, Loading/Save, Action Panel.
        /// </summary>
        void AddContent(RibbonTab rtab)
        {
            rtab.Panels.Add(AddSettingsPanel());
            rtab.Panels.Add(AddSaveLoadPanel());
            rtab.Panels.Add(AddActionPanel());
        }

        /// <summary>
        /// embeddedPath is a manifest resource name (default namespace plus folder, joined by
        /// dots); GetManifestResourceStream returns null for an unknown name, and
        /// BitmapFrame.Create then throws, which stops the ribbon build.
        /// </summary>
        ImageSource PngImageSource(string embeddedPath)
        {
            return BitmapFrame.Create(GetType().Assembly.GetManifestResourceStream(embeddedPath));
        }

        /// <summary>
        /// Shared by the open and save dialogs. With an extension ".x" the filter reads "mits files
        /// (*.x)|*.x". Returns null when the dialog is cancelled or closed.
        /// </summary>
        static string SaveLoad(string initDir, VistaFileDialog dialog)
        {
            dialog.InitialDirectory = initDir;
            dialog.Filter = "mits files (*"+ DefaultSettings.MiTSExtension + ")|*" + DefaultSettings.MiTSExtension;

            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        static string LoadMiTSFile(string initDir)
        {
            return SaveLoad(initDir, new VistaOpenFileDialog());
        }

        /// <summary>
        /// Writes a new, empty Project to the chosen file and returns its path; on cancel it writes
        /// nothing and returns null.
        /// </summary>
        static string CreateMiTSFile(string initDir)
        {
            string fileName = SaveLoad(initDir, new VistaSaveFileDialog());
            if (string.IsNullOrEmpty(fileName))
                return null;
            // update extension to mits2
            fileName = Path.ChangeExtension(fileName, DefaultSettings.MiTSExtension);
            Serializer<System.Xml.Linq.XContainer, System.Xml.Linq.XContainer> serializer = SerializerInitializer.Init();
            Project project = new Project();
            serializer.Write(project, fileName);
            return fileName;
        }

        /// <summary>
        /// An empty list never creates or shows the palette, and only clears an existing panel. A
        /// non-empty list creates the palette and panel if needed, assigns the list, docks it at
        /// the bottom and shows it.
        /// </summary>
        private void DisplayVerification(System.Collections.ObjectModel.ObservableCollection<VerificationOutputVM> outputs)
        {
            if (!outputs.Any())
            {
                if (_verificationPanel != null)
                    _verificationPanel.Outputs = outputs;
                return;
            }

            if (ps == null)
            {
                ps = new PaletteSet("ActionPanel");
                _verificationPanel = new VerificationPanel();
                ps.AddVisual("ActionPanel", _verificationPanel);
            }
            _verificationPanel.Outputs = outputs;
            ps.DockEnabled = DockSides.Bottom;
            ps.Visible = true;
        }

        /// <summary>
        /// For a saved drawing C:\p\road.dwg this gives C:\p\road plus TemplateExtension; when the
        /// document name is not a file on disk, DefaultTemplateName is used.
        /// </summary>
        string ParamSettingsPath
        {
            get
            {
                string ACADProjPath = ActiveACADDocument.Name;
                if (File.Exists(ACADProjPath))
                    return Path.ChangeExtension(ACADProjPath, DefaultSettings.TemplateExtension);
                return DefaultSettings.DefaultTemplateName;
            }
        }

        Autodesk.AutoCAD.EditorInput.Editor ACADEditor
        {
            get
            {
                return ActiveACADDocument.Editor;
            }
        }

        /// <summary>
        /// Read on every access, so this and the properties built on it always follow whichever
        /// document is active at that moment.
        /// </summary>
        static Document ActiveACADDocument
        {
            get
            {
                return ACADDocumentManager.MdiActiveDocument;
            }
        }
        static DocumentCollection ACADDocumentManager
        {
            get
            {
                return Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager;
            }
        }
        Autodesk.Civil.ApplicationServices.CivilDocument ActiveCivil3DDocument
        {
            get
            {
                return Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument;
            }
        }
        /// <summary>
        /// Treats the drawing as saved only if its document name is an existing file; otherwise it
        /// tells the user and returns false.
        /// </summary>
        static bool IsACADFileExists()
        {
            if (!File.Exists(ActiveACADDocument.Name))
            {
                System.Windows.MessageBox.Show("Command cannot be activated yet because the C3D/ACAD file is not yet saved, please save it first");
                return false;
            }
            return true;
        }

        [CommandMethod("DALSARIOBackup")]
        public void BackupCommand()
        {
            // A null result from the loader ends the command without running the backup.
            RunCommand(() =>
            {
                _paramSettings = ParamSettingLoader.LoadForIndividualProject(ParamSettingsPath, Database,
                    ActiveCivil3DDocument, _messageBoxService);
                if (_paramSettings == null) return;
                string dwgPath = ActiveACADDocument.Name;

                new Backup(_paramSettings, dwgPath).Execute();
            });
        }

        /// <summary>
        /// The tuple from GetParams is discarded; the settings file is written inside
        /// SyncProjectSettingsDialog when the user confirms.
        /// </summary>
        [CommandMethod("DALSARIOParam")]
        public void Params()
        {
            RunCommand(() => GetParams());
        }
        /// <summary>
        /// Does not go through RunCommand, so it works on unsaved drawings and shows "NA" when no
        /// settings have been loaded this session.
        /// </summary>
        [CommandMethod("MCIntegratorVersion")]
        public void GetVersion()
        {
            AboutDialog about = new AboutDialog(new AboutDialogVM(ActiveACADDocument.Name,
                _paramSettings?.MiTSProjectPath ?? "NA", _paramSettings?.MiTSProjectVersion ?? "NA"));
            about.ShowDialog();
        }

        /// <summary>
        /// Returns (false, null) when the settings cannot be loaded; otherwise it returns the
        /// dialog result, and creating a new project file is allowed.
        /// </summary>
        private Tuple<bool, ParamSettingsVM> GetParams()
        {
            _paramSettings = ParamSettingLoader.LoadForIndividualProject(ParamSettingsPath, Database, ActiveCivil3DDocument, _messageBoxService);
            if (_paramSettings != null)
            {
                return SyncProjectSettingsDialog(true);
            }

            return new Tuple<bool, ParamSettingsVM>(false, null);
        }

        /// <summary>
        /// Order matters: the project file must exist before the view model is built. Only a true
        /// dialog result saves the settings to ParamSettingsPath and returns true; Cancel or close
        /// returns false but still hands back the view model.
        /// </summary>
        private Tuple<bool, ParamSettingsVM> SyncProjectSettingsDialog(bool canCreateMiTSFile)
        {
            bool mitsExists = EnsureMiTSProjectExists(_paramSettings, canCreateMiTSFile);
            if (!mitsExists)
                return new Tuple<bool, ParamSettingsVM>(false, null);
            NetworkFinder dwgNetworks = new NetworkFinder(Database, ActiveCivil3DDocument);
            ParamSettingsVM vm = new ParamSettingsVM(_paramSettings, dwgNetworks, Database, ActiveCivil3DDocument, _messageBoxService, _dialogService);
            bool? dialogResult = _dialogService.ShowDialog(vm);
            if (dialogResult != null && dialogResult.Value)
            {
                _paramSettings.Save(ParamSettingsPath);
                return new Tuple<bool, ParamSettingsVM>(true, vm);
            }
            return new Tuple<bool, ParamSettingsVM>(false, vm);
        }

        /// <summary>
        /// Folder of the settings template; it is used to re-anchor stale paths and as the starting
        /// folder of the file dialogs.
        /// </summary>
        string ParamsSettingsDir
        {
            get
            {
                var filePath = ParamSettingsPath;
                return Path.GetDirectoryName(filePath);
            }
        }

        /// <summary>
        /// Reads the file version resource of the assembly file, which can differ from the
        /// AssemblyName version used for logging.
        /// </summary>
        static string ExecutingAssemblyVersion()
        {
            var assembly = Assembly.GetExecutingAssembly();
            return FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion;
        }

        /// <summary>
        /// Every wrapped command first checks that the drawing is saved. The specific catches must
        /// precede the general one, because System.Exception would otherwise take them all.
        /// </summary>
        private void RunCommand(Action command)
        {
            try
            {
                if (!IsACADFileExists()) return;
                command.Invoke();
            }
            catch (SerializationException e)
            {
                _logger.Error("Exception", e);
                // A SerializationException counts as a broken install when its inner exception, or
                // that one's inner exception, is FileNotFoundException; any other serialization
                // failure gets the version-mismatch text.
                System.Windows.MessageBox.Show(e.InnerException != null &&
                                                (e.InnerException is FileNotFoundException ||
                                                 e.InnerException.InnerException is FileNotFoundException)
                    ? "Installation corrupted; Reinstall MCIntegrator may help. Contact support@helpdesk.example if it doesn't"
                    : ProjectVersionMessage());
            }
            catch (System.IO.FileNotFoundException e)
            {
                _logger.Error("Exception", e);
                System.Windows.MessageBox.Show("Installation corrupted; Reinstall MCIntegrator may help. Contact support@helpdesk.example if it doesn't");
            }
            catch (Exception ex)
            {
                // For unexpected errors the full exception text is shown first, then logged, then
                // the recovery guidance.
                System.Windows.MessageBox.Show(ex.ToString());
                _logger.Error("Exception", ex);
                System.Windows.MessageBox.Show("Program crashes, please save the DWG file, then go to DALSARIO tab, click on Backup icon to backup the project files and send to support@helpdesk.example for diagnostic");
            }
        }

        /// <summary>
        /// Without loaded settings the message points to a newer project file; with settings it
        /// also quotes both versions, using an empty string when the project version is null.
        /// </summary>
        private string ProjectVersionMessage()
        {
            if (_paramSettings == null)
                return "You are trying to load from a later version MiTS file. Please make sure that you upgrade your MC Integrator to a corresponding version, or select another .mits2 file to load from in the parameter";
            return "Current MC Integrator version is " + ExecutingAssemblyVersion() +
                   ", but MiTS Project Version is saved much later at " + (_paramSettings.MiTSProjectVersion??string.Empty) +
                   ", please make sure that the MCIntegrator and MiTS project versions are the same";
        }

        /// <summary>
        /// Flow: settings dialog, project file check, load, pre-verification, then sync. Any
        /// Error-level output stops it before anything changes.
        /// </summary>
        [CommandMethod("SyncToDALSARIO")]
        public void SyncToDALSARIO()
        {
            RunCommand(() =>
            {
                (bool canProceed, ParamSettingsVM vm) = GetParams();
                if (!canProceed)
                    return;
                ParamSettings template = vm.ParameterSettings;
                // Re-checked after the dialog, using the settings held by the view model rather
                // than _paramSettings.
                if (!File.Exists(template.MiTSProjectPath))
                {
                    System.Windows.MessageBox.Show("The MiTS file path " + template.MiTSProjectPath + " does not exist, synchronization can't carry out");
                    return;
                }
                var serializer = SerializerInitializer.Init();
                Project project = ProjectHelper.Load(serializer, template.MiTSProjectPath);
                var outputs = new SyncToDALSARIOVerification(project, template, Database, ActiveCivil3DDocument).Verify();

                DisplayVerification(new System.Collections.ObjectModel.ObservableCollection<VerificationOutputVM>(outputs
                    .Select(o => new VerificationOutputVM(o))));
                // Warnings and other non-Error levels are shown in the panel but do not block the
                // sync.
                if (outputs.Any(o => o.Type == VerificationOutput.Level.Error))
                {
                    System.Windows.MessageBox.Show("There are some verification errors, resolve them before proceed");
                    return;
                }

                SyncToDALSARIO sync = new SyncToDALSARIO(Database, ActiveCivil3DDocument, _messageBoxService);
                var result = sync.Execute(project, template);
                // On success only the project file is written; a write IOException only shows a
                // message and is neither logged nor rethrown.
                if (result.Item1)
                {
                    try
                    {
                        serializer.Write(project, template.MiTSProjectPath);
                    }
                    catch (IOException)
                    {
                        System.Windows.MessageBox.Show("Fail to save to MiTS file because it is locked or the directory doesn't exist. Please ensure that the MiTS file is not locked, and the directory exists");
                    }
                }
                else
                {
                    // On failure the sync's own outputs replace the pre-verification outputs in
                    // the panel, and the settings are saved only if none of them is an Error.
                    DisplayVerification(new System.Collections.ObjectModel.ObservableCollection<VerificationOutputVM>(result.Item2
                        .Select(o => new VerificationOutputVM(o))));
                    if (result.Item2.Any(o => o.Type == VerificationOutput.Level.Error))
                    {
                        System.Windows.MessageBox.Show("There are some verification errors, resolve them before proceed");
                        return;
                    }
                    template.Save(ParamSettingsPath);
                }
            });
        }

        /// <summary>
        /// Uses the same on-demand creation as DisplayVerification but leaves the current Outputs
        /// unchanged.
        /// </summary>
        [CommandMethod("DALSARIOActionPanel")]
        public void DisplayVerificationPanel()
        {
            if (ps == null)
            {
                ps = new PaletteSet("ActionPanel");
                _verificationPanel = new VerificationPanel();
                ps.AddVisual("ActionPanel", _verificationPanel);
            }

            ps.DockEnabled = DockSides.Bottom;
            ps.Visible = true;
        }

        /// <summary>
        /// Taken from the active document on each access, like the other document accessors.
        /// </summary>
        DatabaseServices.Database Database
        {
            get
            {
                return ActiveACADDocument.Database;
            }
        }

        /// <summary>
        /// Loads settings, shows the dialog without the option to create a project file, then
        /// applies the project file to the drawing.
        /// </summary>
        [CommandMethod("SyncFromDALSARIO")]
        public void SyncFromDALSARIO()
        {
            RunCommand(() =>
            {
                _paramSettings = ParamSettingLoader.LoadForIndividualProject(ParamSettingsPath, Database,
                    ActiveCivil3DDocument, _messageBoxService);
                if (_paramSettings == null)
                    return;
                (bool proceed, ParamSettingsVM vm) = SyncProjectSettingsDialog(false);
                if (!proceed)
                    return;
                SyncFromDALSARIO sync = new SyncFromDALSARIO(Database, ActiveCivil3DDocument, _messageBoxService);
                string mits2Path = _paramSettings.MiTSProjectPath;
                var serializer = SerializerInitializer.Init();
                Project project = ProjectHelper.Load(serializer, mits2Path);
                var result = sync.Execute(project, _paramSettings);
                // The project file is written back only when the first tuple item is true; the
                // later steps run whether or not it is.
                if (result.Item1)
                    serializer.Write(project, mits2Path);
                ACADEditor.ZoomExtents();
                // An empty result list clears the panel without opening it, and the message then
                // reports success.
                DisplayVerification(new System.Collections.ObjectModel.ObservableCollection<VerificationOutputVM>(result.Item2.Select(a=>new VerificationOutputVM(a))));
                System.Windows.MessageBox.Show(result.Item2.Count > 0
                    ? "There are some items that require your action, please take steps to review them"
                    : "All update are successful!");
                // The settings are saved whatever the sync result was.
                _paramSettings.Save(ParamSettingsPath);
            });
        }
        /// <summary>
        /// Re-points stale paths to the template's folder: if D:\old\proj.mits2 is missing and the
        /// template is C:\p\road plus its extension, the path becomes C:\p\proj.mits2. These
        /// changes stay on the template even when the method returns false.
        /// </summary>
        bool EnsureMiTSProjectExists(ParamSettings template, bool canCreateMiTSFile)
        {
            if (!string.IsNullOrEmpty(template.MiTSProjectPath) && !File.Exists(template.MiTSProjectPath))
                template.MiTSProjectPath = Path.Combine(ParamsSettingsDir, Path.GetFileName(template.MiTSProjectPath));
            // The 3D DWG path is repaired the same way but does not affect the return value.
            if (!string.IsNullOrEmpty(template.CADSettings.ThreeDDWGPath) && !File.Exists(template.CADSettings.ThreeDDWGPath))
                template.CADSettings.ThreeDDWGPath = Path.Combine(ParamsSettingsDir, Path.GetFileName(template.CADSettings.ThreeDDWGPath));
            if (File.Exists(template.MiTSProjectPath))
                return true;
            CreateOrSyncMiTS dialog = new CreateOrSyncMiTS(canCreateMiTSFile);
            // A closed dialog and an explicit Cancel both return false.
            if (!dialog.ShowDialog().GetValueOrDefault() || dialog.CreateSyncResult == CreateSyncEnum.Cancel)
                return false;
            // Any non-Create choice opens an existing file; either dialog returns null on cancel,
            // which the next check turns into false.
            template.MiTSProjectPath = dialog.CreateSyncResult == CreateSyncEnum.Create ? CreateMiTSFile(ParamsSettingsDir) : LoadMiTSFile(ParamsSettingsDir);
            if (string.IsNullOrEmpty(template.MiTSProjectPath))
                return false;
            return true;
        }

        /// <summary>
        /// Each panel builder puts buttons in a RibbonPanelSource shown by a RibbonPanel;
        /// SimpleCommand gives each button the same method the typed command uses.
        /// </summary>
        RibbonPanel AddActionPanel()
        {
            RibbonPanelSource psource = new Autodesk.Windows.RibbonPanelSource { Title = "Action Panel" };
            RibbonPanel ppanel = new Autodesk.Windows.RibbonPanel { Source = psource };
            RibbonButton button = new RibbonButton
            {
                Name = "ActionPanel",
                CommandHandler = new SimpleCommand(DisplayVerificationPanel),
                ShowText = true,
                Text = "Action Panel",
                Size = RibbonItemSize.Large,
                Orientation = System.Windows.Controls.Orientation.Vertical,
                LargeImage = PngImageSource("DALSARIO.Civil3DIntegrator.Resources.action-icon_32x32.png"),
                Image = PngImageSource("DALSARIO.Civil3DIntegrator.Resources.action-icon_16x16.png")
            };
            psource.Items.Add(button);
            return ppanel;
        }
        /// <summary>
        /// Holds the Parameters and About buttons.
        /// </summary>
        RibbonPanel AddSettingsPanel()
        {
            RibbonPanelSource psource = new Autodesk.Windows.RibbonPanelSource { Title = "Settings" };
            RibbonPanel ppanel = new Autodesk.Windows.RibbonPanel { Source = psource };
            RibbonButton button = new RibbonButton
            {
                Name = "Parameters",
                CommandHandler = new SimpleCommand(Params),
                ShowText = true,
                Text = "Parameters",
                Size = RibbonItemSize.Large,
                Orientation = System.Windows.Controls.Orientation.Vertical,
                LargeImage = PngImageSource("DALSARIO.Civil3DIntegrator.Resources.icon-32x32.png"),
                Image = PngImageSource("DALSARIO.Civil3DIntegrator.Resources.icon-16x16.png")
            };
            psource.Items.Add(button);
            RibbonButton aboutButton = new RibbonButton
            {
                Name = "About",
                CommandHandler = new SimpleCommand(GetVersion),
                ShowText = true,
                Text = "About",
                Size = RibbonItemSize.Large,
                Orientation = System.Windows.Controls.Orientation.Vertical,
                LargeImage = PngImageSource("DALSARIO.Civil3DIntegrator.Resources.Globe_32x32.png"),
                Image = PngImageSource("DALSARIO.Civil3DIntegrator.Resources.Globe_16x16.png")
            };
            psource.Items.Add(aboutButton);
            return ppanel;
        }

        /// <summary>
        /// Holds Backup, Sync to and Load From; the button names take the AppName prefix.
        /// </summary>
        RibbonPanel AddSaveLoadPanel()
        {
            RibbonPanelSource psource = new RibbonPanelSource {Title = "Loading/Save"};
            RibbonPanel ppanel = new RibbonPanel {Source = psource};

            RibbonButton backup = new RibbonButton
            {
                Name = "BackupFor"+ AppName,
                CommandHandler = new SimpleCommand(BackupCommand),
                ShowText = true,
                Text = "Backup",
                Size = RibbonItemSize.Large,
                Orientation = System.Windows.Controls.Orientation.Vertical,
                LargeImage = PngImageSource("DALSARIO.Civil3DIntegrator.Resources.backup_32x32.png"),
                Image = PngImageSource("DALSARIO.Civil3DIntegrator.Resources.backup_16x16.png")
            };
            psource.Items.Add(backup);


            RibbonButton saveButton = new RibbonButton
            {
                Name = "Syncto" + AppName,
                CommandHandler = new SimpleCommand(SyncToDALSARIO),
                ShowText = true,
                Text = "Sync to "+AppName,
                Size = RibbonItemSize.Large,
                Orientation = System.Windows.Controls.Orientation.Vertical,
                LargeImage = PngImageSource("DALSARIO.Civil3DIntegrator.Resources.Save_32x32.png"),
                Image = PngImageSource("DALSARIO.Civil3DIntegrator.Resources.Save_16x16.png")
            };
            psource.Items.Add(saveButton);

            RibbonButton loadButton = new RibbonButton
            {
                Name = "LoadFrom" + AppName,
                CommandHandler = new SimpleCommand(SyncFromDALSARIO),
                ShowText = true,
                Text = "Load From "+ AppName,
                Size = RibbonItemSize.Large,
                Orientation = System.Windows.Controls.Orientation.Vertical,
                LargeImage = PngImageSource("DALSARIO.Civil3DIntegrator.Resources.open-file_32x32.png"),
                Image = PngImageSource("DALSARIO.Civil3DIntegrator.Resources.open-file_16x16.png")
            };
            psource.Items.Add(loadButton);
            return ppanel;
        }
    }
}
