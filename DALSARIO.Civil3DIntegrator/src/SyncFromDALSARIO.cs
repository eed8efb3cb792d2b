/*
 * Pushes a project into the Civil 3D drawing, after checks that can stop the run. Execute first
 * checks the project for XData reference problems and may clean them with the user's consent, then
 * runs the integration verification and aborts on any error-level result. It then has each type
 * sync write its part to the drawing in list order, gathering their action messages after the
 * verification results. A final check for XData duplicates precedes storing the project version in
 * the settings. A project saved by a newer application version is reported to the user and ends
 * the run unsuccessfully.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using DALSARIO.Civil3DIntegrator.VM.BindingDevice;
using System.Collections.Generic;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.MiTS.Data;
using System.Linq;
using DALSARIO.Civil3DIntegrator.Verification;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands;
using System.Windows;
using ProjectVerify = DALSARIO.Civil3DIntegrator.Verification.ProjectVerify;

namespace DALSARIO.Civil3DIntegrator
{
    public class SyncFromDALSARIO : ACADTransaction, IMasterSync
    {
        private readonly IMessageBoxService _messageBoxService;
        public SyncFromDALSARIO(Database database, CivilDocument civilDocument, IMessageBoxService messageBoxService)
            : base(database, civilDocument)
        {
            _messageBoxService = messageBoxService;


        }

        public (bool, List<VerificationOutput>) Execute(Project proj, ParamSettings parameterSettings)
        {
            try
            {
                // A declined clean-up stops the run here with no messages to return.
                if (!ProjectVerification(proj, _messageBoxService))
                    return (false, new List<VerificationOutput>());

                //Verification
                var verifyResults = new SyncFromDALSARIOVerification(proj, parameterSettings,
                    ACADDatabase, CivilDoc)
                    .Verify();

                // Warnings and other non-error levels do not block; a single Error does, and the
                // full result list is returned so the user can see it.
                if (verifyResults.Count(vo => vo.Type == VerificationOutput.Level.Error) != 0)
                {
                    _messageBoxService.Show("Synchronization not done; some of the verification errors need to be fixed first", messageBoxButton: MessageBoxButton.OK);
                    return (false, verifyResults.ToList());
                }

                //Verification verification
                var verificationMessages = new List<VerificationOutput>();
                verificationMessages.AddRange(verifyResults);

                // The syncs run in the order added: surfaces, platforms, sewage, drainage, water,
                // then CADWay; each gets its own part of the project and settings.
                List<ICADIndividualTypeSync> allTypeSyncs = new List<ICADIndividualTypeSync>();
                allTypeSyncs.Add(new SurfaceSync(proj.EarthWorks, parameterSettings.SurfaceSync, ACADDatabase, CivilDoc));
                allTypeSyncs.Add(new PlatformSync(proj, parameterSettings.PlatformMapping, ACADDatabase, CivilDoc));
                allTypeSyncs.Add(new SewageSync(proj.SewNet, parameterSettings.SewageNetworks, parameterSettings.Limits, ACADDatabase, CivilDoc));
                allTypeSyncs.Add(new DrainageSync(proj.Drainage, parameterSettings.DrainageNetworks, parameterSettings.Limits, ACADDatabase, CivilDoc));
                allTypeSyncs.Add(new WaterSync(proj.LoopWin, parameterSettings.WaterNetworks, parameterSettings.Limits, ACADDatabase, CivilDoc));
                allTypeSyncs.Add(new CADWaySync(proj, parameterSettings, ACADDatabase, CivilDoc));


                foreach (var typeSync in allTypeSyncs)
                {
                    typeSync.SyncToC3D();
                    verificationMessages.AddRange(typeSync.GetActionMessages);
                }

                ProjectVerify projectVerify = new ProjectVerify(proj);
                projectVerify.Verify();

                // This exception is not the one caught below, so it leaves Execute uncaught and
                // the project version is not recorded.
                if (projectVerify.ContainsXDataDuplicate)
                {
                    //if this message be outputted, likely XData duplicates are still existed.
                    throw new System.Exception("XData duplication");
                }

                // Reached only after every sync and the duplicate check have passed.
                parameterSettings.MiTSProjectVersion = proj.ProjectVersion;

                return (true, verificationMessages);
            }
            catch (ProjectTooNewException ex)
            {
                var message =
                    $"Current application version is {ex.AppVersion}, but your project was saved in {ex.ProjectVersion}.\n\n" +
                    $" Please use an application that is at least as recent as the project to open it. Saved projects are not backward compatible";
                _messageBoxService.Show(message, "Project version not compatible", MessageBoxButton.OK);

                // The settings take the project's newer version, not the application's.
                parameterSettings.MiTSProjectVersion = ex?.ProjectVersion.ToString();

                return (false, new List<VerificationOutput>());
            }
        }

        static bool ProjectVerification(Project proj, IMessageBoxService messageBoxService)
        {
            ProjectVerify projectVerify = new ProjectVerify(proj);
            projectVerify.Verify();

            // Any verification output, not only duplicates, leads to the prompt. Yes cleans and
            // lets the sync go on without verifying again; No or Cancel shows a notice and returns
            // false.
            if (projectVerify.Outputs.Count != 0)
            {
                //the message box here is to detaching the reference and out put files again.
                if (messageBoxService.Show("Project file contains duplicated XData references, do you want to detach the ACAD references in the project files?",
                        "MiTS Project corrupted?", MessageBoxButton.YesNoCancel)
                    == MessageBoxResult.Yes)
                {
                    projectVerify.Clean();
                }
                else
                {
                    messageBoxService.Show("Synchronization can't proceed");

                    return false;
                }
            }

            return true;
        }
    }
}
