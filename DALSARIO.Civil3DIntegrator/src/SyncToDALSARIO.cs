/*
 * Reads surface, platform, sewage, drainage and water data from the Civil 3D drawing back into a
 * project. Execute builds one sync per data kind, runs their reads in that order and collects
 * their action messages. Afterwards the project is checked for duplicated XData references. If
 * none remain, the user is told of success and the project version is stored in the settings. A
 * project saved by a newer application version is reported and gives an unsuccessful result with
 * no messages.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using DALSARIO.Civil3DIntegrator.Data;
using DALSARIO.Civil3DIntegrator.Data.Parameters;
using DALSARIO.Civil3DIntegrator.Extensions;
using DALSARIO.MiTS.Data;
using DALSARIO.Networks.Data;
using DALSARIO.SewNet.Data;
using DALSARIO.SewNet.Data.Entities;
using DALSARIO.SewNet.Data.SewerTypes;
using Node = DALSARIO.SewNet.Data.Entities.Node;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Windows;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using DALSARIO.SewNet.Data.Parameters;
using DALSARIO.Civil3DIntegrator.VM.BindingDevice;
using DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands;
using Project = DALSARIO.MiTS.Data.Project;
using ParamSettings = DALSARIO.Civil3DIntegrator.Data.Parameters.ParamSettings;

namespace DALSARIO.Civil3DIntegrator
{
    public class SyncToDALSARIO : IMasterSync
    {
        private readonly Database _database;
        private readonly CivilDocument _civilDocument;
        private readonly IMessageBoxService _messageBoxService;

        public SyncToDALSARIO(Database database, CivilDocument civilDocument, IMessageBoxService messageBoxService)
        {
            _database = database;
            _civilDocument = civilDocument;
            _messageBoxService = messageBoxService;
        }

        /// <summary>
        /// Unlike the push into the drawing, no verification runs before reading, and no CADWay
        /// sync takes part.
        /// </summary>
        public (bool, List<VerificationOutput>) Execute(Project proj, ParamSettings paramSettings)
        {
            try
            {
                var verificationMessages = new List<VerificationOutput>();

                var allTypeSyncs = new List<ICivilIndividualTypeSync>();
                allTypeSyncs.Add(new SurfaceSync(proj.EarthWorks, paramSettings.SurfaceSync, _database,
                    _civilDocument));
                allTypeSyncs.Add(new PlatformSync(proj, paramSettings.PlatformMapping, _database, _civilDocument));
                allTypeSyncs.Add(new SewageSync(proj.SewNet, paramSettings.SewageNetworks, paramSettings.Limits,
                    _database, _civilDocument));
                allTypeSyncs.Add(new DrainageSync(proj.Drainage, paramSettings.DrainageNetworks, paramSettings.Limits,
                    _database, _civilDocument));
                allTypeSyncs.Add(new WaterSync(proj.LoopWin, paramSettings.WaterNetworks, paramSettings.Limits,
                    _database, _civilDocument));

                // Each read finishes before the next starts, and its messages are appended in the
                // same order.
                foreach (var typeSync in allTypeSyncs)
                {
                    typeSync.SyncFromC3D();
                    verificationMessages.AddRange(typeSync.GetActionMessages);
                }

                var projectVerify = new Verification.ProjectVerify(proj);
                projectVerify.Verify();

                // The thrown exception is not the one caught below, so it leaves Execute before
                // the success message and the version update.
                if (projectVerify.ContainsXDataDuplicate)
                {
                    //if this message be outputted, likely XData duplicates are still existed.
                    throw new System.Exception("XData duplication");
                }

                _messageBoxService.Show("Writing to MiTS file success!", "Write Success!", MessageBoxButton.OK);
                paramSettings.MiTSProjectVersion = proj.ProjectVersion;

                return (true, verificationMessages);
            }
            catch (ProjectTooNewException ex)
            {
                var message =
                    $"Current application version is {ex.AppVersion}, but your project was saved in {ex.ProjectVersion}.\n\n" +
                    $" Please use an application that is at least as recent as the project to open it. Saved projects are not backward compatible";
                _messageBoxService.Show(message, "Project version not compatible", MessageBoxButton.OK);

                // As in the push direction, the settings take the project's newer version rather
                // than the application's.
                paramSettings.MiTSProjectVersion = ex.ProjectVersion.ToString();

                return (false, new List<VerificationOutput>());
            }
        }
    }
}
