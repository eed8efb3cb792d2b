/*
 * Loads the parameter settings for one project file and repairs stored network references that no
 * longer resolve in the open drawing. If the project file does not exist, it is first created from
 * the machine-wide default template. Load writes a fresh default file when the path is missing,
 * and on any exception it shows a message and falls back to in-memory defaults. The repair pass
 * walks the drainage, sewage and water group entries and resets any whose network is missing or
 * whose handle does not check out for the expected type.
 */
using System.Windows;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using DALSARIO.Civil3DIntegrator.VM.BindingDevice;
using Ookii.Dialogs.Wpf;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;

namespace DALSARIO.Civil3DIntegrator.Data.Parameters
{
    public static class ParamSettingLoader
    {
        private static ParamSettings JustLoad(string templateLocation)
        {
            var ser = SerializerInitializer.Init();
            return ser.Read<ParamSettings>(templateLocation);
        }

        /// <summary>
        /// The project file must exist before Load runs, so a missing project starts from the
        /// machine-wide template instead of bare defaults. The correction runs after loading and
        /// changes only the in-memory settings, not the saved file.
        /// </summary>
        public static ParamSettings LoadForIndividualProject(string templatePath, Database database, CivilDocument civilDocument,IMessageBoxService messageBoxService)
        {
            if (!File.Exists(templatePath))
            {
                var defaultSettings = LoadFromPCSettings(messageBoxService);
                string dirPath = Path.GetDirectoryName(templatePath);
                // For a bare file name GetDirectoryName gives an empty or null directory; no
                // folder is created then, and the file is saved relative to the current directory.
                if (!Directory.Exists(dirPath) && !string.IsNullOrEmpty(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                defaultSettings.Save(templatePath);
            }
            var settingsToBeReturned = Load(templatePath,messageBoxService);
            //check if what they saved is still valid in Database (somehow Civil3D could lose it and assign a completely different handle
            DataCorrection(settingsToBeReturned, database, civilDocument);
            return settingsToBeReturned;
        }

        /// <summary>
        /// Sometimes if the drawings have been copied from one machine to another,the handles may not be the same
        /// we would need to take care of that problem as well
        /// </summary>
        private static void DataCorrection(ParamSettings paramSettings, Database database, CivilDocument civilDocument)
        {
            NetworkFinder networkFinder = new NetworkFinder( database, civilDocument);
            foreach (var nSource in paramSettings.DrainageNetworks.NetworkGroupInfos)
            {
                NetworkDataCorrection<Network>(networkFinder, nSource);
            }

            foreach (var nSource in paramSettings.SewageNetworks.NetworkGroupInfos)
            {
                NetworkDataCorrection<Network>(networkFinder, nSource);
            }

            foreach (var nSource in paramSettings.WaterNetworks.NetworkGroupInfos)
            {
                // Water networks are checked as pressure pipe networks, while drainage and sewage
                // networks are checked as gravity Network objects.
                NetworkDataCorrection<PressurePipeNetwork>(networkFinder, nSource);
            }
        }

        private static void NetworkDataCorrection<T>(NetworkFinder networkFinder, INetworkGroupInfo networkGroup) where T : DBObject
        {
            // Entries with no network at all are reset, and so are entries whose handle fails the
            // check for type T.
            if (networkGroup.Civil3DNetwork == null || !networkFinder.IsHandleEvenValid<T>(networkGroup.Civil3DNetwork.Handle))
            {
                networkGroup.ResetHandle();
            }
        }

        private static ParamSettings Load(string templatePath, IMessageBoxService messageBoxService)
        {
            try
            {
                if (!File.Exists(templatePath))
                {
                    ParamSettings settings = new ParamSettings();
                    string dirPath = Path.GetDirectoryName(templatePath);
                    if (!Directory.Exists(dirPath) && !string.IsNullOrEmpty(dirPath))
                    {
                        Directory.CreateDirectory(dirPath);
                    }

                    settings.Save(templatePath);
                }

                return JustLoad(templatePath);
            }
            catch
            {
                // Any exception ends up here, including one from saving the default file. The
                // returned object is a fresh default and is not written to disk.
                messageBoxService.Show("Somehow the template files fail to load, a default will be loaded instead", "", MessageBoxButton.OK);
                return new ParamSettings();
            }
        }

        private static ParamSettings LoadFromPCSettings(IMessageBoxService messageBoxService)
        {
            return Load(DefaultSettings.DefaultTemplateName, messageBoxService);
        }
    }
}
